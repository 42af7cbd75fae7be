/*
 * Four SkinType values; their explicit numbers 0 to 3 stay fixed if reordered.
 */
namespace Calletix{
    public enum SkinType{
        Ground = 0,
        Water = 1, 
        Wallpaper = 2,
        All = 3,
    }
}

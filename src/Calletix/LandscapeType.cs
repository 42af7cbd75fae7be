namespace Calletix{
    /// <summary>
    /// Values follow declaration order, and Unity stores enums as integers, so reordering changes
    /// saved data.
    /// </summary>
    public enum LandscapeType{
        土上, 水上, 水底, // Land, Water, Underwater
    }
}

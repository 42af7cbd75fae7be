/*
 * Landscape size classes; All makes size queries return every piece.
 */
namespace Calletix{
    public enum LandscapeSizeLevel{
        All, S, M, L, XL
    }
}

// Stand-in for ootii Geometry (ootii.Geometry): the game only imports the namespace, so one type keeps the using valid.
namespace ootii.Geometry
{
    public static class GeometryExt { }
}

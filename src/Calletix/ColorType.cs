namespace Calletix{
    /// <summary>
    /// Exactly six colours: the number indexes colour lists (icons, prefabs, colour rates), so no
    /// other member may be added. A and B are the ordinary colours, F is gold.
    /// </summary>
    public enum ColorType{
        A, B, C, D, E, F
    }
}

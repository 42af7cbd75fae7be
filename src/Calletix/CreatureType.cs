namespace Calletix{
    /// <summary>
    /// The sheet stores 1..5; All is 0 and only filters lists. Lists indexed by type minus one
    /// follow this order.
    /// </summary>
    public enum CreatureType{
        All = 0, 陆行, 树栖, 飞行, 游动, 底栖, // All, Land, Tree, Air, Water, Bottom
    }
}

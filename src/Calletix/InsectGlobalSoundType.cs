namespace Calletix{
    /// <summary>
    /// Values 0..N-1 index the insect sound slots of InsectSoundManager; set per prefab, no member
    /// is named in code.
    /// </summary>
    public enum InsectGlobalSoundType{
    }
}

namespace Calletix{
    /// <summary>
    /// Cast from the sheet's integer code; the code names no member.
    /// </summary>
    public enum HabitatType{
    }
}

namespace Calletix{
    /// <summary>
    /// Int constants, not an enum: they are toggle indices passed to ToggleGroupInitializer.Init(int).
    /// </summary>
    public static class LanguageType{
        public const int English = 0, SimplifiedChinese = 1, Japanese = 2, TraditionalChinese = 3, Korean = 4, BrazilianPortuguese = 5;
    }
}

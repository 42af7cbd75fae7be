// Placeholder so the Game scene compiles until the UI developer's UiScene.cs (UIManager, every UI panel, HUD, tutorial, pomodoro, Easy Spreadsheet demo) replaces it.
namespace Play
{
    public static class UiScene
    {
        public static void Build() { }
    }
}

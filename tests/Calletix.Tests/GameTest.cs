using System.Linq;
using Play;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix.Tests
{
    /// <summary>A SceneTest on the game's scene as the start builds it, loaded and past its first frames.</summary>
    public abstract class GameTest : SceneTest
    {
        protected GameTest()
        {
            EngineLoop.LoadScene(Scenes.BuildGame);
            EngineLoop.Run(2);
        }

        protected static DataManager Data => DataManager.instance;
        protected static UIManager UI => UIManager.instance;

        /// <summary>A serialized field's value (private ones too), as the inspector shows it.</summary>
        protected static T Get<T>(object target, string field) => (T)Build.Get(target, field);

        /// <summary>Clicks the button a panel holds in a field.</summary>
        protected static void Click(object panel, string buttonField) => Click(Get<Button>(panel, buttonField));

        /// <summary>Leaves the title by clicking it: its start button for a new user, the title itself for a saved game.</summary>
        protected static void PassTitle()
        {
            Click(UI.UITitle, Get<GameObject>(UI.UITitle, "firstTimePanel").activeSelf ? "startButton1" : "bgButton");
            EngineLoop.Run(90);
        }

        /// <summary>Errors and exceptions logged since the test began.</summary>
        protected static string[] Errors => Logs.Where(l => l.StartsWith("Error") || l.StartsWith("Exception")).ToArray();
    }
}

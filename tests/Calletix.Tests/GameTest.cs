using System;
using System.Linq;
using System.Reflection;
using System.Threading;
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

        /// <summary>A new user's first minutes: past the title by its start button, the tutorial skipped with Ctrl+T.</summary>
        protected static void StartAsNewUser()
        {
            PassTitle();
            Input.PressKey(KeyCode.LeftControl); Input.PressKey(KeyCode.T); EngineLoop.Run(1);
            Input.ReleaseKey(KeyCode.T); Input.ReleaseKey(KeyCode.LeftControl); EngineLoop.Run(40);
        }

        /// <summary>Closes the game (quitting saves; quit: false = killed), then starts it again on the same save folder.</summary>
        protected void Restart(bool quit = true, Action whileClosed = null)
        {
            if (quit) Application.Quit();
            EngineLoop.Reset();
            if (!quit) FreeMutex();
            Application.SetPersistentDataPath(dataPath);
            whileClosed?.Invoke();
            Logs.Clear();
            EngineLoop.LoadScene(Scenes.BuildGame);
            EngineLoop.Run(2);
        }

        // MutexLock holds a named mutex until OnApplicationQuit: a killed game's process would end and free it, so a test frees it.
        static void FreeMutex()
        {
            FieldInfo F(string name) => typeof(MutexLock).GetField(name, BindingFlags.NonPublic | BindingFlags.Static);
            if (!(F("mutex").GetValue(null) is Mutex mutex)) return;
            try { if ((bool)F("ownsMutex").GetValue(null)) mutex.ReleaseMutex(); } catch (ApplicationException) { }
            mutex.Dispose();
            F("mutex").SetValue(null, null);
            F("ownsMutex").SetValue(null, false);
        }

        /// <summary>Errors and exceptions logged since the test began.</summary>
        protected static string[] Errors => Logs.Where(l => l.StartsWith("Error") || l.StartsWith("Exception")).ToArray();
    }
}

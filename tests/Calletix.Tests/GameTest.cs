using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Play;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Calletix.Tests
{
    /// <summary>A SceneTest on the game's scene as the start builds it, loaded and past its first frames.</summary>
    public abstract class GameTest : SceneTest
    {
        protected GameTest() => LoadGame();

        protected static DataManager Data => DataManager.instance;
        protected static UIManager UI => UIManager.instance;

        /// <summary>A serialized field's value (private ones too), as the inspector shows it.</summary>
        protected static T Get<T>(object target, string field) => (T)Build.Get(target, field);

        /// <summary>Clicks the button a panel holds in a field.</summary>
        protected static void Click(object panel, string buttonField) => Click(Get<Button>(panel, buttonField));

        /// <summary>A text a panel holds in a field, and the hint's.</summary>
        protected static string Text(object panel, string field) => Get<TMP_Text>(panel, field).text;
        protected static string Hint => Text(UI.UIHint, "hintText");

        /// <summary>Clicks the HUD's button and waits for its panel.</summary>
        protected static void Open(string hudButton) { Click(UI.UIHud, hudButton); EngineLoop.Run(30); }

        /// <summary>A left click on a creature in the box, as the pointer sends it to its view.</summary>
        protected static void ClickCreature(IdleObject idle) =>
            ExecuteEvents.Execute(UnityEngine.Object.FindObjectsOfType<IdleObject2D>().First(v => v.idleObject == idle).gameObject,
                new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left }, ExecuteEvents.pointerClickHandler);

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
            LoadGame();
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

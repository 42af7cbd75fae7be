/*
 * Singleton holding eight insect-fear toggles, each paired by index with a save key, plus two
 * flags stored directly in the settings file. The toggles load once in Start and change only in
 * memory. They are written to the file through SaveManager when the ootii OnUIOptionClose message
 * arrives and again on disable. Sell-confirm and quick-minimize skip the memory copy: every get
 * reads the file and every set writes it. Both default to true.
 */
using System.Collections.Generic;
using System.Linq;
using com.ootii.Messages;
using UnityEngine;

namespace Calletix
{
    public class SettingsManager : MonoBehaviour
    {
        public static SettingsManager Instance;
        
        /// <summary>
        /// Index i here is the save key for insectFears[i], so both lists must keep the same length
        /// and order.
        /// </summary>
        public List<string> insectFearKeys = new List<string>() 
        { 
            "InsectFear1",
            "InsectFear2",
            "InsectFear3",
            "InsectFear4",
            "InsectFear5",
            "InsectFear6",
            "InsectFear7",
            "InsectFear8"
        };
        public List<bool> insectFears = new List<bool>() 
        { 
            false, false, false, false, false, false, false, false
        };
        
        public string showSellConfirmKey = "ShowSellConfirm";
        public string quickMinimizeKey = "QuickMinimize";

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else if (Instance != this)
            {
                Destroy(gameObject);
            }
        }
        
        private void OnEnable()
        {
            // Registered on each enable and removed on disable, so repeated enables do not stack
            // listeners.
            MessageDispatcher.AddListener(MessageDefine.OnUIOptionClose, Save);
        }
        
        private void OnDisable()
        {
            MessageDispatcher.RemoveListener(MessageDefine.OnUIOptionClose, Save);
            // Saving on disable keeps toggle changes even when the options UI never sent its close
            // message.
            Save();
        }

        private void Start()
        {
            // On a mismatch Load is skipped and every toggle keeps its initial false.
            if (insectFearKeys.Count != insectFears.Count)
            {
                Debug.LogError("Insect fear keys and insect fears count mismatch.");
                return;
            }

            Load();
        }
        
        private void Save(IMessage message)
        {
            Save();
        }

        private void Save()
        {
            for (int i = 0; i < insectFearKeys.Count; i++)
            {
                SaveManager.SaveData(insectFearKeys[i], insectFears[i], "SettingsFile.es3");
            }
        }

        private void Load()
        {
            for (int i = 0; i < insectFearKeys.Count; i++)
            {
                // Keys never saved load as false.
                insectFears[i] = SaveManager.LoadData<bool>(insectFearKeys[i], "SettingsFile.es3", false);
            }
        }
        
        public void SetInsectFear(int index, bool value)
        {
            // Out-of-range indexes are logged and ignored. The getter returns false for them.
            if (index < 0 || index >= insectFears.Count)
            {
                Debug.LogError($"Index {index} is out of bounds for insectFears list.");
                return;
            }

            insectFears[index] = value;
        }

        public bool GetInsectFear(int index)
        {
            if (index < 0 || index >= insectFears.Count)
            {
                Debug.LogError($"Index {index} is out of bounds for insectFears list.");
                return false;
            }

            return insectFears[index];
        }
        
        /// <summary>
        /// Changes memory only. The file is updated at the next save.
        /// </summary>
        public void SetAllInsectFears(bool value)
        {
            for (int i = 0; i < insectFears.Count; i++)
            {
                insectFears[i] = value;
            }
        }
        
        public bool AreAllInsectFearsEnabled()
        {
            // True only when every toggle is set. LINQ All would also give true for an empty list.
            return insectFears.All(fear => fear);
        }
        
        public void SetShowSellConfirm(bool value)
        {
            SaveManager.SaveData(showSellConfirmKey, value, "SettingsFile.es3");
        }
        
        public bool GetShowSellConfirm()
        {
            // Reads the file on every call and returns true when the key has never been saved.
            return SaveManager.LoadData<bool>(showSellConfirmKey, "SettingsFile.es3", true);
        }
        
        public void SetQuickMinimize(bool value)
        {
            SaveManager.SaveData(quickMinimizeKey, value, "SettingsFile.es3");
        }
        
        public bool GetQuickMinimize()
        {
            return SaveManager.LoadData<bool>(quickMinimizeKey, "SettingsFile.es3", true);
        }
    }
}

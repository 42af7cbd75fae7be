using System.Collections.Generic;
using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// 生态箱底座：一个底座对应一个生态箱（DataManager.boxes 的顺序），只显示当前生态箱已解锁的底座。
    /// Bases hold DefaultLandscape pieces.
    /// </summary>
    public class BaseManager : MonoBehaviour
    {
        public static BaseManager instance;

        [SerializeField] private List<GameObject> boxBases = new List<GameObject>();

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
        }

        private void Update()
        {
            var activeIndex = LandscapeManager.instance.GetActiveBoxIndex();
            var changed = false;
            for (var i = 0; i < boxBases.Count; i++)
            {
                var show = i == activeIndex && LandscapeManager.instance.IsBoxBaseUnlocked(i);
                if (boxBases[i] != null && boxBases[i].activeSelf != show)
                {
                    boxBases[i].SetActive(show);
                    changed = true;
                }
            }

            // A base shown (unlocked by its tool, or on a box change) brings its decor's paths, which NavManager
            // only finds in the active hierarchy: register them now rather than at the next refresh.
            if (changed && NavManager.instance.isInitialized)
            {
                NavManager.instance.RefreshPaths();
            }
        }
    }
}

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
            if (LandscapeManager.instance == null) return;

            var activeIndex = LandscapeManager.instance.GetActiveBoxIndex();
            for (var i = 0; i < boxBases.Count; i++)
            {
                var show = i == activeIndex && LandscapeManager.instance.IsBoxBaseUnlocked(i);
                if (boxBases[i] != null && boxBases[i].activeSelf != show)
                {
                    boxBases[i].SetActive(show);
                }
            }
        }
    }
}

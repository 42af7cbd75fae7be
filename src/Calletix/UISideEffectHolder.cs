using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// Shows one icon per ecosystem bonus active in the current box and reports how many are shown
    /// to the achievements.
    /// </summary>
    public class UISideEffectHolder : MonoBehaviour
    {
        [SerializeField]
        private GameObject shengtaidanyi;

        [SerializeField]
        private GameObject shengtaifengfu;

        [SerializeField]
        private GameObject shuizhongshijie;

        [SerializeField]
        private GameObject kongzhongshijie;

        [SerializeField]
        private GameObject paxingshijie;

        [SerializeField]
        private GameObject lieshiguanxi;

        [SerializeField]
        private GameObject xietonggongzuo;

        [SerializeField]
        private GameObject huliguanxi;

        [SerializeField]
        private GameObject jishenggongsong;

        [SerializeField]
        private GameObject jikangguanxi;

        [SerializeField]
        private GameObject jingzhengguanxi;

        /// <summary>
        /// Polls once a second starting after one second; Init returns early until the data manager
        /// is initialised, so no icon changes before then.
        /// </summary>
        private void Start()
        {
            InvokeRepeating("Init", 1f, 1f);
        }

        private void Init()
        {
            if (DataManager.instance == null || !DataManager.instance.IsInitialized)
            {
                return;
            }

            // Each of the first five icons is on when at least one creature in the active box has
            // the matching habitat flag.
            var idles = DataManager.instance.GetActiveBox().GetIdleObjects();

            var flag = false;

            foreach (var idle in idles)
            {
                if (idle.isSingleHabitat)
                {
                    flag = true;
                    break;
                }
            }

            shengtaidanyi.SetActive(flag);

            flag = false;

            foreach (var idle in idles)
            {
                if (idle.isRichHabitat)
                {
                    flag = true;
                    break;
                }
            }

            shengtaifengfu.SetActive(flag);

            flag = false;

            foreach (var idle in idles)
            {
                if (idle.isAquaticWorld)
                {
                    flag = true;
                    break;
                }
            }

            shuizhongshijie.SetActive(flag);

            flag = false;

            foreach (var idle in idles)
            {
                if (idle.isAerialWorld)
                {
                    flag = true;
                    break;
                }
            }

            kongzhongshijie.SetActive(flag);

            flag = false;

            foreach (var idle in idles)
            {
                if (idle.isCrawlingWorld)
                {
                    flag = true;
                    break;
                }
            }

            paxingshijie.SetActive(flag);

            flag = false;

            // For the relation icons, the break leaves only the inner loop, so the outer loop
            // still visits every creature; the result is the same, because flag is never reset
            // inside the loop.
            foreach (var idle in idles)
            {
                foreach (var sideEffect in idle.sideEffectConfigs)
                {
                    if (sideEffect.sideEffectType == SideEffectType.Predation && sideEffect.isActivated)
                    {
                        flag = true;
                        break;
                    }
                }
            }

            lieshiguanxi.SetActive(flag);

            flag = false;

            foreach (var idle in idles)
            {
                foreach (var sideEffect in idle.sideEffectConfigs)
                {
                    if (sideEffect.sideEffectType == SideEffectType.Cooperation && sideEffect.isActivated)
                    {
                        flag = true;
                        break;
                    }
                }
            }

            xietonggongzuo.SetActive(flag);

            flag = false;

            foreach (var idle in idles)
            {
                foreach (var sideEffect in idle.sideEffectConfigs)
                {
                    if (sideEffect.sideEffectType == SideEffectType.Mutualism && sideEffect.isActivated)
                    {
                        flag = true;
                        break;
                    }
                }
            }

            huliguanxi.SetActive(flag);

            flag = false;

            foreach (var idle in idles)
            {
                foreach (var sideEffect in idle.sideEffectConfigs)
                {
                    if (sideEffect.sideEffectType == SideEffectType.Parasitism && sideEffect.isActivated)
                    {
                        flag = true;
                        break;
                    }
                }
            }

            jishenggongsong.SetActive(flag);

            flag = false;

            foreach (var idle in idles)
            {
                foreach (var sideEffect in idle.sideEffectConfigs)
                {
                    if (sideEffect.sideEffectType == SideEffectType.Antagonism && sideEffect.isActivated)
                    {
                        flag = true;
                        break;
                    }
                }
            }

            jikangguanxi.SetActive(flag);

            flag = false;

            foreach (var idle in idles)
            {
                foreach (var sideEffect in idle.sideEffectConfigs)
                {
                    if (sideEffect.sideEffectType == SideEffectType.Competition && sideEffect.isActivated)
                    {
                        flag = true;
                        break;
                    }
                }
            }

            jingzhengguanxi.SetActive(flag);

            // Must run after every SetActive above, because the count is read back from the icons'
            // activeSelf.
            CheckCount();
        }


        /// <summary>
        /// Counts the shown icons, from 0 to 11. For example, two habitat flags and one active
        /// relation give 3.
        /// </summary>
        private void CheckCount()
        {
            var count = 0;

            if (shengtaidanyi.activeSelf)
            {
                count++;
            }

            if (shengtaifengfu.activeSelf)
            {
                count++;
            }

            if (shuizhongshijie.activeSelf)
            {
                count++;
            }

            if (kongzhongshijie.activeSelf)
            {
                count++;
            }

            if (paxingshijie.activeSelf)
            {
                count++;
            }

            if (lieshiguanxi.activeSelf)
            {
                count++;
            }

            if (xietonggongzuo.activeSelf)
            {
                count++;
            }

            if (huliguanxi.activeSelf)
            {
                count++;
            }

            if (jishenggongsong.activeSelf)
            {
                count++;
            }

            if (jikangguanxi.activeSelf)
            {
                count++;
            }

            if (jingzhengguanxi.activeSelf)
            {
                count++;
            }

            SteamAchievements.Instance.CheckSideEffectsCount(count);
        }
    }
}

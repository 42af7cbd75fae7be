/*
 * Once a second, starting after one second, checks which habitat traits and activated creature
 * relations exist in the active box. It shows one icon for each trait or relation that at least
 * one creature has. The five habitat icons test a boolean flag on each creature. The six relation
 * icons search each creature's sideEffectConfigs for an activated entry of one SideEffectType.
 * After all eleven icons are set, the number of visible ones is passed to
 * SteamAchievements.CheckSideEffectsCount.
 */
using UnityEngine;

namespace Calletix
{
    public class UISideEffectHolder : MonoBehaviour
    {
        /// <summary>
        /// Every icon field has to be assigned in the Inspector; Init and CheckCount use each one
        /// without a null check.
        /// </summary>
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

        private void Start()
        {
            // Polling keeps the icons within about a second of changes to the box. Calls made
            // before DataManager is ready simply return, and later ticks try again.
            InvokeRepeating("Init", 1f, 1f);
        }

        private void Init()
        {
            // Until DataManager exists and reports IsInitialized, nothing is touched, so the icons
            // keep their scene state until the first tick after that.
            if (DataManager.instance == null || !DataManager.instance.IsInitialized)
            {
                return;
            }

            // The same list is scanned once for every icon, eleven passes per tick.
            var idles = DataManager.instance.GetActiveBox().GetIdleObjects();

            // One flag is reused for all icons and reset to false before each scan, so no result
            // carries over to the next icon.
            var showIcon = false;

            // A scan stops at the first match. With three creatures where only the second has
            // isSingleHabitat, it stops at the second and the icon shows; an empty box hides every
            // icon.
            foreach (var idle in idles)
            {
                if (idle.isSingleHabitat)
                {
                    showIcon = true;
                    break;
                }
            }

            shengtaidanyi.SetActive(showIcon);

            showIcon = false;

            foreach (var idle in idles)
            {
                if (idle.isRichHabitat)
                {
                    showIcon = true;
                    break;
                }
            }

            shengtaifengfu.SetActive(showIcon);

            showIcon = false;

            foreach (var idle in idles)
            {
                if (idle.isAquaticWorld)
                {
                    showIcon = true;
                    break;
                }
            }

            shuizhongshijie.SetActive(showIcon);

            showIcon = false;

            foreach (var idle in idles)
            {
                if (idle.isAerialWorld)
                {
                    showIcon = true;
                    break;
                }
            }

            kongzhongshijie.SetActive(showIcon);

            showIcon = false;

            foreach (var idle in idles)
            {
                if (idle.isCrawlingWorld)
                {
                    showIcon = true;
                    break;
                }
            }

            paxingshijie.SetActive(showIcon);

            showIcon = false;

            // For the relation icons, the break leaves only the inner loop, so the outer loop
            // still visits every creature; the result is the same, because showIcon is never reset
            // inside the loop.
            foreach (var idle in idles)
            {
                foreach (var sideEffect in idle.sideEffectConfigs)
                {
                    // A relation counts only when it is activated; a configured but inactive
                    // relation leaves its icon hidden.
                    if (sideEffect.sideEffectType == SideEffectType.Predation && sideEffect.isActivated)
                    {
                        showIcon = true;
                        break;
                    }
                }
            }

            lieshiguanxi.SetActive(showIcon);

            showIcon = false;

            foreach (var idle in idles)
            {
                foreach (var sideEffect in idle.sideEffectConfigs)
                {
                    if (sideEffect.sideEffectType == SideEffectType.Cooperation && sideEffect.isActivated)
                    {
                        showIcon = true;
                        break;
                    }
                }
            }

            xietonggongzuo.SetActive(showIcon);

            showIcon = false;

            foreach (var idle in idles)
            {
                foreach (var sideEffect in idle.sideEffectConfigs)
                {
                    if (sideEffect.sideEffectType == SideEffectType.Mutualism && sideEffect.isActivated)
                    {
                        showIcon = true;
                        break;
                    }
                }
            }

            huliguanxi.SetActive(showIcon);

            showIcon = false;

            foreach (var idle in idles)
            {
                foreach (var sideEffect in idle.sideEffectConfigs)
                {
                    if (sideEffect.sideEffectType == SideEffectType.Parasitism && sideEffect.isActivated)
                    {
                        showIcon = true;
                        break;
                    }
                }
            }

            jishenggongsong.SetActive(showIcon);

            showIcon = false;

            foreach (var idle in idles)
            {
                foreach (var sideEffect in idle.sideEffectConfigs)
                {
                    if (sideEffect.sideEffectType == SideEffectType.Antagonism && sideEffect.isActivated)
                    {
                        showIcon = true;
                        break;
                    }
                }
            }

            jikangguanxi.SetActive(showIcon);

            showIcon = false;

            foreach (var idle in idles)
            {
                foreach (var sideEffect in idle.sideEffectConfigs)
                {
                    if (sideEffect.sideEffectType == SideEffectType.Competition && sideEffect.isActivated)
                    {
                        showIcon = true;
                        break;
                    }
                }
            }

            jingzhengguanxi.SetActive(showIcon);

            // Runs after all eleven icons are set, so the count reflects this tick's state.
            CheckCount();
        }


        /// <summary>
        /// Counts the active icons, giving a value from 0 to 11, and reports it on every tick even
        /// when it has not changed.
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

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    /// <summary>
    /// 成长经验条: one segment per stage before the adult (egg, nymph, and pupa for three-stage
    /// lives). Earlier segments are full, the current one shows exp / nextStageExp, later ones are
    /// empty; an adult or any other stage shows every segment full.
    /// </summary>
    public class UIExpBar : MonoBehaviour
    {
        [SerializeField] private GameObject twoStageBar;
        [SerializeField] private List<Slider> twoStageSliders;    // 卵, 若虫
        [SerializeField] private GameObject threeStageBar;
        [SerializeField] private List<Slider> threeStageSliders;  // 卵, 若虫, 蛹

        public void InitTwoStageExpBar(GrowthStage stage, float exp, float nextStageExp)
        {
            ShowBar(false);
            Fill(twoStageSliders, GetStageIndex(stage, 2), exp, nextStageExp);
        }

        public void InitThreeStageExpBar(GrowthStage stage, float exp, float nextStageExp)
        {
            ShowBar(true);
            Fill(threeStageSliders, GetStageIndex(stage, 3), exp, nextStageExp);
        }

        private void ShowBar(bool isThreeStage)
        {
            if (twoStageBar.activeSelf == isThreeStage) twoStageBar.SetActive(!isThreeStage);
            if (threeStageBar.activeSelf != isThreeStage) threeStageBar.SetActive(isThreeStage);
        }

        /// <summary>
        /// Segment of the stage; stageCount means past every segment.
        /// </summary>
        private static int GetStageIndex(GrowthStage stage, int stageCount)
        {
            switch (stage)
            {
                case GrowthStage.卵: return 0;
                case GrowthStage.若虫:
                case GrowthStage.幼体: return 1;
                case GrowthStage.蛹: return stageCount == 3 ? 2 : 1;
                default: return stageCount;
            }
        }

        private static void Fill(List<Slider> sliders, int stageIndex, float exp, float nextStageExp)
        {
            float progress = nextStageExp > 0f ? Mathf.Clamp01(exp / nextStageExp) : 1f;
            for (int i = 0; i < sliders.Count; i++)
            {
                float value = i < stageIndex ? 1f : (i == stageIndex ? progress : 0f);
                if (!Mathf.Approximately(sliders[i].value, value)) sliders[i].value = value;
            }
        }
    }
}

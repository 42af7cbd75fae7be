using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// Holds once the tool with toolIndex has been bought up to level, e.g. the mate box tool
    /// (10) that shows the HUD's mate box button.
    /// </summary>
    public class TutorialConditionToolLevel : TutorialCondition
    {
        [SerializeField]
        private int toolIndex = 10;

        [SerializeField]
        private int level = 1;

        public override bool CheckCondition()
        {
            return DataManager.instance.toolLevels[toolIndex] >= level;
        }
    }
}

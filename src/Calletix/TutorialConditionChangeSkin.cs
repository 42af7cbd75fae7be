/*
 * Passes once the data manager flags the landscape skin as changed. It fails while there is no
 * data manager.
 */
using UnityEngine;

namespace Calletix
{
    public class TutorialConditionChangeSkin : TutorialCondition
    {
        public override bool CheckCondition()
        {
            if (DataManager.instance == null)
            {
                return false;
            }
            return DataManager.instance.isLandscapeSkinChanged;
        }
    }
}

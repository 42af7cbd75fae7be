/*
 * Passes when the active box holds at least matureCount objects with id matureId; the defaults of
 * 13 and 1 need one such object. It fails when the data manager or the active box is missing.
 */
using UnityEngine;

namespace Calletix
{
    public class TutorialConditionFirstMature : TutorialCondition
    {
        [SerializeField]
        private int matureId = 13;

        [SerializeField]
        private int matureCount = 1;

        public override bool CheckCondition()
        {
            if (DataManager.instance == null)
            {
                return false;
            }
            if (DataManager.instance.GetActiveBox() == null)
            {
                return false;
            }

            return DataManager.instance.GetActiveBox().GetIdleObjectCount(matureId) >= matureCount;
        }
    }
}

/*
 * Passes when the data manager's guide feed counter reaches feedCount, which is 10 by default. It
 * fails without a data manager.
 */
using UnityEngine;

namespace Calletix
{
    public class TutorialConditionFeedGuide : TutorialCondition
    {
        [SerializeField]
        private int feedCount = 10;

        public override bool CheckCondition()
        {
            if (DataManager.instance == null)
            {
                return false;
            }

            return DataManager.instance.guideFeedCount >= feedCount;
        }
    }
}

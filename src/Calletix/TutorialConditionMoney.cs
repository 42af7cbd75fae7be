/*
 * Passes when the data manager's total money is at least money, which is 30 by default. It fails
 * without a data manager.
 */
using UnityEngine;

namespace Calletix
{
    public class TutorialConditionMoney : TutorialCondition
    {
        [SerializeField]
        private float money = 30f;

        public override bool CheckCondition()
        {
            if (DataManager.instance == null)
            {
                return false;
            }

            return DataManager.instance.totalMoney >= money;
        }
    }
}

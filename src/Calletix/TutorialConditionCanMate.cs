/*
 * Passes when the active box holds at least number objects in growth stage 成虫 that are not
 * single-colour and share one id. With the default of 2, two such objects with id 5 pass, but one
 * with id 5 and one with id 6 fail. A null or empty list fails.
 */
using System.Linq;
using UnityEngine;

namespace Calletix
{
    public class TutorialConditionCanMate : TutorialCondition
    {
        [SerializeField]
        private int number = 2;

        public override bool CheckCondition()
        {
            var idleObjects = DataManager.instance.GetActiveBox().GetIdleObjects();
            if (idleObjects == null || idleObjects.Count == 0)
            {
                return false;
            }

            foreach (var idle in idleObjects)
            {
                // Only objects with that id that pass the same stage and colour test are counted.
                if (idle.growthStage == GrowthStage.成虫 && !idle.isSingleColor && idleObjects.Count(x => x.id == idle.id && x.growthStage == GrowthStage.成虫 && !x.isSingleColor) >= number)
                {
                    return true;
                }
            }
            return false;
        }
    }
}

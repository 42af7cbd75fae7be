/*
 * Passes once the wrapped condition has held without a break for duration seconds. The timer runs
 * only after lastStep is completed and before thisStep starts. Any frame in that window where the
 * wrapped condition fails resets the timer to zero. Once thisStep starts, the timer is frozen at
 * its last value.
 */
using UnityEngine;

namespace Calletix
{
    public class TutorialConditionDurationOnStart : TutorialCondition
    {
        [SerializeField]
        private float duration = 5f;

        [SerializeField]
        private TutorialStep lastStep;

        [SerializeField]
        private TutorialStep thisStep;

        [SerializeField]
        private TutorialCondition condition;

        [SerializeField]
        private float lastTime;

        public override bool CheckCondition()
        {
            return lastTime >= duration;
        }

        void Update()
        {
            if (!lastStep.IsCompleted)
            {
                return;
            }

            if (thisStep.IsStarted)
            {
                return;
            }

            if (condition.CheckCondition())
            {
                lastTime += Time.deltaTime;
            }
            else
            {
                lastTime = 0f;
            }
        }
    }
}

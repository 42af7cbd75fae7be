/*
 * Passes only on the frame the chosen mouse button goes down, so the poll must run in that frame.
 */
using UnityEngine;

namespace Calletix
{
    public class TutorialConditionMouseClick : TutorialCondition
    {
        [SerializeField]
        private int mouseButtonIndex = 1; // 默认检测右键点击

        public override bool CheckCondition()
        {
            return Input.GetMouseButtonDown(mouseButtonIndex);
        }
    }
}

/*
 * Passes as soon as any mate box reports a special-colour baby through HasSpecialColorBaby. The
 * boxes are checked in list order and the check stops at the first hit. It fails when the data
 * manager, its mate box controller, or the box list is missing or empty.
 */
using UnityEngine;

namespace Calletix
{
    public class TutorialConditionMateBoxHasSpecialColor : TutorialCondition
    {
        public override bool CheckCondition()
        {
            if (DataManager.instance == null)
            {
                return false;
            }
            if (DataManager.instance.mateBoxController == null)
            {
                return false;
            }

            var mateBoxes = DataManager.instance.mateBoxController.mateBoxes;
            if (mateBoxes == null || mateBoxes.Count == 0)
            {
                return false;
            }


            foreach (var mateBox in mateBoxes)
            {
                if (mateBox.HasSpecialColorBaby())
                {
                    return true;
                }
            }

            return false;
        }
    }
}

/*
 * Base type for checks that tutorial steps poll through CheckCondition.
 */
using UnityEngine;

namespace Calletix
{
    public abstract class TutorialCondition : MonoBehaviour
    {
        public abstract bool CheckCondition();
    }
}

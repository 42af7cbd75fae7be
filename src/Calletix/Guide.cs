/*
 * Tags its object as Guide on wake and keeps the linked IdleObject's bioName set to the localized
 * guide name.
 */
using UnityEngine;

namespace Calletix
{
    public class Guide : MonoBehaviour
    {
        [SerializeField]
        private IdleObject idleObject;

        private void Awake()
        {
            gameObject.tag = "Guide";
        }

        private void Update()
        {
            idleObject.bioName = LocHelper.GetTranslation("S_Guide_Name"); // 随时复制翻译
        }
    }
}

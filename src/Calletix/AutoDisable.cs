using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// 食物回收: on a pooled object (the food). Eaten food is switched off at once through
    /// DisableNow; food nobody eats switches itself off after disableAfterTime seconds. An inactive
    /// object goes back to its LeanPool pool for reuse.
    /// </summary>
    public class AutoDisable : MonoBehaviour
    {
        [Tooltip("未被吃掉的食物消失时间(秒)")] [SerializeField] private float disableAfterTime = 30f;

        private float _timer;

        private void OnEnable()
        {
            // Every spawn from the pool starts a fresh count.
            _timer = 0f;
        }

        private void Update()
        {
            _timer += Time.deltaTime;
            if (_timer >= disableAfterTime)
            {
                DisableNow();
            }
        }

        /// <summary>
        /// Safe to call twice on the same food (the guide and the feeding branch can both eat it).
        /// </summary>
        public void DisableNow()
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }
    }
}

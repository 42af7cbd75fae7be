/*
 * Hosts a fresh copy of the pomodoro prefab each time it is enabled and blocks closing while that
 * copy's child named "3" is active.
 */
using UnityEngine;

namespace Calletix
{
    public class UIPomodoro : MonoBehaviour
    {
        [SerializeField] private GameObject blockCloseGameObject;

        [SerializeField] private GameObject pomodoroPrefab;

        private void OnEnable()
        {
            var ui = Instantiate(pomodoroPrefab, transform);

            var stopButton = ui.transform.Find("3");
            
            if (stopButton != null)
            {
                blockCloseGameObject = stopButton.gameObject;
            }
            else
            {
                Debug.LogError("[UIPomodoro] blockCloseGameObject not found");
            }
        }

        private void OnDisable()
        {
            blockCloseGameObject = null;
            
            // Destroys children from the last down to index 1, so the child at index 0 is kept.
            for (int i = transform.childCount - 1; i > 0; i--)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnClose();
            }
        }

        /// <summary>
        /// Called from the Escape key and from UI. Closing is refused while the blocking object is
        /// active, and if that object was never found, the refusal is logged.
        /// </summary>
        public void OnClose()
        {
            if (blockCloseGameObject == null)
            {
                Debug.LogError("[UIPomodoro] blockCloseGameObject is null");
                return;
            }

            if (blockCloseGameObject.activeSelf)
            {
                return;
            }

            UIManager.instance.UIHud.OnHidePanel(UIManager.UINames.Pomodoro);
        }
    }
}

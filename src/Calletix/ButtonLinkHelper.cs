/*
 * Opens a URL set in the inspector when the Button on the same object is clicked. The listener is
 * present only while the component is enabled, and an empty URL is logged instead of opened.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Calletix
{
    [RequireComponent(typeof(Button))]
    public class ButtonLinkHelper : MonoBehaviour
    {
        [SerializeField]
        private string url = "";

        private Button button;

        private void Awake()
        {
            button = GetComponent<Button>();
            if (button == null)
            {
                Debug.LogError("ButtonLinkHelper: Button component not found");
            }
        }

        private void OnEnable()
        {
            button.onClick.AddListener(OpenLink);
        }

        private void OnDisable()
        {
            button.onClick.RemoveListener(OpenLink);
        }

        private void OpenLink()
        {
            if (string.IsNullOrEmpty(url))
            {
                Debug.LogError("ButtonLinkHelper: URL is empty");
                return;
            }
            // Application.OpenURL hands the address to the platform, which usually opens it in the
            // default browser.
            Application.OpenURL(url);
        }
    }
}

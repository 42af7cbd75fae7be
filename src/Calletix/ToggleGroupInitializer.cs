/*
 * Turns on exactly one toggle of a ToggleGroup by index without raising value-changed events.
 * Awake resolves the group and the toggle list, taking them from the inspector or else from this
 * object and its children. Init needs Awake to have filled the list first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    [RequireComponent(typeof(ToggleGroup))]
    public class ToggleGroupInitializer : MonoBehaviour
    {
        [SerializeField] private ToggleGroup group;
        [SerializeField] private List<Toggle> toggles = new();

        void Awake()
        {
            if (group == null)
            {
                group = GetComponent<ToggleGroup>();
            }

            if (group == null)
            {
                Debug.LogError("[ToggleGroupInitializer] ToggleGroup component is missing.");
                return;
            }

            if (toggles.Count == 0)
            {
                // The true argument also collects toggles under inactive children. The list is
                // only filled from the hierarchy when the inspector list is empty, so indices then
                // follow hierarchy order.
                toggles.AddRange(GetComponentsInChildren<Toggle>(true));
            }

            if (toggles.Count == 0)
            {
                Debug.LogError("[ToggleGroupInitializer] No toggles found in the group.");
            }
        }

        public void Init(int index)
        {
            // An invalid index logs an error and leaves every toggle as it was.
            if (index < 0 || index >= toggles.Count)
            {
                Debug.LogError($"[ToggleGroupInitializer] Index {index} is out of range.");
                return;
            }

            // Switch-off is allowed while the toggles are cleared, so the group does not force the
            // current toggle back on. The original setting is restored afterwards, so users still
            // face the configured rule.
            var allowSwitchOff = group.allowSwitchOff;
            group.allowSwitchOff = true;

            foreach (var toggle in toggles)
            {
                // The WithoutNotify setter keeps onValueChanged listeners, such as sound helpers,
                // from firing during initialization.
                toggle.SetIsOnWithoutNotify(false);
            }

            toggles[index].SetIsOnWithoutNotify(true);

            group.allowSwitchOff = allowSwitchOff;
        }
    }
}

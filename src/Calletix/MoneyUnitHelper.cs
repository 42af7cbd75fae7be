/*
 * Every frame, reads the displayed money text and asks NumberFormatter.GetExplanation which
 * magnitude suffix it holds. When one is found, that explanation fills the tooltip and the tooltip
 * trigger is switched on; otherwise the trigger is switched off.
 */
using ModelShark;
using TMPro;
using UnityEngine;

namespace Calletix
{
    public class MoneyUnitHelper : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI moneyText;
        [SerializeField] private TextMeshProUGUI tooltipText;
        [SerializeField] private TooltipTrigger tooltipTrigger;

        private void Update()
        {
            string explanation = NumberFormatter.GetExplanation(moneyText.text);
            // An empty result means none of the short suffixes appears in the text, as with a
            // plain grouped value such as "12,345".
            if (explanation == "")
            {
                tooltipTrigger.enabled = false;
                return;
            }

            tooltipText.text = explanation;
            tooltipTrigger.enabled = true;
        }
    }
}

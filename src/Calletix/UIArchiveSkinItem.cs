using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    /// <summary>
    /// 图鉴奖励皮肤: icon and name of one skin the archive reward unlocks.
    /// </summary>
    public class UIArchiveSkinItem : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI nameText;
        [SerializeField] private Image icon;

        public void Init(MaterialConfig materialConfig)
        {
            nameText.text = LocHelper.GetTranslation(materialConfig.itemName);
            icon.sprite = materialConfig.icon;
        }
    }
}

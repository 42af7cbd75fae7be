/*
 * Shows one species in the archive grid. Initialize stores the species record and indexes its
 * configs by colour, then fills the colour cells, main image and name. Update does nothing until
 * Initialize has run; after that it refreshes the red dots and reward state from the same record
 * every frame. Colour cell clicks open the info panel, and the reward button unlocks skins through
 * LandscapeManager. OnEnable and OnDisable pair up through cached delegates, so listeners never
 * pile up across enable cycles.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Calletix
{
    /// <summary>
    /// 图鉴格子: one species. The main image shows its most raised colour; one cell per colour
    /// (A..F, only A for single-colour species) opens the info panel once raised; the reward
    /// button appears when every colour is raised.
    /// </summary>
    public class UIArchiveItemGroup : MonoBehaviour
    {
        [SerializeField] private Image mainImage;
        [SerializeField] private TextMeshProUGUI nameText;
        [SerializeField] private GameObject redDot;

        [Header("颜色格子, 按ColorType排列")]
        [SerializeField] private List<Button> colorButtons;
        [SerializeField] private List<Image> colorIcons;
        [SerializeField] private List<Image> colorBgs;
        [SerializeField] private List<GameObject> colorRedDots;

        [Header("奖励")]
        [SerializeField] private Button rewardButton;
        [SerializeField] private GameObject rewardCollectedGO;

        [SerializeField] private Color raisedColor = new Color(1f, 1f, 1f, 1f);
        [SerializeField] private Color lockedColor = new Color(0f, 0f, 0f, 1f);

        private ArchivedIdleData _data;
        private Dictionary<int, UIArchiveItemConfig> _configs;
        private UnityAction[] _colorActions;

        private void OnEnable()
        {
            // The delegates are built once and kept, because RemoveListener only removes the same
            // delegate instance. A fresh lambda on each enable would never be removed, and each
            // click would then fire once more per enable.
            if (_colorActions == null)
            {
                _colorActions = new UnityAction[colorButtons.Count];
                for (int i = 0; i < colorButtons.Count; i++)
                {
                    // This copy is needed because a for loop has only one i. Capturing i directly
                    // would make every closure see colorButtons.Count when clicked.
                    int index = i;
                    _colorActions[i] = () => OnColorButton(index);
                }
            }
            for (int i = 0; i < colorButtons.Count; i++)
            {
                colorButtons[i].onClick.AddListener(_colorActions[i]);
            }
            rewardButton.onClick.AddListener(OnRewardButton);
        }

        private void OnDisable()
        {
            for (int i = 0; i < colorButtons.Count; i++)
            {
                colorButtons[i].onClick.RemoveListener(_colorActions[i]);
            }
            rewardButton.onClick.RemoveListener(OnRewardButton);
        }

        public void Initialize(ArchivedIdleData data)
        {
            _data = data;
            _configs = new Dictionary<int, UIArchiveItemConfig>();
            // Keyed by colour, since the config list skips colours with incomplete data.
            foreach (var config in data.GetUIArchiveItemConfigList())
            {
                _configs[(int)config.colorType] = config;
            }

            // The button index is the ColorType value. A cell with no config is hidden. For
            // example, a single-colour species with only colour 0 configured shows button 0 alone.
            for (int i = 0; i < colorButtons.Count; i++)
            {
                bool hasCell = _configs.TryGetValue(i, out var config);
                colorButtons[i].gameObject.SetActive(hasCell);
                if (!hasCell) continue;
                colorIcons[i].sprite = config.sprite;
                colorIcons[i].color = config.archivedIdleColorData.hasBeenRaised ? raisedColor : lockedColor;
                colorBgs[i].color = RM.instance.creatureColors[i];
            }

            bool anyRaised = data.GetMaxCount() > 0;
            int mainIndex = data.GetMaxCountIndex();
            // If the most raised index has no config (say 2, skipped for incomplete data), colour
            // 0's config is used. If neither exists, the image and name keep their previous
            // values.
            if (_configs.TryGetValue(mainIndex, out var mainConfig) || _configs.TryGetValue(0, out mainConfig))
            {
                mainImage.sprite = mainConfig.sprite;
                mainImage.SetNativeSize();
                // Before any colour is raised, the sprite still shows but is tinted with
                // lockedColor, so it reads as a silhouette next to "???".
                nameText.text = anyRaised ? mainConfig.itemName : "???";
            }
            mainImage.color = anyRaised ? raisedColor : lockedColor;
            UpdateStates();
        }

        private void Update()
        {
            if (_data != null) UpdateStates();
        }

        /// <summary>
        /// Red dots and the reward follow the record every frame, so clearing a flag anywhere
        /// shows at once.
        /// </summary>
        private void UpdateStates()
        {
            redDot.SetActive(_data.HasRedDot());
            for (int i = 0; i < colorButtons.Count; i++)
            {
                if (_configs.TryGetValue(i, out var config))
                {
                    // Only configured cells are updated here. Hidden cells keep their dot state.
                    colorRedDots[i].SetActive(config.archivedIdleColorData.isHasBeenRaisedDirty);
                }
            }
            bool allRaised = _data.AllHasBeenRaised();
            rewardButton.gameObject.SetActive(allRaised);
            // The reward button stays visible after collection, because it depends only on
            // allRaised. This marker adds the collected state on top.
            rewardCollectedGO.SetActive(allRaised && _data.isRewardCollected);
        }

        private void OnColorButton(int colorIndex)
        {
            // This also ignores clicks that arrive before Initialize, when _configs is still null.
            if (_configs == null || !_configs.TryGetValue(colorIndex, out var config)) return;
            // Colours not raised yet stay silhouettes and have no record to show.
            if (!config.archivedIdleColorData.hasBeenRaised) return;
            // Clearing the flag here hides this cell's red dot on the next frame's UpdateStates.
            config.archivedIdleColorData.ResetHasBeenRaisedDirty();
            UIManager.instance.UIArchive.uiArchiveInfo.Initialize(config);
        }

        /// <summary>
        /// The first press collects the reward; later presses show the same skins again.
        /// </summary>
        private void OnRewardButton()
        {
            if (_data == null || !_data.AllHasBeenRaised()) return;
            // Skins are unlocked on every press, and the collected flag is set only after the
            // unlock call returns.
            List<MaterialConfig> skins = LandscapeManager.instance.UnlockArchiveRewardSkins(_data.id);
            _data.isRewardCollected = true;
            UIManager.instance.UIArchive.uiArchiveReward.Initialize(skins);
        }
    }
}

/*
 * Fills a detail panel for one archived creature from a UIArchiveItemConfig and then shows it.
 * Initialize stores the config, fills the texts, the paired yes/no icons and the life-stage images
 * in turn, and activates the panel. Update reads the stored config every frame to drive the
 * max-length red dot, and OnPointerEnter clears that dot by writing to the same data. Two buttons
 * open external pages: the config's wiki link and a description link taken from RM.instance.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


namespace Calletix
{
    public class UIArchiveInfo : MonoBehaviour
    {
        [Header("Texts")]
        [SerializeField] private TextMeshProUGUI bioNameText;
        [SerializeField] private TextMeshProUGUI scienceNameText;
        [SerializeField] private TextMeshProUGUI creatureTypeText;
        [SerializeField] private TextMeshProUGUI countText;
        [SerializeField] private TextMeshProUGUI maxLengthText;
        [SerializeField] private TextMeshProUGUI descriptionText;
        [SerializeField] private TextMeshProUGUI recorderText;

        [Header("Links")] 
        [SerializeField] private GameObject linkIcon;
        [SerializeField] private Button linkButton;
        
        /// <summary>
        /// Shown exactly when the description text falls back to the "no description" message.
        /// </summary>
        [SerializeField] private GameObject descriptionLink;
        [SerializeField] private Button descriptionLinkButton;

        [Header("Icons")] 
        [SerializeField] private GameObject singleColorTrue;
        [SerializeField] private GameObject singleColorFalse;
        [SerializeField] private GameObject lightingTrue;
        [SerializeField] private GameObject lightingFalse;
        [SerializeField] private GameObject singingTrue;
        [SerializeField] private GameObject singingFalse;
        [SerializeField] private GameObject pupaTrue;
        [SerializeField] private GameObject pupaFalse;

        [Header("Images")] 
        [SerializeField] private Image eggImage;
        [SerializeField] private Image childImage;
        [SerializeField] private Image pupaImage;
        [SerializeField] private Image adultImage;
        [SerializeField] private GameObject arrowToPupa;

        /// <summary>
        /// Mutation objects appear only when the archived data is mutated.
        /// </summary>
        [SerializeField] private GameObject mutationStar;
        [SerializeField] private GameObject mutationSpace;
        [SerializeField] private Image mutationImage;
        
        [Header("RedDot")]
        [SerializeField] private GameObject maxLengthRedDot;
        
        
        /// <summary>
        /// Set by Initialize and read by Update, OnPointerEnter and the click handlers.
        /// </summary>
        private UIArchiveItemConfig _config;

        /// <summary>
        /// Listeners are added on enable and removed on disable, so showing and hiding the panel
        /// repeatedly keeps one subscription per button.
        /// </summary>
        private void OnEnable()
        {
            linkButton.onClick.AddListener(OnLinkButtonClick);
            descriptionLinkButton.onClick.AddListener(OnDescriptionLinkButtonClick);
        }
        
        private void OnDisable()
        {
            linkButton.onClick.RemoveListener(OnLinkButtonClick);
            descriptionLinkButton.onClick.RemoveListener(OnDescriptionLinkButtonClick);
        }

        /// <summary>
        /// Polls the flag each frame instead of reacting to an event, so any change to it shows on
        /// the next frame.
        /// </summary>
        private void Update()
        {
            //max长度审核存在则红点存在
            maxLengthRedDot.SetActive(_config.archivedIdleColorData.isMaxLengthDirty);
        }

        /// <summary>
        /// The cleared flag is stored in the config's archived data, so Update hides the dot from
        /// the next frame on.
        /// </summary>
        public void OnPointerEnter()
        {
            //max长度审核hover存在则红点消失
            _config.archivedIdleColorData.isMaxLengthDirty = false;
        }
        
        /// <summary>
        /// The config is assigned before the Init methods because they all read _config, and the
        /// panel is activated last so it appears already filled. Calling again with another config
        /// refreshes the same panel.
        /// </summary>
        public void Initialize(UIArchiveItemConfig config)
        {
            _config = config;
            InitTexts();
            InitIcons();
            InitImages();
            gameObject.SetActive(true);
        }

        private void InitTexts()
        {
            bioNameText.text = _config.itemName;
            creatureTypeText.text = _config.GetCreatureTypeTranslation();
            countText.text = _config.archivedIdleColorData.count.ToString();
            // F2 keeps two decimals, so a maxLength of 12.5 shows as "12.50 cm".
            maxLengthText.text = $"{_config.archivedIdleColorData.maxLength:F2} cm";
            if (string.IsNullOrEmpty(_config.wikiLink))
            {
                scienceNameText.text = _config.scienceName;
                linkIcon.SetActive(false);
                linkButton.gameObject.SetActive(false);
            }
            else
            {
                // The scientific name is wrapped in the TextMeshPro style tag named Link, with
                // leading spaces, and both link objects are shown.
                scienceNameText.text = $"    <style=Link>{_config.scienceName}</style>";
                linkIcon.SetActive(true);
                linkButton.gameObject.SetActive(true);
            }
            //从LOC表中读取黑养人姓名
            if (string.IsNullOrEmpty(_config.recorder))
            {
                recorderText.text = LocHelper.GetTranslation("S_UIArchiveInfo_NullRecorder");
            }
            else
            {
                // The recorder is treated as a localization key. If the lookup returns the literal
                // string "null", the key counts as missing and the NullRecorder text is used, the
                // same as for an empty key.
                if (LocHelper.GetTranslation(_config.recorder) != "null")
                {
                    recorderText.text = LocHelper.GetTranslation(_config.recorder);
                }
                else
                    recorderText.text = LocHelper.GetTranslation("S_UIArchiveInfo_NullRecorder");    
            }
            
            if (string.IsNullOrEmpty(_config.description))
            {
                descriptionText.text = LocHelper.GetTranslation("S_UIArchiveInfo_NullDescription");
                //没有简介则显示投稿入口
                descriptionLink.SetActive(true);
            }
            else
            {
                // The same rule as for the recorder applies here. descriptionLink is also toggled
                // so it is visible exactly when the fallback description is shown.
                if (LocHelper.GetTranslation(_config.description) != "null")
                {
                    descriptionText.text = LocHelper.GetTranslation(_config.description);
                    descriptionLink.SetActive(false);
                }
                else
                {
                    descriptionText.text = LocHelper.GetTranslation("S_UIArchiveInfo_NullDescription");
                    //没有简介则显示投稿入口
                    descriptionLink.SetActive(true);
                }
            }
        }

        private void InitIcons()
        {
            singleColorTrue.SetActive(_config.isSingleColor);
            singleColorFalse.SetActive(!_config.isSingleColor);
            lightingTrue.SetActive(_config.isLightingInsect);
            lightingFalse.SetActive(!_config.isLightingInsect);
            singingTrue.SetActive(_config.isSingingInsect);
            singingFalse.SetActive(!_config.isSingingInsect);
            pupaTrue.SetActive(_config.hasPupa);
            pupaFalse.SetActive(!_config.hasPupa);
        }

        private void InitImages()
        {
            eggImage.sprite = _config.eggSprite;
            childImage.sprite = _config.childSprite;
            adultImage.sprite = _config.sprite;
            // The pupa stage is optional. Without a pupa sprite, both the image and the arrow
            // leading to it are hidden.
            if (_config.pupaSprite != null)
            {
                pupaImage.sprite = _config.pupaSprite;
                pupaImage.gameObject.SetActive(true);
                arrowToPupa.SetActive(true);
            }
            else
            {
                pupaImage.gameObject.SetActive(false);
                arrowToPupa.SetActive(false);
            }
            
            // SetNativeSize resizes each image to its newly assigned sprite. The pupa image is
            // resized even when it is hidden.
            eggImage.SetNativeSize();
            childImage.SetNativeSize();
            pupaImage.SetNativeSize();
            adultImage.SetNativeSize();

            if (_config.archivedIdleColorData.isMutated)
            {
                mutationStar.SetActive(true);
                mutationSpace.SetActive(true);
                // The mutation image reuses the adult sprite rather than a separate mutation
                // sprite.
                mutationImage.sprite = _config.sprite;
                mutationImage.SetNativeSize();
                mutationImage.gameObject.SetActive(true);
            }
            else
            {
                mutationStar.SetActive(false);
                mutationSpace.SetActive(false);
                mutationImage.gameObject.SetActive(false);
            }
        }

        

        private void OnLinkButtonClick()
        {
            // This check repeats the guard from InitTexts, so a click with no wiki link does
            // nothing.
            if (string.IsNullOrEmpty(_config.wikiLink))
                return;
            Application.OpenURL(_config.wikiLink);
        }

        private void OnDescriptionLinkButtonClick()
        {
            // Does nothing if RM.instance has no archive description link set.
            if (string.IsNullOrEmpty(RM.instance.archiveDescriptionLink))
                return;
            Application.OpenURL(RM.instance.archiveDescriptionLink);
        }
        
        /// <summary>
        /// Only hides the panel. OnDisable then removes the button listeners.
        /// </summary>
        public void OnClose()
        {
            gameObject.SetActive(false);
        }
    }
}

/*
 * Shows a popup whenever an "OnIdleArchiveUnlocked" message arrives, filling it with the unlocked
 * IdleObject's icon and a background sprite and text colour chosen by its colour type. Show slides
 * the panel from startPoint to endPoint while fading it in. Close slides it back while fading out,
 * and deactivates the panel when the fade ends. Update closes the popup once stayDuration has
 * passed, unless the confirm button closes it first. Tweens on the panel transform and canvas
 * group are killed before each new animation, so a new message can restart the popup while it is
 * still showing.
 */
using com.ootii.Messages;
using UnityEngine.UI;
using UnityEngine.Serialization;
using TMPro;
using UnityEngine;
using DG.Tweening;

namespace Calletix
{
    public class UIHudPopup : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI text;
        [SerializeField] private Image idleImage;
        [SerializeField] private Image bgImage;
        [SerializeField] private Button confirmButton;
        [SerializeField] private GameObject panel;
        [SerializeField] private CanvasGroup canvasGroup;
        
        [SerializeField] private Transform startPoint; 
        [SerializeField] private Transform endPoint;
        [SerializeField] private float showDuration = 0.5f;
        [SerializeField] private float hideDuration = 0.5f;
        /// <summary>
        /// Counted in seconds from Show, so it includes the show animation: with the defaults, the
        /// panel rests at endPoint for 4.5 of the 5 seconds.
        /// </summary>
        [SerializeField] private float stayDuration = 5f;
        
        [SerializeField] private Ease showEase = Ease.OutBack;
        [SerializeField] private Ease hideEase = Ease.InBack;
        
        // 背景图
        [SerializeField] private Sprite bgImage1;
        [SerializeField] private Sprite bgImage2;
        [SerializeField] private Sprite bgImage3;
        [SerializeField] private Sprite bgImage4;

        // 文本颜色
        [SerializeField] private Color textColor1;
        [SerializeField] private Color textColor2;
        [SerializeField] private Color textColor3;
        [SerializeField] private Color textColor4;
        
        /// <summary>
        /// Seconds the panel has been active since the last Show; Update reads it only while the
        /// panel is active.
        /// </summary>
        private float _timer;
        
        private void Awake()
        {
            // Starts hidden, so Update's timer stays idle until the first message arrives.
            panel.SetActive(false);
        }
        
        private void OnEnable()
        {
            confirmButton.onClick.AddListener(Close);
            MessageDispatcher.AddListener("OnIdleArchiveUnlocked", Init, true);
        }

        private void OnDisable()
        {
            // This clears every listener on the button, not only Close.
            confirmButton.onClick.RemoveAllListeners();
            MessageDispatcher.RemoveListener("OnIdleArchiveUnlocked", Init, true);
        }
        
        private void Update()
        {
            // The panel stays active during the hide animation, so the timer keeps running then
            // too; the next Show resets it.
            if (panel.activeSelf)
            {
                _timer += Time.deltaTime;
                
                if (_timer >= stayDuration)
                {
                    Close();
                    _timer = 0;
                }
            }
        }
        
        private void Show()
        {
            panel.SetActive(true);
            // Restarting the timer gives a popup that is shown again the full stayDuration.
            _timer = 0;
            // 杀死之前的Tween
            panel.transform.DOKill();
            canvasGroup.DOKill();
            // 初始化位置
            panel.transform.position = startPoint.position;
            
            // 移动到结束位置并添加动画完成回调
            panel.transform.DOMove(endPoint.position, showDuration)
                .SetEase(showEase)
                .OnComplete(() => panel.transform.DOKill()); // 动画完成后杀死Tween
    
            // 初始化透明度
            canvasGroup.alpha = 0;
    
            // 淡入效果并添加动画完成回调
            canvasGroup.DOFade(1f, showDuration)
                .OnComplete(() => canvasGroup.DOKill()); // 动画完成后杀死Tween
        }
        
        private void Close()
        {
            // Kills the show tweens, so their completion cannot kill the fade below.
            panel.transform.DOKill();
            canvasGroup.DOKill();
            // 初始化位置
            panel.transform.position = endPoint.position;
            
            // 移动到起始位置并添加动画完成回调
            panel.transform.DOMove(startPoint.position, hideDuration)
                .SetEase(hideEase)
                .OnComplete(() => panel.transform.DOKill()); // 动画完成后杀死Tween
            
            // 初始化透明度
            canvasGroup.alpha = 1;
            
            // 淡出效果并添加动画完成回调
            canvasGroup.DOFade(0f, hideDuration)
                .OnComplete(() => {
                    panel.SetActive(false);
                    canvasGroup.DOKill(); // 动画完成后杀死Tween
                });
        }

        private void Init(IMessage message)
        {
            // Data that is missing or is not an IdleObject fails the cast to null and only logs an
            // error, so nothing is shown.
            IdleObject o = message.Data as IdleObject;
            if (o != null)
            {
                Initialize(o);
            }
            else
            {
                Debug.LogError("IdleObject is null.");
            }
        }
        
        /// <summary>
        /// The content is filled in before Show activates the panel.
        /// </summary>
        private void Initialize(IdleObject idleObject) // 初始化方法
        {
            // 初始化内容
            InitContent(idleObject);
            // 显示提示
            Show();
        }

        private void InitContent(IdleObject idleObject)
        {
            if (idleObject == null)
            {
                Debug.LogError("IdleObject is null.");
                return;
            }

            idleImage.sprite = idleObject.icon;
            // The icon is resized to its sprite's pixel size, so icons of different sizes keep
            // their own dimensions.
            idleImage.SetNativeSize();
            
            // 根据ColorType设置背景图和文本颜色
            switch (idleObject.colorType)
            {
                // A and B share the first background and text colour, and C and D share the
                // second. E and F each have their own.
                case ColorType.A:
                case ColorType.B:
                    bgImage.sprite = bgImage1;
                    text.color = textColor1;
                    break;
                case ColorType.C:
                case ColorType.D:
                    bgImage.sprite = bgImage2;
                    text.color = textColor2;
                    break;
                case ColorType.E:
                    bgImage.sprite = bgImage3;
                    text.color = textColor3;
                    break;
                case ColorType.F:
                    bgImage.sprite = bgImage4;
                    text.color = textColor4;
                    break;
                default:
                    // An unknown type keeps the previous sprite and colour, and the popup is still
                    // shown afterwards.
                    Debug.LogError("ColorType is not defined.");
                    break;
            }
        }
    }
}

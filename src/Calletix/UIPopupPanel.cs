using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    /// <summary>
    /// 教程/番茄钟/提示弹窗: shows one PopupContent. needClick shows the button, whose click closes
    /// it and runs onClick; autoClose closes it after content.duration (when above 0) and runs
    /// onClose. Hide closes it without callbacks.
    /// </summary>
    public class UIPopupPanel : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI messageText;
        [SerializeField] private Image image;
        [SerializeField] private Button confirmButton;
        [Tooltip("按PopupType排列的背景, 可为空")]
        [SerializeField] private List<GameObject> typeBackgrounds;

        private Action _onClick;
        private Action _onClose;
        private bool _autoClose;
        private float _duration;
        private float _timer;

        private void OnEnable()
        {
            confirmButton.onClick.AddListener(OnConfirmButton);
        }

        private void OnDisable()
        {
            confirmButton.onClick.RemoveListener(OnConfirmButton);
        }

        public void Initialize(PopupContent content, Action onClick = null, Action onClose = null, bool needClick = false, bool autoClose = true)
        {
            if (content == null)
            {
                Debug.LogError("[UIPopupPanel] PopupContent is null");
                return;
            }

            _onClick = onClick;
            _onClose = onClose;
            _timer = 0f;
            _duration = content.duration;
            // A duration of 0 or less keeps the popup up until it is clicked or hidden.
            _autoClose = autoClose;

            // message is a term; text without a translation is shown as it is.
            string text = LocHelper.GetTranslation(content.message);
            messageText.text = string.IsNullOrEmpty(text) ? content.message : text;
            image.gameObject.SetActive(content.sprite != null);
            if (content.sprite != null)
            {
                image.sprite = content.sprite;
                image.SetNativeSize();
            }
            if (typeBackgrounds != null)
            {
                for (int i = 0; i < typeBackgrounds.Count; i++)
                {
                    if (typeBackgrounds[i] != null) typeBackgrounds[i].SetActive(i == (int)content.type);
                }
            }
            confirmButton.gameObject.SetActive(needClick);

            gameObject.SetActive(true);
            if (content.sfx != null)
            {
                SFXManager.Main.Play(content.sfx);
            }
        }

        private void Update()
        {
            if (!_autoClose || _duration <= 0f) return;
            _timer += Time.deltaTime;
            if (_timer >= _duration)
            {
                Close(_onClose);
            }
        }

        private void OnConfirmButton()
        {
            Close(_onClick);
        }

        private void Close(Action callback)
        {
            Hide();
            callback?.Invoke();
        }

        /// <summary>
        /// 直接关闭, 不触发回调
        /// </summary>
        public void Hide()
        {
            _onClick = null;
            _onClose = null;
            gameObject.SetActive(false);
        }

        public bool IsActive()
        {
            return gameObject.activeSelf;
        }
    }
}

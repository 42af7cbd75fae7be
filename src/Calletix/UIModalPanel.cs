using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    /// <summary>
    /// 确认/提示弹窗. Either button closes the panel first and then runs its action, so an action
    /// may open the panel again with a new message.
    /// </summary>
    public class UIModalPanel : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI messageText;
        [SerializeField] private Button confirmButton;
        [SerializeField] private Button cancelButton;

        private Action _onConfirm;
        private Action _onCancel;

        private void OnEnable()
        {
            confirmButton.onClick.AddListener(OnConfirmButton);
            cancelButton.onClick.AddListener(OnCancelButton);
        }

        private void OnDisable()
        {
            confirmButton.onClick.RemoveListener(OnConfirmButton);
            cancelButton.onClick.RemoveListener(OnCancelButton);
        }

        /// <summary>
        /// 初始化并显示弹窗; a null action only closes the panel.
        /// </summary>
        public void Initialize(string message, Action onConfirm, Action onCancel, bool showConfirm = true, bool showCancel = true)
        {
            messageText.text = message;
            _onConfirm = onConfirm;
            _onCancel = onCancel;
            confirmButton.gameObject.SetActive(showConfirm);
            cancelButton.gameObject.SetActive(showCancel);
            gameObject.SetActive(true);
        }

        private void OnConfirmButton()
        {
            Close(_onConfirm);
        }

        private void OnCancelButton()
        {
            Close(_onCancel);
        }

        private void Close(Action action)
        {
            _onConfirm = null;
            _onCancel = null;
            gameObject.SetActive(false);
            action?.Invoke();
        }
    }
}

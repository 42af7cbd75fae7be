/*
 * Tracks one selected outline. Each OnMateBoxIdleSelected message deselects the previous target
 * and selects the object carried in its data, and null data clears the selection.
 */
using com.ootii.Messages;
using UnityEngine;

namespace Calletix
{
    public class UIOutlineGroup : MonoBehaviour
    {
        private UIOutlineOnClick _lastSelected;
    
        /// <summary>
        /// Enabling broadcasts a null selection, which clears any outline left selected.
        /// </summary>
        private void OnEnable()
        {
            MessageDispatcher.AddListener("OnMateBoxIdleSelected", ChangeSelectedObject, true);
            Init();
        }

        private void OnDisable()
        {
            MessageDispatcher.RemoveListener("OnMateBoxIdleSelected", ChangeSelectedObject, true);
        }

        private void Init()
        {
            OnBgClicked();
        }

        public void OnBgClicked()
        {
            MessageDispatcher.SendMessageData("OnMateBoxIdleSelected", null, 0f);
        }
        
        private void ChangeSelectedObject(IMessage message)
        {
            // Data that is not a UIOutlineOnClick becomes null through the as cast, which clears
            // the selection.
            ChangeSelectedObject(message.Data as UIOutlineOnClick);
        }
    
        private void ChangeSelectedObject(UIOutlineOnClick select)
        {
            if (_lastSelected != null)
            {
                _lastSelected.SetSelected(false);
            }
            if (select != null)
            {
                _lastSelected = select;
                _lastSelected.SetSelected(true);
            }
            else
            {
                _lastSelected = null;
            }
        }
    }
}

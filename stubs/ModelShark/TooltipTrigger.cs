// Stand-in for ModelShark ProTips (ModelShark.TooltipTrigger): keeps the tooltip's named texts and shows it while the pointer is over its object.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ModelShark
{
    public class TooltipTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [Serializable]
        public class ParameterizedTextField
        {
            public string name;
            public string value;
        }

        public List<ParameterizedTextField> parameterizedTextFields = new List<ParameterizedTextField>();

        /// <summary>True while the tooltip is shown.</summary>
        public bool IsShowing { get; private set; }

        /// <summary>Fills the tooltip style's text field of that name, e.g. "BodyText".</summary>
        public void SetText(string parameterName, string text)
        {
            var field = parameterizedTextFields.Find(f => f.name == parameterName);
            if (field == null) parameterizedTextFields.Add(field = new ParameterizedTextField { name = parameterName });
            field.value = text;
        }

        /// <summary>The text last set for that field, or null.</summary>
        public string GetText(string parameterName) => parameterizedTextFields.Find(f => f.name == parameterName)?.value;

        public void ForceHideTooltip() => IsShowing = false;

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (isActiveAndEnabled) IsShowing = true;
        }

        public void OnPointerExit(PointerEventData eventData) => IsShowing = false;

        private void OnDisable() => IsShowing = false;
    }
}

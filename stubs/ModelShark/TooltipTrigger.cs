// Stand-in for ModelShark ProTips (ModelShark.TooltipTrigger): keeps the tooltip's named texts; no tooltip is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ModelShark
{
    public class TooltipTrigger : MonoBehaviour
    {
        [Serializable]
        public class ParameterizedTextField
        {
            public string name;
            public string value;
        }

        public List<ParameterizedTextField> parameterizedTextFields = new List<ParameterizedTextField>();

        /// <summary>Fills the tooltip style's text field of that name, e.g. "BodyText".</summary>
        public void SetText(string parameterName, string text)
        {
            var field = parameterizedTextFields.Find(f => f.name == parameterName);
            if (field == null) parameterizedTextFields.Add(field = new ParameterizedTextField { name = parameterName });
            field.value = text;
        }

        /// <summary>The text last set for that field, or null.</summary>
        public string GetText(string parameterName) => parameterizedTextFields.Find(f => f.name == parameterName)?.value;

        public void ForceHideTooltip() { }
    }
}

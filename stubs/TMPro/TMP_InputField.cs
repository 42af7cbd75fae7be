// Stand-in for TextMesh Pro (TMPro.TMP_InputField): holds the text; no keyboard editing.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [SerializeField] protected string m_Text = "";

        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}

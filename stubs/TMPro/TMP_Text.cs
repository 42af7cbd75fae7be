// Stand-in for TextMesh Pro (TMPro.TMP_Text, TextMeshProUGUI, TextMeshPro): stores the text (rich-text tags kept as written); draws nothing.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        [SerializeField] protected string m_text = "";

        public virtual string text { get => m_text; set => m_text = value; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>The world-space text; in TextMesh Pro it too derives from TMP_Text.</summary>
    public class TextMeshPro : TMP_Text { }
}

// Stand-in for Damage Numbers Pro (DamageNumbersPro.DamageNumberMesh): the world-space damage number; writes its text into a TextMeshPro in its hierarchy when there is one.
using TMPro;

namespace DamageNumbersPro
{
    public class DamageNumberMesh : DamageNumber
    {
        protected override void Show(string text)
        {
            var tmp = GetComponentInChildren<TextMeshPro>();
            if (tmp != null && tmp.text != text) tmp.text = text;
        }
    }
}

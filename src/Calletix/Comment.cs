/*
 * Holds a note on a GameObject, edited in a 2-to-10-line Inspector text area.
 */
using UnityEngine;

namespace Calletix
{
    public class Comment: MonoBehaviour
    {
        [TextArea(2, 10)]
        public string comment;
    }
}

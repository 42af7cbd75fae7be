/*
 * Marks a scene object as the source of one global insect sound; its type serves as an index into
 * InsectSoundManager's lists.
 */
using UnityEngine;

namespace Calletix
{
    public class InsectSoundConfig : MonoBehaviour
    {
        [SerializeField] private InsectGlobalSoundType soundType;

        public int GetSoundIndex()
        {
            return (int)soundType;
        }
    }
}

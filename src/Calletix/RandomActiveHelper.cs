/*
 * Each time this object is enabled it activates one randomly chosen object from the list and
 * deactivates every other.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Calletix
{
    public class RandomActiveHelper : MonoBehaviour
    {
        [SerializeField] private List<GameObject> objects;

        private void OnEnable()
        {
            if (objects == null)
            {
                Debug.LogError("Objects is null");
                return;
            }

            if (objects.Count == 0)
            {
                return;
            }
            
            // The integer overload of Random.Range excludes its upper bound, so the index falls
            // between 0 and Count - 1.
            int activeIndex = Random.Range(0, objects.Count);

            for (int i = 0; i < objects.Count; i++)
            {
                objects[i].SetActive(i == activeIndex);
            }
        }
    }
}

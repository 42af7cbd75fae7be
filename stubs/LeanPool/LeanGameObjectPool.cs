// Stand-in for Lean Pool (Lean.Pool.LeanGameObjectPool): clones of one prefab, reusing a clone that has gone inactive before making a new one.
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Pool
{
    public class LeanGameObjectPool : MonoBehaviour
    {
        public GameObject Prefab;

        private readonly List<GameObject> clones = new List<GameObject>();

        public GameObject Spawn(Vector3 position, Quaternion rotation, Transform parent)
        {
            if (Prefab == null)
            {
                Debug.LogError($"Attempting to spawn from the pool \"{name}\" without a prefab.");
                return null;
            }
            clones.RemoveAll(c => c == null);
            // Any inactive clone counts as free in this stub, while Lean Pool reuses only clones
            // it has despawned.
            var clone = clones.Find(c => !c.activeSelf);
            if (clone != null)
            {
                clone.transform.SetParent(parent, false);
                clone.transform.position = position;
                clone.transform.rotation = rotation;
            }
            else
            {
                clone = Instantiate(Prefab, position, rotation, parent);
                clones.Add(clone);
            }
            if (!clone.activeSelf) clone.SetActive(true);
            return clone;
        }
    }
}

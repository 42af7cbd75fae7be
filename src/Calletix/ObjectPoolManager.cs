/*
 * Hands out one object pool per PoolType from a scene-wide singleton, looking each up by its
 * position in an inspector list, so the list order must follow the enum.
 */
using System.Collections.Generic;
using Lean.Pool;
using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// 对象池: one LeanGameObjectPool per PoolType. The list is indexed by the enum value.
    /// </summary>
    public class ObjectPoolManager : MonoBehaviour
    {
        public enum PoolType
        {
            Food
        }

        public static ObjectPoolManager instance;

        [Tooltip("对象池，按PoolType排列")] [SerializeField] private List<LeanGameObjectPool> pools = new List<LeanGameObjectPool>();

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Food, value 0, reads pools[0]; a too-short list or an empty slot logs an error and
        /// returns null.
        /// </summary>
        public LeanGameObjectPool GetPool(PoolType poolType)
        {
            int index = (int)poolType;
            if (index < pools.Count && pools[index] != null)
            {
                return pools[index];
            }

            Debug.LogError($"[ObjectPoolManager] Pool not found: {poolType}");
            return null;
        }
    }
}

using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// 场景容器: the parent of objects spawned at run time (food, floating numbers, generated
    /// sprite masks), so they do not clutter the scene root.
    /// </summary>
    public class Holder : MonoBehaviour
    {
        public static Holder instance;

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
    }
}

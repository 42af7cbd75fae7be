using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// 底座自带的造景物（id 201），放在 BaseManager 的底座下，随 LandscapeStoreData 201 换皮肤。
    /// </summary>
    public class DefaultLandscape : MonoBehaviour
    {
        public Landscape landscape;

        private void Awake()
        {
            if (landscape == null)
            {
                landscape = GetComponent<Landscape>();
            }
        }
    }
}

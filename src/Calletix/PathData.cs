/*
 * Inspector data kept next to a SWS path: a box-base flag, the creature type the path serves, and
 * a weight from 0 to 1.
 */
using UnityEngine;

namespace Calletix
{
    [RequireComponent(typeof(SWS.PathManager))]
    public class PathData : MonoBehaviour
    {
        [Header("是否为生态箱基础路径")]
        public bool isBoxBase;

        [Header("类型")] public CreatureType pathType = CreatureType.陆行;

        [Header("权重")] [Range(0f, 1f)] public float pathWeight = 1f;
    }
}

/*
 * Raises DOTween's capacity to 2500 tweens and 50 sequences when this component wakes.
 */
using DG.Tweening;
using UnityEngine;

namespace Calletix
{
    public class DOTweenManager : MonoBehaviour
    {
        private void Awake()
        {
            DOTween.SetTweensCapacity(2500, 50); // 增加缓存容量，避免性能警告
        }
    }
}

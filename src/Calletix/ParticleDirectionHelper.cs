/*
 * Each frame this resets the object's rotation and rewrites the particle system's
 * velocity-over-lifetime ranges. It picks one of two inspector-configured min/max vector pairs
 * depending on whether emitPoint is left of centerPoint on world X. Awake only fills the particle
 * system reference and logs missing references.
 */
using UnityEngine;

namespace Calletix
{
    [RequireComponent(typeof(ParticleSystem))]
    public class ParticleDirectionHelper : MonoBehaviour
    {
        [Header("粒子系统")]
        [SerializeField] private ParticleSystem particleSystem;
        
        [Header("中心点")]
        [SerializeField] private Transform centerPoint;
        
        [Header("发射点")]
        [SerializeField] private Transform emitPoint;
        
        /// <summary>
        /// Per-axis lower bounds used while emitPoint is left of centerPoint. Each axis pairs with
        /// the same axis of leftVectorMax.
        /// </summary>
        [Header("左侧向量最小值")]
        [SerializeField] private Vector3 leftVectorMin;

        [Header("左侧向量最大值")]
        [SerializeField] private Vector3 leftVectorMax;

        [Header("右侧向量最小值")]
        [SerializeField] private Vector3 rightVectorMin;

        [Header("右侧向量最大值")]
        [SerializeField] private Vector3 rightVectorMax;

        private void Awake()
        {
            if (particleSystem == null)
            {
                particleSystem = GetComponent<ParticleSystem>();
            }
            
            if (particleSystem == null)
            {
                Debug.LogError("ParticleSystem component is missing on " + gameObject.name);
            }

            if (centerPoint == null)
            {
                Debug.LogError("CenterPoint is not assigned on " + gameObject.name);
            }

            if (emitPoint == null)
            {
                Debug.LogError("EmitPoint is not assigned on " + gameObject.name);
            }
        }

        private void Update()
        {
            // 保持当前的旋转角度不变
            transform.rotation = Quaternion.identity;
            
            // 判断发射点坐标是否小于中心点坐标
            if (emitPoint.position.x < centerPoint.position.x)
            {
                // 在发射点左侧，因此将方向指向发射点右侧
                if (particleSystem != null)
                {
                    // The module is a struct handle whose setters write straight into the particle
                    // system, so the local copy needs no reassignment. These curves only take
                    // effect while the module is enabled, and nothing here enables it.
                    var velocity = particleSystem.velocityOverLifetime;
                    // MinMaxCurve(min, max) picks a random constant between the two per particle.
                    // For example, with a left min x of 1 and max x of 2, each new particle gets
                    // an x velocity from 1 to 2.
                    velocity.x = new ParticleSystem.MinMaxCurve(leftVectorMin.x, leftVectorMax.x);
                    velocity.y = new ParticleSystem.MinMaxCurve(leftVectorMin.y, leftVectorMax.y);
                    velocity.z = new ParticleSystem.MinMaxCurve(leftVectorMin.z, leftVectorMax.z);
                }
            }
            else
            {
                // 在发射点右侧，因此将方向指向发射点左侧
                if (particleSystem != null)
                {
                    // Equal x positions also land here and use the right-side ranges.
                    var velocity = particleSystem.velocityOverLifetime;
                    velocity.x = new ParticleSystem.MinMaxCurve(rightVectorMin.x, rightVectorMax.x);
                    velocity.y = new ParticleSystem.MinMaxCurve(rightVectorMin.y, rightVectorMax.y);
                    velocity.z = new ParticleSystem.MinMaxCurve(rightVectorMin.z, rightVectorMax.z);
                }
            }
        }
    }
}

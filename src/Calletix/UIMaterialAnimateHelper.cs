/*
 * Writes up to four named float properties onto a UI Image's material on a fixed timer, so the
 * material follows whatever values those fields hold. Start checks the image and its material,
 * then schedules SetMaterialProperty every repeatRate seconds. The default of 0.02 means 50 times
 * a second, and each call reads the current field values again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    public class UIMaterialAnimateHelper : MonoBehaviour
    {
        [SerializeField] private Image image;

        /// <summary>
        /// Seconds between writes; read once in Start, so later changes do not alter the schedule.
        /// </summary>
        [SerializeField] private float repeatRate = 0.02f;

        /// <summary>
        /// Each name and value pair is one slot; an empty name turns that slot off.
        /// </summary>
        [SerializeField] private string propertyNameA;
        [SerializeField] private float propertyValueA;

        [SerializeField] private string propertyNameB;
        [SerializeField] private float propertyValueB;

        [SerializeField] private string propertyNameC;
        [SerializeField] private float propertyValueC;

        [SerializeField] private string propertyNameD;
        [SerializeField] private float propertyValueD;

        private void Start()
        {
            // Without an image or material the timer is never scheduled, so no property is ever
            // written.
            if (image == null)
            {
                Debug.LogWarning("Image is null");
                return;
            }

            if (image.material == null)
            {
                Debug.LogWarning("Image material is null");
                return;
            }

            // Clears any earlier schedule of this method before starting a new one, so only one
            // repeating call is active.
            CancelInvoke(nameof(SetMaterialProperty));
            InvokeRepeating(nameof(SetMaterialProperty), 0f, repeatRate);
        }

        /// <summary>
        /// Writes repeat on every tick, not only when a value changes, and a name the material
        /// lacks logs a warning on every tick.
        /// </summary>
        private void SetMaterialProperty()
        {
            if (propertyNameA != "")
            {
                if (image.material.HasProperty(propertyNameA))
                {
                    image.material.SetFloat(propertyNameA, propertyValueA);
                }
                else
                {
                    Debug.LogWarning("Material does not have property: " + propertyNameA);
                }
            }

            if (propertyNameB != "")
            {
                if (image.material.HasProperty(propertyNameB))
                {
                    image.material.SetFloat(propertyNameB, propertyValueB);
                }
                else
                {
                    Debug.LogWarning("Material does not have property: " + propertyNameB);
                }
            }

            if (propertyNameC != "")
            {
                if (image.material.HasProperty(propertyNameC))
                {
                    image.material.SetFloat(propertyNameC, propertyValueC);
                }
                else
                {
                    Debug.LogWarning("Material does not have property: " + propertyNameC);
                }
            }

            if (propertyNameD != "")
            {
                if (image.material.HasProperty(propertyNameD))
                {
                    image.material.SetFloat(propertyNameD, propertyValueD);
                }
                else
                {
                    Debug.LogWarning("Material does not have property: " + propertyNameD);
                }
            }
        }
    }
}

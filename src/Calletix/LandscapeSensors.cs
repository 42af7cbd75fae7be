/*
 * Checks a placed landscape piece's sensors and overlaps every physics step, tints its sensor
 * sprites to match, and switches which collider stands for the piece. Awake finds the Landscape
 * and SortingGroup and builds one collider per skin object. FixedUpdate then picks the collider
 * for the current skin and tints each active sensor sprite by the pass/fail result. It dims
 * sprites when the landscape UI targets another sorting layer. Pieces marked fixed keep their
 * colour, and their collider is switched on or off depending on the UI state.
 */
using System.Collections.Generic;
using Micosmo.SensorToolkit;
using UnityEngine;
using UnityEngine.Rendering;

namespace Calletix
{
    /// <summary>
    /// Result holds the latest placement check and is written from ChangeColor, so it only
    /// refreshes while the landscape UI is open and at least one sensor sprite is active.
    /// </summary>
    public class LandscapeSensors : MonoBehaviour
    {
        /// <summary>
        /// Each sensor in this list must detect at least one object for the check to pass; an empty
        /// list adds no condition.
        /// </summary>
        [SerializeField] [Header("正值传感器")] private List<Sensor> positiveSensors;
        /// <summary>
        /// Each sensor in this list must detect nothing for the check to pass; an empty list adds
        /// no condition.
        /// </summary>
        [SerializeField] [Header("负值传感器")] private List<Sensor> negativeSensors;
        
        public bool IsFixed
        {
            get => isFixed;
            private set => isFixed = value;
        }

        [SerializeField] [Header("是否固定")] private bool isFixed;
        
        [SerializeField] [Header("自动获取")] private Landscape landscape;

        [SerializeField] private SortingGroup sortingGroup;

        /// <summary>
        /// The collider of the current skin, reassigned from collider2DList each physics step and
        /// used for the overlap test.
        /// </summary>
        [SerializeField] private Collider2D activeCollider2D;

        /// <summary>
        /// Indexed by Landscape.currentSkinIndex; filled in Awake only when the serialized list is
        /// missing or empty.
        /// </summary>
        [SerializeField] private List<Collider2D> collider2DList;

        public bool Result
        {
            get => result;
            private set => result = value;
        }

        [SerializeField] [Header("动态数据")] private bool result;

        private void Awake()
        {
            if (landscape == null)
            {
                landscape = GetComponent<Landscape>();
                if (landscape == null)
                {
                    Debug.LogError("No Landscape found");
                }
            }

            if (sortingGroup == null)
            {
                sortingGroup = GetComponent<SortingGroup>();
                if (sortingGroup == null)
                {
                    Debug.LogError("No SortingGroup found");
                }
            }

            // A skin object gets a list entry only if it has exactly one Collider2D; one with none
            // or with several is logged and given no entry.
            if (collider2DList == null || collider2DList.Count == 0)
            {
                collider2DList = new List<Collider2D>();
                
                foreach (var skinObject in landscape.skinObjects)
                {
                    var colliders = skinObject.GetComponents<Collider2D>();
                    
                    if (colliders.Length == 0)
                    {
                        Debug.LogError($"No Collider2D found on {skinObject.name}");
                    }
                    else if (colliders.Length > 1)
                    {
                        Debug.LogError($"More than one Collider2D found on {skinObject.name}");
                    }
                    else
                    {
                        collider2DList.Add(colliders[0]);
                    }
                }
            }

            // Picks a collider straight away so it is set before the first FixedUpdate.
            UpdateActiveCollider2D();
        }

        private void FixedUpdate()
        {
            UpdateActiveCollider2D();

            // Sprites whose own activeSelf is false are left untouched, and each active sprite
            // triggers a new sensor and overlap check inside ChangeColor.
            foreach (var spriteRenderer in landscape.sensorSpriteRenderers)
            {
                if (spriteRenderer.gameObject.activeSelf)
                {
                    ChangeColor(spriteRenderer);
                    ChangeAlpha(spriteRenderer);
                }
            }


            // A fixed piece's collider is on while the landscape UI is hidden or skin mode is on.
            // While the UI is open otherwise, it is on only if the UI's target sorting group is on
            // the "Front" layer.
            if (isFixed)
            {
                if (UIManager.instance.UILandscape.gameObject.activeSelf && !CursorManager.instance.isSkinMode)
                {
                    if (UIManager.instance.UILandscape.GetTargetSortingGroup() != null &&
                        UIManager.instance.UILandscape.GetTargetSortingGroup().sortingLayerName == "Front")
                    {
                        activeCollider2D.enabled = true;
                    }
                    else
                    {
                        activeCollider2D.enabled = false;
                    }
                }
                else
                {
                    activeCollider2D.enabled = true;
                }
            }
        }

        /// <summary>
        /// If currentSkinIndex is past the end of the list, the error is logged and the previous
        /// activeCollider2D is kept.
        /// </summary>
        private void UpdateActiveCollider2D()
        {
            if (collider2DList.Count > 0)
            {
                if (landscape.currentSkinIndex >= collider2DList.Count)
                {
                    Debug.LogError("currentSkinIndex out of range");
                    return;
                }

                activeCollider2D = collider2DList[landscape.currentSkinIndex];
            }
            else
            {
                Debug.LogError($"[LandscapeSensors] No collider2DList found on {sortingGroup.name}");
            }
        }

        /// <summary>
        /// With the landscape UI hidden, the sprite always shows the true colour and no check runs,
        /// so Result keeps its last value. With the UI open, fixed pieces update Result but keep
        /// their current colour.
        /// </summary>
        private void ChangeColor(SpriteRenderer spriteRenderer)
        {
            if (!UIManager.instance.UILandscape.gameObject.activeSelf)
            {
                spriteRenderer.color = RM.instance.sensorTrueColor;
                return;
            }
            
            result = CheckSensors() && CheckCollision();

            if (!isFixed)
            {
                if (result)
                {
                    spriteRenderer.color = RM.instance.sensorTrueColor;
                }
                else
                {
                    spriteRenderer.color = RM.instance.sensorFalseColor;
                }
            }
        }

        /// <summary>
        /// Only alpha changes and RGB is kept, so this must run after ChangeColor. For example, if
        /// the layer buttons target "Back" while this piece's group is on "Front", alpha becomes
        /// 0.5; otherwise it is 1.
        /// </summary>
        private void ChangeAlpha(SpriteRenderer spriteRenderer)
        {
            var uiLandscape = UIManager.instance.UILandscape;
            
            if (uiLandscape.gameObject.activeSelf &&
                uiLandscape.GetLayerButtons() != null &&
                uiLandscape.GetLayerButtons().targetSortingGroup != null &&
                uiLandscape.GetLayerButtons().targetSortingGroup.sortingLayerName != sortingGroup.sortingLayerName)
            {
                spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b,
                    0.5f);
            }
            else
            {
                spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b,
                    1f);
            }
        }

        /// <summary>
        /// Returns false at the first positive sensor with no detections or the first negative
        /// sensor with any detection, and true otherwise.
        /// </summary>
        private bool CheckSensors()
        {
            foreach (var sensor in positiveSensors)
            {
                if (sensor.GetDetections().Count == 0)
                {
                    return false;
                }
            }

            foreach (var sensor in negativeSensors)
            {
                if (sensor.GetDetections().Count != 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Fails if the active collider overlaps any collider on the "Landscape" physics layer
        /// whose parent SortingGroup shares this piece's sorting layer. Overlaps on other layers,
        /// or in groups on other sorting layers, are ignored.
        /// </summary>
        private bool CheckCollision()
        {
            if (activeCollider2D == null)
            {
                Debug.LogError($"[LandscapeSensors] No activeCollider2D found on {sortingGroup.name}");
                // A missing collider counts as no collision, so the check then depends on the
                // sensors alone.
                return true;
            }

            ContactFilter2D contactFilter2D = new ContactFilter2D();
            contactFilter2D.NoFilter();

            // The buffer holds only 10 hits, so overlaps beyond the first 10 returned are not
            // examined.
            Collider2D[] results = new Collider2D[10];

            var numResults = activeCollider2D.OverlapCollider(contactFilter2D, results);

            for (var i = 0; i < numResults; i++)
            {
                var other = results[i];
                if (other.gameObject.layer == LayerMask.NameToLayer("Landscape"))
                {
                    var otherSortingGroup = other.gameObject.GetComponentInParent<SortingGroup>();
                    if (otherSortingGroup != null)
                    {
                        if (otherSortingGroup.sortingLayerName == sortingGroup.sortingLayerName)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }
    }
}

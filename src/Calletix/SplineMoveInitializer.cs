/*
 * Sets up a creature that wanders along a spline path. Init runs only once the data and navigation
 * managers report ready, and until then it returns false and changes nothing. Once they are ready,
 * Init loads timing values from the data table, picks a random path, speed and starting waypoint,
 * starts the move, and then moves the object's sprites onto sorting layers that match the path's
 * sorting group. The timing fields keep their inspector values unless the table row has
 * isAnimationRelated set. The Min/Max state-time properties pick the day or night fields each time
 * they are read.
 */
using UnityEngine;
using UnityEngine.Rendering;
using Es;

namespace Calletix
{
    [RequireComponent(typeof(SWS.splineMove))]
    public class SplineMoveInitializer : MonoBehaviour
    {
        /// <summary>
        /// Awake overwrites this with the IdleObject2D on the same GameObject, so any reference set
        /// in the inspector is replaced.
        /// </summary>
        [SerializeField]
        private IdleObject2D idleObject2D;

        /// <summary>
        /// Init draws the speed from Random.Range over this pair, with both ends included, so 0.5
        /// and 1.5 give any speed from 0.5 to 1.5.
        /// </summary>
        [Header("移动速度")]
        public float minSpeed = 0.5f;

        public float maxSpeed = 1.5f;


        /// <summary>
        /// InitSheetData copies this from the table row. When it is true, every click, state-time
        /// and special-idle field below is overwritten by that row.
        /// </summary>
        [Header("表格数据")]
        public bool isAnimationRelated;

        public float minClickStopTime = 2f;

        public float maxClickStopTime = 4f;

        public float minMoveStateTime = 10f;

        public float maxMoveStateTime = 20f;

        public float minIdleStateTime = 2f;

        public float maxIdleStateTime = 4f;

        /// <summary>
        /// The night pairs are used in place of the day pairs only when LightManager reports night.
        /// </summary>
        public float minMoveStateTimeNight = 10f;

        public float maxMoveStateTimeNight = 20f;

        public float minIdleStateTimeNight = 2f;

        public float maxIdleStateTimeNight = 4f;

        public float specialIdleAnimTime = 1f;

        public float specialIdleAnimTriggerRate = 0.2f;

        /// <summary>
        /// Set to true only after both manager checks pass and the move has started. Set to false
        /// when either check fails.
        /// </summary>
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Each read asks LightManager again, so a value can switch between day and night between
        /// two reads. Without a LightManager the day values are used.
        /// </summary>
        public float MinMoveStateTime => IsNight() ? minMoveStateTimeNight : minMoveStateTime;
        public float MaxMoveStateTime => IsNight() ? maxMoveStateTimeNight : maxMoveStateTime;
        public float MinIdleStateTime => IsNight() ? minIdleStateTimeNight : minIdleStateTime;
        public float MaxIdleStateTime => IsNight() ? maxIdleStateTimeNight : maxIdleStateTime;

        /// <summary>
        /// InitSheetData checks the same reference again, so a missing component only logs errors
        /// and skips the table load.
        /// </summary>
        void Awake()
        {
            idleObject2D = GetComponent<IdleObject2D>();
            if (idleObject2D == null)
            {
                Debug.LogError("IdleObject2D component not found!", this);
                return;
            }
        }

        /// <summary>
        /// creatureType is passed to GetRandomPath to choose the path. The sprite setup must follow
        /// the path assignment, because it reads PathData and the SortingGroup from the chosen path
        /// container.
        /// </summary>
        public bool Init(CreatureType creatureType)
        {
            if (DataManager.instance == null || !DataManager.instance.IsInitialized)
            {
                IsInitialized = false;
                return false;
            }
            if (NavManager.instance == null || !NavManager.instance.isInitialized)
            {
                IsInitialized = false;
                return false;
            }

            InitSheetData();

            SWS.splineMove splineMove = GetComponent<SWS.splineMove>();
            // The path container must be set before startPoint, because the waypoint count is read
            // from it.
            splineMove.pathContainer = NavManager.instance.GetRandomPath(creatureType);
            splineMove.speed = UnityEngine.Random.Range(minSpeed, maxSpeed);
            // The integer Random.Range excludes its upper bound, so 5 waypoints give a start index
            // from 0 to 4.
            splineMove.startPoint = UnityEngine.Random.Range(0, splineMove.pathContainer.GetWaypointCount());
            splineMove.StartMove();

            InitAllSpriteRenderers(splineMove);
            InitMaskSpriteRenderers(splineMove);

            IsInitialized = true;

            return true;
        }

        private void InitSheetData()
        {
            if (idleObject2D == null)
            {
                Debug.LogError("IdleObject2D component not found!", this);
                return;
            }

            // The table row is found by the id of the IdleObject2D's idleObject.
            Idles idleSheetData = DataTables.GetIdles(idleObject2D.idleObject.id);
            if (idleSheetData == null)
            {
                Debug.LogError("IdleObject2D config not found!", this);
                return;
            }

            // The flag is always copied, but the other values are copied only when the flag is
            // true.
            isAnimationRelated = idleSheetData.isAnimationRelated;
            if (idleSheetData.isAnimationRelated)
            {
                minClickStopTime = idleSheetData.minClickTime;
                maxClickStopTime = idleSheetData.maxClickTime;
                minMoveStateTime = idleSheetData.minMoveStateTime;
                maxMoveStateTime = idleSheetData.maxMoveStateTime;
                minIdleStateTime = idleSheetData.minIdleStateTime;
                maxIdleStateTime = idleSheetData.maxIdleStateTime;
                minMoveStateTimeNight = idleSheetData.minMoveStateTimeNight;
                maxMoveStateTimeNight = idleSheetData.maxMoveStateTimeNight;
                minIdleStateTimeNight = idleSheetData.minIdleStateTimeNight;
                maxIdleStateTimeNight = idleSheetData.maxIdleStateTimeNight;
                specialIdleAnimTime = idleSheetData.specialIdleAnimTime;
                specialIdleAnimTriggerRate = idleSheetData.specialIdleAnimTriggerRate;
            }
        }

        /// <summary>
        /// Every renderer is first put on "Insect" and drawn only inside sprite masks. When the
        /// path is not a box base, the layer is replaced according to the path's sorting group: for
        /// example, a group on "Middle" moves the renderer to "Insect Middle".
        /// </summary>
        private void InitAllSpriteRenderers(SWS.splineMove splineMove)
        {
            var idleObject2D = GetComponent<IdleObject2D>();
            foreach (var spriteRenderer in idleObject2D.allSpriteRenderers)
            {
                spriteRenderer.sortingLayerName = "Insect";
                spriteRenderer.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
                if (!splineMove.pathContainer.GetComponent<PathData>().isBoxBase)
                {
                    // GetComponentInParent searches the path container itself and then its
                    // ancestors.
                    SortingGroup sortingGroup = splineMove.pathContainer.transform.GetComponentInParent<SortingGroup>();
                    if (sortingGroup == null)
                    {
                        Debug.LogError("SortingGroup is null");
                        // With no sorting group, this renderer stays on the "Insect" layer.
                        continue;
                    }
                    if (sortingGroup.sortingLayerName == "Back")
                    {
                        spriteRenderer.sortingLayerName = "Insect Back";
                    }
                    else if (sortingGroup.sortingLayerName == "Middle")
                    {
                        spriteRenderer.sortingLayerName = "Insect Middle";
                    }
                    else if (sortingGroup.sortingLayerName == "Front")
                    {
                        spriteRenderer.sortingLayerName = "Insect Front";
                    }
                    else
                    {
                        // Any other group layer name leaves the renderer on "Insect".
                        Debug.LogError("SortingLayerName is invalid");
                    }
                }
            }
        }

        /// <summary>
        /// For each mask renderer, adds a child copy of its sprite. The original is drawn only
        /// inside masks, and the copy only outside them, tinted black at 0.7 alpha, so the part
        /// outside a mask shows as a dark shape. Each call adds another child.
        /// </summary>
        private void InitMaskSpriteRenderers(SWS.splineMove splineMove)
        {
            var idleObject2D = GetComponent<IdleObject2D>();
            foreach (var spriteRenderer in idleObject2D.maskSpriteRenderers)
            {
                GameObject newSprite = new GameObject("AutoInsideMaskSprite");
                // Because worldPositionStays is false, the child sits at its parent's local origin
                // and lines up with the original sprite.
                newSprite.transform.SetParent(spriteRenderer.transform, false);

                SpriteRenderer newSpriteRenderer = newSprite.AddComponent<SpriteRenderer>();
                newSpriteRenderer.sprite = spriteRenderer.sprite;

                spriteRenderer.sortingLayerName = "Insect";
                spriteRenderer.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
                newSpriteRenderer.sortingLayerName = "Insect";
                newSpriteRenderer.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
                newSpriteRenderer.color = new Color(0f, 0f, 0f, 0.7f);

                // The same layer mapping as the other renderers is applied to both the original
                // and the copy, so they stay on one layer.
                if (!splineMove.pathContainer.GetComponent<PathData>().isBoxBase)
                {
                    SortingGroup sortingGroup = splineMove.pathContainer.transform.GetComponentInParent<SortingGroup>();
                    if (sortingGroup == null)
                    {
                        Debug.LogError("SortingGroup is null");
                        continue;
                    }
                    if (sortingGroup.sortingLayerName == "Back")
                    {
                        spriteRenderer.sortingLayerName = "Insect Back";
                        newSpriteRenderer.sortingLayerName = "Insect Back";
                    }
                    else if (sortingGroup.sortingLayerName == "Middle")
                    {
                        spriteRenderer.sortingLayerName = "Insect Middle";
                        newSpriteRenderer.sortingLayerName = "Insect Middle";
                    }
                    else if (sortingGroup.sortingLayerName == "Front")
                    {
                        spriteRenderer.sortingLayerName = "Insect Front";
                        newSpriteRenderer.sortingLayerName = "Insect Front";
                    }
                    else
                    {
                        Debug.LogError("SortingLayerName is invalid");
                    }
                }
            }
        }

        /// <summary>
        /// Reports day whenever no LightManager exists.
        /// </summary>
        private bool IsNight()
        {
            if (LightManager.instance == null)
            {
                return false;
            }
            return LightManager.instance.IsNight();
        }
    }
}

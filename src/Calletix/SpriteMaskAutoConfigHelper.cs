/*
 * Keeps a SpriteMask copy of this object's sprite on a separate object parented under
 * Holder.instance. On enable, Init waits until Holder.instance exists and then builds the mask
 * object. Update then copies the position, rotation, lossy scale and sprite to it every frame.
 * UpdateMask runs every 0.1 s after a 1 s delay and sets the mask's enabled state and sorting
 * range from the layer of the parent SortingGroup. OnDisable cancels that repeat and destroys the
 * mask object, so each enable creates a fresh one.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace Calletix
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteMaskAutoConfigHelper : MonoBehaviour
    {
        [Header("自身的引用(自动)")]
        [SerializeField] SpriteRenderer spriteRenderer;
        [SerializeField] SortingGroup sortingGroup;
        [Header("关联的遮罩(自动)")]
        [SerializeField] GameObject maskObject;
        [SerializeField] SpriteMask spriteMask;

        private void Awake()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
            if (spriteRenderer == null)
                Debug.LogError("SpriteRenderer component not found, cannot create SpriteMask.");
            // GetComponentInParent also searches this object itself, so a SortingGroup on this
            // object is found first.
            sortingGroup = GetComponentInParent<SortingGroup>();
            if (sortingGroup == null)
                Debug.LogError("未找到 SortingGroup 组件！");
        }

        private void OnEnable()
        {
            StartCoroutine(Init());

            InvokeRepeating(nameof(UpdateMask), 1f, 0.1f);
        }

        private System.Collections.IEnumerator Init()
        {
            // Polls once per frame until Holder.instance exists; the mask object is not created
            // before then.
            while (Holder.instance == null)
            {
                yield return null;
            }
            
            // 创建一个新的 GameObject 用于存放 SpriteMask 组件
            maskObject = new GameObject(gameObject.name + "_Mask");
            // 将 SpriteMask 对象设置为 Holder 的子对象，方便管理
            maskObject.transform.SetParent(Holder.instance.transform);
            // 设置 SpriteMask 对象的坐标、旋转和缩放与 SpriteRenderer 对象相同
            maskObject.transform.position = transform.position;
            maskObject.transform.rotation = transform.rotation;
            maskObject.transform.localScale = transform.localScale;

            spriteMask = maskObject.AddComponent<SpriteMask>();
            // The sprite is copied once here, and Update copies it again whenever the renderer's
            // sprite changes.
            spriteMask.sprite = spriteRenderer.sprite;
        }

        private void OnDisable()
        {
            // Invokes outlive disabling, so the repeat is cancelled here and OnEnable starts it again.
            CancelInvoke(nameof(UpdateMask));
            if (maskObject != null)
            {
                // Destroy takes effect at the end of the frame. Clearing the references
                // immediately makes Update and UpdateMask return early from now on.
                Destroy(maskObject);
                maskObject = null;
                spriteMask = null;
            }
        }

        private void Update()
        {
            // maskObject is null before Init finishes and after OnDisable.
            if (maskObject == null) return;
            maskObject.transform.position = transform.position;
            maskObject.transform.rotation = transform.rotation;
            maskObject.transform.localScale = transform.lossyScale;

            if (spriteMask.sprite != spriteRenderer.sprite)
            {
                spriteMask.sprite = spriteRenderer.sprite;
            }
        }

        private void UpdateMask()
        {
            if (spriteMask == null) return;
            // The layer comes from the ancestor SortingGroup found in Awake, not from the
            // SpriteRenderer's own layer.
            var SortingLayerName = SortingLayer.IDToName(sortingGroup.sortingLayerID);

            // 针对不同层级做区分，背面内部图层不遮挡任何

            if (SortingLayerName == "Front") // 正面层(前景)
            {
                spriteMask.enabled = true;
                spriteMask.isCustomRangeActive = true;
                spriteMask.frontSortingLayerID = SortingLayer.NameToID("Insect Middle");
                // 32767 and -32768 are the highest and lowest sorting orders. So in the Front case
                // the mask covers everything from the bottom of Insect Back up to the top of
                // Insect Middle.
                spriteMask.frontSortingOrder = 32767; // 图层最前方
                spriteMask.backSortingLayerID = SortingLayer.NameToID("Insect Back");
                spriteMask.backSortingOrder = -32768; // 图层最后方
            }
            else if (SortingLayerName == "Middle") // 中间层(中景)
            {
                spriteMask.enabled = true;
                spriteMask.isCustomRangeActive = true;
                // Here both range ends are on Insect Back, so only that layer is masked.
                spriteMask.frontSortingLayerID = SortingLayer.NameToID("Insect Back");
                spriteMask.frontSortingOrder = 32767; // 图层最前方
                spriteMask.backSortingLayerID = SortingLayer.NameToID("Insect Back");
                spriteMask.backSortingOrder = -32768; // 图层最后方
            }
            else if (SortingLayerName == "Back") // 背面层(远景)
            {
                spriteMask.enabled = false;
                spriteMask.isCustomRangeActive = false;
            }
            else
            {
                spriteMask.enabled = false;
                spriteMask.isCustomRangeActive = false;
                Debug.LogError("SortingLayerName is invalid");
            }
        }
    }
}

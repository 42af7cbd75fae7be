using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Calletix
{
    /// <summary>
    /// 摆放在生态箱里的造景物（预制体根节点）。Each skin is one child object carrying exactly one
    /// Collider2D (LandscapeSensors relies on that); only the current skin's object is active. The
    /// sensor sprites are the pieces' visible sprites, tinted by LandscapeSensors.
    /// </summary>
    public class Landscape : MonoBehaviour, IPointerDownHandler
    {
        public int id;
        public int currentSkinIndex;
        public List<GameObject> skinObjects = new List<GameObject>();
        public List<SpriteRenderer> sensorSpriteRenderers = new List<SpriteRenderer>();

        private void Awake()
        {
            // Without sensor sprites set in the prefab, the skins' own sprites are used.
            if (sensorSpriteRenderers.Count == 0)
            {
                foreach (var skinObject in skinObjects)
                {
                    var spriteRenderer = skinObject.GetComponent<SpriteRenderer>();
                    if (spriteRenderer != null)
                    {
                        sensorSpriteRenderers.Add(spriteRenderer);
                    }
                }
            }

            if (skinObjects.Count > 0)
            {
                ChangeSkin(currentSkinIndex);
            }
        }

        /// <summary>
        /// An index outside the skin list is only logged and the current skin stays.
        /// </summary>
        public void ChangeSkin(int index)
        {
            if (index < 0 || index >= skinObjects.Count)
            {
                Debug.LogError($"[Landscape] Skin index {index} out of range on {name}");
                return;
            }

            currentSkinIndex = index;
            for (var i = 0; i < skinObjects.Count; i++)
            {
                skinObjects[i].SetActive(i == index);
            }
        }

        /// <summary>
        /// In the editor a press selects the piece (fixed pieces excepted); in skin mode it switches
        /// to the next unlocked skin instead.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;

            var uiLandscape = UIManager.instance.UILandscape;
            if (!uiLandscape.gameObject.activeSelf) return;

            if (CursorManager.instance.isSkinMode)
            {
                ChangeToNextSkin();
                return;
            }

            var sensors = GetComponent<LandscapeSensors>();
            if (sensors != null && sensors.IsFixed) return;

            uiLandscape.OpenPositionTools(this);
        }

        private void ChangeToNextSkin()
        {
            var unlockedCount = Mathf.Min(LandscapesDataController.instance.GetLandscapeStoreData(id).GetUnlockedCount(),
                skinObjects.Count);
            if (unlockedCount <= 1) return;

            ChangeSkin((currentSkinIndex + 1) % unlockedCount);
            DataManager.instance.isLandscapeSkinChanged = true;
        }
    }
}

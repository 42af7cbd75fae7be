/*
 * Gives a food sprite a random look each time it is enabled. The list is chosen by DataManager's
 * current foodLevel. If DataManager is missing or not initialized, the prefab's sprite is kept,
 * and the choice is made again only on the next enable.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Calletix
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class FoodRandomSpriteHelper : MonoBehaviour
    {
        [SerializeField]
        private List<Sprite> spritesLevel1;

        [SerializeField]
        private List<Sprite> spritesLevel2;

        [SerializeField]
        private List<Sprite> spritesLevel3;

        [SerializeField]
        private List<Sprite> spritesLevel4;

        [SerializeField]
        private List<Sprite> spritesLevel5;

        [SerializeField]
        private List<Sprite> spritesLevel6;

        [SerializeField]
        private List<Sprite> spritesLevel7;

        [SerializeField]
        private List<Sprite> spritesLevel8;

        private SpriteRenderer sr;

        private void Awake()
        {
            sr = GetComponent<SpriteRenderer>();
            if (sr == null)
            {
                Debug.LogError("SpriteRenderer is missing");
            }
        }

        private void OnEnable()
        {
            // 数据未初始化，则返回
            if (DataManager.instance == null || !DataManager.instance.IsInitialized)
                return;

            // Levels 1 to 8 map to their own lists. Zero, negative values or anything above 8 fall
            // back to the level 1 list.
            List<Sprite> sprites = DataManager.instance.foodLevel switch
            {
                1 => spritesLevel1,
                2 => spritesLevel2,
                3 => spritesLevel3,
                4 => spritesLevel4,
                5 => spritesLevel5,
                6 => spritesLevel6,
                7 => spritesLevel7,
                8 => spritesLevel8,
                _ => spritesLevel1,
            };

            if (sr == null)
            {
                Debug.LogError("SpriteRenderer is missing");
                return;
            }

            // An empty list leaves the current sprite unchanged instead of indexing past the end
            // below.
            if (sprites.Count == 0)
            {
                Debug.LogError($"Sprites list is empty");
                return;
            }

            // The integer Random.Range excludes its upper bound, so with 3 sprites the index is 0,
            // 1 or 2.
            sr.sprite = sprites[Random.Range(0, sprites.Count)];
        }
    }
}

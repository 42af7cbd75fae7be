/*
 * Assigns a sprite drawn at random from the list each time the object is enabled, so a re-shown
 * object can change its look.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Calletix
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class RandomSpriteHelper : MonoBehaviour
    {
        [SerializeField] private List<Sprite> sprites;
        
        private SpriteRenderer sr;
        
        private void Awake()
        {
            sr = GetComponent<SpriteRenderer>();
            
            if (sr == null)
            {
                Debug.LogError("SpriteRenderer is missing");
                return;
            }
        }
        
        private void OnEnable()
        {
            if (sprites != null && sprites.Count > 0)
            {
                // The int overload excludes the upper bound, so every index from 0 to Count-1 can
                // come up.
                sr.sprite = sprites[Random.Range(0, sprites.Count)];
            }
            else
            {
                Debug.LogError("Sprites list is empty");
            }
        }
    }
}

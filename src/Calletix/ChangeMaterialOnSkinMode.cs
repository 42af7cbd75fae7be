/*
 * Gets the SpriteRenderer on this object and the Landscape on this object or a parent when it
 * wakes. It logs an error for each one that is missing. The two materials are assigned in the
 * Inspector.
 */
using UnityEngine;

namespace Calletix
{
    public class ChangeMaterialOnSkinMode : MonoBehaviour
    {
        private Landscape _landscape;

        private SpriteRenderer _spriteRenderer;

        [SerializeField]
        private Material normalMaterial;

        [SerializeField]
        private Material skinModeMaterial;

        private void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
            if (_spriteRenderer == null)
            {
                Debug.LogError("SpriteRenderer not found");
            }

            _landscape = GetComponentInParent<Landscape>();
            if (_landscape == null)
            {
                Debug.LogError("Landscape not found in parent objects");
            }
        }

        private void Update()
        {
        }
    }
}

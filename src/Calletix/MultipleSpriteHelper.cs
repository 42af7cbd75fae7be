/*
 * Holds an inspector-assigned list of sprite renderers so that other code can reach them through
 * one component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

namespace Calletix
{
    public class MultipleSpriteHelper : MonoBehaviour
    {
        [SerializeField] private List<SpriteRenderer> spriteRenderers;

        /// <summary>
        /// Returns the serialized list itself, not a copy, so a caller's changes to it show up here
        /// too.
        /// </summary>
        public List<SpriteRenderer> GetSpriteRenderers()
        {
            return spriteRenderers;
        }
    }
}

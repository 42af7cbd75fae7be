/*
 * Puts an outline or state material on a creature slot's Image, picking it by whether the slot's
 * creature is mutated, whether it is in fear, and whether the slot is selected. A click only
 * broadcasts an "OnMateBoxIdleSelected" message carrying this component. SetSelected stores the
 * flag and restyles the Image. Refresh runs it again with the stored flag so the look can follow a
 * change in the creature.
 */
using com.ootii.Messages;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    [RequireComponent(typeof(Image))]
    public class UIOutlineOnClick : MonoBehaviour
    {
        [SerializeField]
        private Image image;

        [SerializeField]
        private UIMateBoxUnit mateBoxUnit;

        /// <summary>
        /// Picks which creature of mateBoxUnit this slot shows: 0 first, 1 second, 2 egg. Any other
        /// value is logged in Awake and makes SetSelected return without touching the material.
        /// </summary>
        [SerializeField]
        private int idleType;

        [SerializeField]
        private bool selected;

        /// <summary>
        /// Only checks and logs; the component stays enabled, so a missing reference is reported
        /// again when SetSelected runs.
        /// </summary>
        private void Awake()
        {
            if (image == null)
            {
                image = GetComponent<Image>();
            }

            if (image == null)
            {
                Debug.LogError("UIOutlineOnClick requires an Image component.");
            }

            if (mateBoxUnit == null)
            {
                Debug.LogError("UIOutlineGroup requires a UIMateBoxUnit reference.");
            }

            if (idleType < 0 || idleType > 2)
            {
                Debug.LogError("UIOutlineGroup requires a valid idleType (0, 1, or 2).");
            }
        }

        public void OnPointerClick()
        {
            // Sends with zero delay and this component as the data, so a listener can tell which
            // slot was clicked.
            MessageDispatcher.SendMessageData("OnMateBoxIdleSelected", this, 0f);
        }

        public void SetSelected(bool isSelected)
        {
            // Stored before any early return, so Refresh reuses this value even when styling
            // stopped below.
            selected = isSelected;

            if (mateBoxUnit == null)
            {
                Debug.LogError("UIOutlineOnClick is not properly initialized with a UIMateBoxUnit.");
                return;
            }

            if (image == null)
            {
                image = GetComponent<Image>();
            }

            if (image == null)
            {
                Debug.LogError("UIOutlineOnClick requires an Image component.");
                return;
            }

            IdleObject idle;

            if (idleType == 0)
            {
                idle = mateBoxUnit.GetFirstIdle();
            }
            else if (idleType == 1)
            {
                idle = mateBoxUnit.GetSecondIdle();
            }
            else if (idleType == 2)
            {
                idle = mateBoxUnit.GetEggIdle();
            }
            else
            {
                Debug.LogError("Invalid idleType in UIOutlineOnClick.");
                return;
            }

            if (idle == null)
            {
                // An empty slot gets no custom material, which leaves the Image on its default UI
                // material.
                image.material = null;
                return;
            }

            var isFear = idle.IsFear();

            // The four checks cover each mutated/fear combination once, so exactly one assigns the
            // material. For example, a mutated creature that is not in fear and is selected gets
            // mutationOutlineMaterial.
            if (idle.isMutated && isFear)
            {
                image.material = isSelected
                    ? RM.instance.fearMutationOutlineMaterialUI
                    : RM.instance.fearMutationDefaultMaterialUI;
            }

            if (!idle.isMutated && isFear)
            {
                image.material = isSelected ? RM.instance.fearOutlineMaterialUI : RM.instance.fearDefaultMaterialUI;
            }

            if (idle.isMutated && !isFear)
            {
                image.material = isSelected ? RM.instance.mutationOutlineMaterial : RM.instance.mutationDefaultMaterial;
            }

            if (!idle.isMutated && !isFear)
            {
                // A plain creature has no default material of its own, so deselecting it clears
                // the material.
                image.material = isSelected ? RM.instance.outlineMaterial : null;
            }
        }

        public void Refresh()
        {
            SetSelected(selected);
        }
    }
}

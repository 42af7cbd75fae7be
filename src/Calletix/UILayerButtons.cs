/*
 * Lets the player move the assigned SortingGroup onto the "Front", "Middle" or "Back" sorting
 * layer and highlights the button for its current layer. Each press also advances the shared
 * DataManager.instance.sortingOrderIndex and uses the new value as the group's sortingOrder, so
 * the group moved most recently draws above earlier ones on the same layer. Update repaints the
 * highlights every frame, so they also follow layer changes made elsewhere. Listeners are attached
 * in OnEnable and detached in OnDisable.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace Calletix
{
    public class UILayerButtons:MonoBehaviour
    {
        [SerializeField] 
        private Color normalColor;

        [SerializeField] 
        private Color selectedColor;
        
        [SerializeField]
        private Button frontLayerButton;
        
        [SerializeField]
        private Button middleLayerButton;
        
        [SerializeField]
        private Button backLayerButton;

        /// <summary>
        /// Assigned from outside. Update and the buttons do nothing while it is null.
        /// </summary>
        public SortingGroup targetSortingGroup = null;

        private void OnEnable()
        {
            frontLayerButton.onClick.AddListener(OnFrontLayerButton);
            middleLayerButton.onClick.AddListener(OnMiddleLayerButton);
            backLayerButton.onClick.AddListener(OnBackLayerButton);
        }
        
        private void OnDisable()
        {
            frontLayerButton.onClick.RemoveListener(OnFrontLayerButton);
            middleLayerButton.onClick.RemoveListener(OnMiddleLayerButton);
            backLayerButton.onClick.RemoveListener(OnBackLayerButton);
        }

        private void OnFrontLayerButton()
        {
            if (targetSortingGroup == null)
            {
                return;
            }
            targetSortingGroup.sortingLayerName = "Front";
            // The counter is shared by every press on every layer. For example, an index of 5
            // becomes 6 and the group gets order 6, and the next press anywhere gives 7.
            DataManager.instance.sortingOrderIndex += 1;
            targetSortingGroup.sortingOrder = DataManager.instance.sortingOrderIndex;
        }
        
        private void OnMiddleLayerButton()
        {
            if (targetSortingGroup == null)
            {
                return;
            }
            targetSortingGroup.sortingLayerName = "Middle";
            // Same counter step as the Front button, so changing layers also puts the group on top
            // within its new layer.
            DataManager.instance.sortingOrderIndex += 1;
            targetSortingGroup.sortingOrder = DataManager.instance.sortingOrderIndex;
        }
        
        private void OnBackLayerButton()
        {
            if (targetSortingGroup == null)
            {
                return;
            }
            targetSortingGroup.sortingLayerName = "Back";
            // The Back layer gets a fresh, higher order too, so the group still draws above others
            // already on Back.
            DataManager.instance.sortingOrderIndex += 1;
            targetSortingGroup.sortingOrder = DataManager.instance.sortingOrderIndex;
        }

        private void Update()
        {
            if (targetSortingGroup == null)
            {
                return;
            }
            // Matches by layer name string. A group on any layer other than these three leaves all
            // buttons in normalColor.
            frontLayerButton.image.color = targetSortingGroup.sortingLayerName == "Front" ? selectedColor : normalColor;
            middleLayerButton.image.color = targetSortingGroup.sortingLayerName == "Middle" ? selectedColor : normalColor;
            backLayerButton.image.color = targetSortingGroup.sortingLayerName == "Back" ? selectedColor : normalColor;
        }
    }
}

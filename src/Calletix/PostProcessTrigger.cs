/*
 * Ties chromatic aberration to this object's active state: the PostProcessingHelper found during
 * Awake is started on enable and closed on disable.
 */
using UnityEngine;

namespace Calletix
{
    public class PostProcessTrigger : MonoBehaviour
    {
        private PostProcessingHelper _postProcessingHelper;
    
        private void Awake()
        {
            // Found once by scene search, so the helper must exist before this object awakes.
            _postProcessingHelper = FindObjectOfType<PostProcessingHelper>();
            if (_postProcessingHelper == null)
            {
                Debug.LogError("PostProcessingHelper not found!");
            }
        }
    
        private void OnEnable()
        {
            _postProcessingHelper.StartChromaticAberration();
        }
    
        private void OnDisable()
        {
            _postProcessingHelper.CloseChromaticAberration();
        }
    }
}

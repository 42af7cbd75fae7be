// Stand-in for Abu tutorial highlight (Abu.TutorialHighlight): while enabled, its object is cut out of the linked fade so it stands out.
using UnityEngine;

namespace Abu
{
    public class TutorialHighlight : MonoBehaviour
    {
        [SerializeField] private TutorialFadeImage tutorialFade;

        public void SetTutorialFade(TutorialFadeImage fade)
        {
            if (tutorialFade != null) tutorialFade.Remove(this);
            tutorialFade = fade;
            if (fade != null && isActiveAndEnabled) fade.Add(this);
        }

        private void OnEnable()
        {
            if (tutorialFade != null) tutorialFade.Add(this);
        }

        private void OnDisable()
        {
            if (tutorialFade != null) tutorialFade.Remove(this);
        }
    }
}

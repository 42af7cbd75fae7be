// Stand-in for Abu tutorial highlight (Abu.TutorialHighlight): its object is cut out of the linked fade so it stands out; keeps the link, draws nothing.
using UnityEngine;

namespace Abu
{
    public class TutorialHighlight : MonoBehaviour
    {
        [SerializeField] private TutorialFadeImage tutorialFade;

        public void SetTutorialFade(TutorialFadeImage fade)
        {
            tutorialFade = fade;
        }
    }
}

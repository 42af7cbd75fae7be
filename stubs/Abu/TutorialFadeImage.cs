// Stand-in for Abu tutorial highlight (Abu.TutorialFadeImage): the full-screen fade with holes cut around the highlights; Smoothness is the holes' edge softness. Draws nothing.
using UnityEngine;

namespace Abu
{
    public class TutorialFadeImage : MonoBehaviour
    {
        [SerializeField] private float smoothness = 1f;

        public float Smoothness
        {
            get => smoothness;
            set => smoothness = Mathf.Clamp01(value);
        }
    }
}

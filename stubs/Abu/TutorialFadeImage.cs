// Stand-in for Abu tutorial highlight (Abu.TutorialFadeImage): the full-screen fade with holes cut around the enabled highlights; Smoothness is the holes' edge softness.
using System.Collections.Generic;
using UnityEngine;

namespace Abu
{
    public class TutorialFadeImage : MonoBehaviour
    {
        [SerializeField] private float smoothness = 1f;
        private readonly List<TutorialHighlight> highlights = new List<TutorialHighlight>();

        public float Smoothness
        {
            get => smoothness;
            set => smoothness = Mathf.Clamp01(value);
        }

        internal void Add(TutorialHighlight h) { if (!highlights.Contains(h)) highlights.Add(h); }
        internal void Remove(TutorialHighlight h) => highlights.Remove(h);
    }
}

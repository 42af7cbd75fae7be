// Stand-in for Sonity (SoundEvent, SoundManager): no sound device, so playing records what was played.
using System.Collections.Generic;
using UnityEngine;

namespace Sonity
{
    /// <summary>A sound asset. Play(owner) hands it to the SoundManager.</summary>
    public class SoundEvent : ScriptableObject
    {
    }

    /// <summary>One recorded play.</summary>
    public struct PlayedSoundEvent
    {
        public SoundEvent SoundEvent;
    }

    /// <summary>The scene's sound manager (one is made on first use if the scene has none). Records every play in History.</summary>
    public class SoundManager : MonoBehaviour
    {
        private static SoundManager instance;
        public static readonly List<PlayedSoundEvent> History = new List<PlayedSoundEvent>();

        static SoundManager()
        {
            EngineLoop.OnReset += () => { History.Clear(); instance = null; };
        }

        public static SoundManager Instance
        {
            get
            {
                if (instance == null) instance = new GameObject("Sonity SoundManager").AddComponent<SoundManager>();
                return instance;
            }
        }

        private void Awake()
        {
            if (instance == null) instance = this;
        }

        /// <summary>Plays soundEvent at owner's position (records it); a null event plays nothing.</summary>
        public void Play(SoundEvent soundEvent, Transform owner)
        {
            if (soundEvent == null) return;
            History.Add(new PlayedSoundEvent { SoundEvent = soundEvent });
        }
    }
}

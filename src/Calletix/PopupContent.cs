/*
 * Stores one popup's message, sprite, sound effect, duration and Tutorial or Pomodoro kind as an
 * editor-created ScriptableObject asset.
 */
using UnityEngine;

namespace Calletix
{
    [CreateAssetMenu(fileName = "PopupContent", menuName = "ScriptableObjects/PopupContent")]
    public class PopupContent : ScriptableObject
    {
        public enum PopupType { Tutorial, Pomodoro }
        public string message;
        public Sprite sprite;
        public SFXObject sfx;
        public float duration;
        public PopupType type;
    }
}

/*
 * Keeps five slider values in 0..1 and turns each into decibels on its exposed AudioMixer
 * parameter; Apply is the one place that writes to the mixer. Start loads the saved values first,
 * then applies all five. Each setter clamps, applies and returns the value for its field in one
 * step. Focus muting silences only the master parameter and leaves the stored master slider as it
 * was, so the level comes back when focus returns. Values are saved when the options-close message
 * arrives and on disable.
 */
using com.ootii.Messages;
using UnityEngine;
using UnityEngine.Audio;

namespace Calletix
{
    /// <summary>
    /// 音量: the five mixer groups (master, music, UI, insects, environment) set from the options
    /// sliders (0..1, turned into decibels on the mixer's exposed parameters), and muting while
    /// the window has lost focus. Kept in the settings file with the other options: loaded in
    /// Start, saved when the options close and on disable.
    /// </summary>
    public class AudioMixerController : MonoBehaviour
    {
        public static AudioMixerController Instance;

        private const string SettingsFile = "SettingsFile.es3";
        /// <summary>
        /// Serves both as the floor for slider 0 and as the master level while focus-muted.
        /// </summary>
        private const float MinDecibel = -80f;

        [SerializeField] private AudioMixer audioMixer;

        [Header("混音器参数")]
        [SerializeField] private string masterParameter = "MasterVolume";
        [SerializeField] private string musicParameter = "MusicVolume";
        [SerializeField] private string uiParameter = "UIVolume";
        [SerializeField] private string insectParameter = "InsectVolume";
        [SerializeField] private string envParameter = "EnvVolume";

        [Header("音量(滑条值0-1)")]
        [SerializeField] private float masterVolume = 1f;
        [SerializeField] private float musicVolume = 0.8f;
        [SerializeField] private float uiVolume = 0.8f;
        [SerializeField] private float insectVolume = 0.8f;
        [SerializeField] private float envVolume = 0.8f;
        [Tooltip("失去焦点时静音")] [SerializeField] private bool isMuteOnFocusLost;

        private bool _isFocusMuted;
        private bool _isLoaded;

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else if (Instance != this)
            {
                Destroy(gameObject);
            }
        }

        private void Start()
        {
            Load();
            ApplyAll();
        }

        private void OnEnable()
        {
            MessageDispatcher.AddListener(MessageDefine.OnUIOptionClose, Save);
        }

        private void OnDisable()
        {
            MessageDispatcher.RemoveListener(MessageDefine.OnUIOptionClose, Save);
            // Nothing to keep before the saved values were read.
            if (Instance == this && _isLoaded) Save();
        }

        /// <summary>
        /// Sent by the engine when the window gains or loses focus.
        /// </summary>
        private void OnApplicationFocus(bool hasFocus)
        {
            // Muting needs both lost focus and the option on. Only master is reapplied because
            // Apply mutes only that parameter. Example: option on, focus lost, master goes to -80
            // dB; focus back, master returns to SliderToDecibel(masterVolume).
            _isFocusMuted = !hasFocus && isMuteOnFocusLost;
            Apply(masterParameter, masterVolume);
        }

        #region 音量

        public float GetMasterVolumeSlider()
        {
            return masterVolume;
        }

        public float GetMusicVolumeSlider()
        {
            return musicVolume;
        }

        public float GetUIVolumeSlider()
        {
            return uiVolume;
        }

        public float GetInsectVolumeSlider()
        {
            return insectVolume;
        }

        public float GetEnvVolumeSlider()
        {
            return envVolume;
        }

        public void SetMasterVolumeBySlider(float value)
        {
            masterVolume = ApplySlider(masterParameter, value);
        }

        public void SetMusicVolumeBySlider(float value)
        {
            musicVolume = ApplySlider(musicParameter, value);
        }

        public void SetUIVolumeBySlider(float value)
        {
            uiVolume = ApplySlider(uiParameter, value);
        }

        public void SetInsectVolumeBySlider(float value)
        {
            insectVolume = ApplySlider(insectParameter, value);
        }

        public void SetEnvVolumeBySlider(float value)
        {
            envVolume = ApplySlider(envParameter, value);
        }

        public bool GetIsMuteOnFocusLost()
        {
            return isMuteOnFocusLost;
        }

        public void SetIsMuteOnFocusLost(bool value)
        {
            isMuteOnFocusLost = value;
            // Turning the option off while muted restores master at once rather than at the next
            // focus change. Turning it on while the window is already unfocused mutes nothing
            // until focus changes again.
            if (!value && _isFocusMuted)
            {
                _isFocusMuted = false;
                Apply(masterParameter, masterVolume);
            }
        }

        #endregion

        /// <summary>
        /// Slider 1 is 0 dB, 0.5 about -6 dB, 0 silence (-80 dB).
        /// </summary>
        private static float SliderToDecibel(float value)
        {
            // Values at or below 0.0001 skip Log10, which would give negative infinity at 0. Above
            // that, 20·log10 is floored at -80, e.g. 0.1 gives -20 dB and 0.01 gives -40 dB.
            return value <= 0.0001f ? MinDecibel : Mathf.Max(MinDecibel, Mathf.Log10(value) * 20f);
        }

        private void Apply(string parameter, float value)
        {
            // The mute is checked here rather than in the setters. Moving the master slider while
            // muted still stores the new value, but the mixer stays at -80 dB.
            bool muted = parameter == masterParameter && _isFocusMuted;
            audioMixer.SetFloat(parameter, muted ? MinDecibel : SliderToDecibel(value));
        }

        /// <summary>
        /// The slider value clamped to 0..1 and applied; the caller keeps it.
        /// </summary>
        private float ApplySlider(string parameter, float value)
        {
            // Clamping happens before the caller stores the value, so slider-set volumes stay in
            // 0..1 both on the mixer and in the saved file.
            value = Mathf.Clamp01(value);
            Apply(parameter, value);
            return value;
        }

        private void ApplyAll()
        {
            Apply(masterParameter, masterVolume);
            Apply(musicParameter, musicVolume);
            Apply(uiParameter, uiVolume);
            Apply(insectParameter, insectVolume);
            Apply(envParameter, envVolume);
        }

        #region 存档

        private void Save(IMessage message)
        {
            Save();
        }

        private void Save()
        {
            SaveManager.SaveData(masterParameter, masterVolume, SettingsFile);
            SaveManager.SaveData(musicParameter, musicVolume, SettingsFile);
            SaveManager.SaveData(uiParameter, uiVolume, SettingsFile);
            SaveManager.SaveData(insectParameter, insectVolume, SettingsFile);
            SaveManager.SaveData(envParameter, envVolume, SettingsFile);
            // This option has no mixer parameter, so it uses a fixed key.
            SaveManager.SaveData("MuteOnFocusLost", isMuteOnFocusLost, SettingsFile);
        }

        private void Load()
        {
            // Keys never saved keep the inspector defaults.
            masterVolume = SaveManager.LoadData<float>(masterParameter, SettingsFile, masterVolume);
            musicVolume = SaveManager.LoadData<float>(musicParameter, SettingsFile, musicVolume);
            uiVolume = SaveManager.LoadData<float>(uiParameter, SettingsFile, uiVolume);
            insectVolume = SaveManager.LoadData<float>(insectParameter, SettingsFile, insectVolume);
            envVolume = SaveManager.LoadData<float>(envParameter, SettingsFile, envVolume);
            isMuteOnFocusLost = SaveManager.LoadData<bool>("MuteOnFocusLost", SettingsFile, isMuteOnFocusLost);
            // Set last, so OnDisable saves only after every value has been read; a disable before
            // Start leaves the file untouched.
            _isLoaded = true;
        }

        #endregion
    }
}

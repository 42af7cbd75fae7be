// Stand-in for the SFXManager / PlaylistManager audio package (SFXObject, Playlist, SFXManager, PlaylistManager): no sound device, plays are recorded.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A sound effect asset.</summary>
public class SFXObject : ScriptableObject
{
    [SerializeField] private float volume = 1f;
    public float Volume { get => volume; set => volume = value; }
}

/// <summary>A music playlist asset: its tracks in order.</summary>
public class Playlist : ScriptableObject
{
    public List<AudioClip> tracks = new List<AudioClip>();
}

/// <summary>One recorded play (an effect, or a playlist start or stop).</summary>
public struct SFXPlayRecord
{
    public string Name;
    public float Time;
    public float Volume;
}

/// <summary>The effects player (one is made on first use if the scene has none). Records every play in History.</summary>
public class SFXManager : MonoBehaviour
{
    private static SFXManager main;
    public static readonly List<SFXPlayRecord> History = new List<SFXPlayRecord>();

    [SerializeField] private float volume = 1f;

    static SFXManager()
    {
        EngineLoop.OnReset += () => { History.Clear(); main = null; };
    }

    public static SFXManager Main
    {
        get
        {
            if (main == null) main = new GameObject("SFXManager").AddComponent<SFXManager>();
            return main;
        }
    }

    private void Awake()
    {
        if (main == null) main = this;
    }

    /// <summary>Plays the effect once; a null effect plays nothing.</summary>
    public void Play(SFXObject sfx)
    {
        if (sfx == null) return;
        History.Add(new SFXPlayRecord { Name = sfx.name, Time = UnityEngine.Time.time, Volume = sfx.Volume * volume });
    }
}

/// <summary>The music player: which playlist runs, since when, at what volume. Records starts and stops in History.</summary>
public class PlaylistManager : MonoBehaviour
{
    private static PlaylistManager main;
    public static readonly List<SFXPlayRecord> History = new List<SFXPlayRecord>();

    [SerializeField] private float volume = 1f;

    static PlaylistManager()
    {
        EngineLoop.OnReset += () => { History.Clear(); main = null; };
    }

    public static PlaylistManager Main
    {
        get
        {
            if (main == null) main = new GameObject("PlaylistManager").AddComponent<PlaylistManager>();
            return main;
        }
    }

    public Playlist CurrentPlaylist { get; private set; }
    public bool IsPlaying { get; private set; }
    public float StartTime { get; private set; }
    public float FadeTime { get; private set; }

    private void Awake()
    {
        if (main == null) main = this;
    }

    /// <summary>Starts playlist from its first track, fading in over fadeTime seconds; replaces any playlist running.</summary>
    public void Play(Playlist playlist, float fadeTime)
    {
        if (playlist == null)
        {
            Debug.LogWarning("PlaylistManager: no playlist to play.");
            return;
        }
        CurrentPlaylist = playlist;
        IsPlaying = true;
        StartTime = UnityEngine.Time.time;
        FadeTime = fadeTime;
        History.Add(new SFXPlayRecord { Name = playlist.name, Time = StartTime, Volume = volume });
    }

    public void Stop()
    {
        if (!IsPlaying) return;
        IsPlaying = false;
        History.Add(new SFXPlayRecord { Name = "Stop", Time = UnityEngine.Time.time, Volume = 0f });
    }
}

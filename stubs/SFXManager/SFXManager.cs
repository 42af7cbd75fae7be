// Stand-in for the SFXManager / PlaylistManager audio package (SFXObject, Playlist, SFXManager, PlaylistManager): no sound device, so nothing plays.
using UnityEngine;

/// <summary>A sound effect asset.</summary>
public class SFXObject : ScriptableObject
{
}

/// <summary>A music playlist asset.</summary>
public class Playlist : ScriptableObject
{
}

/// <summary>The effects player (one is made on first use if the scene has none).</summary>
public class SFXManager : MonoBehaviour
{
    private static SFXManager main;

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

    public void Play(SFXObject sfx)
    {
    }
}

/// <summary>The music player (one is made on first use if the scene has none).</summary>
public class PlaylistManager : MonoBehaviour
{
    private static PlaylistManager main;

    public static PlaylistManager Main
    {
        get
        {
            if (main == null) main = new GameObject("PlaylistManager").AddComponent<PlaylistManager>();
            return main;
        }
    }

    private void Awake()
    {
        if (main == null) main = this;
    }

    public void Play(Playlist playlist, float fadeTime)
    {
    }

    public void Stop()
    {
    }
}

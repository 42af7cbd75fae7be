// Stand-in for Steamworks.NET's SteamManager script: the scene's object that starts the Steam client; the game asks only whether it is up.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    private static SteamManager instance;

    /// <summary>True while the scene holds a SteamManager (the stand-in client always starts).</summary>
    public static bool Initialized => instance != null;

    private void Awake()
    {
        instance = this;
    }
}

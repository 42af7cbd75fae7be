using Steamworks;
using UnityEngine;

/// <summary>
/// Steamworks.NET's SteamManager script, kept in the project: starts the Steam API once, runs its
/// callbacks every frame and shuts it down with the object. Initialized tells whether Steam is up.
/// </summary>
public class SteamManager : MonoBehaviour
{
    protected static SteamManager s_instance;

    protected bool m_bInitialized;

    /// <summary>
    /// False while the scene has no SteamManager or SteamAPI.Init failed.
    /// </summary>
    public static bool Initialized => s_instance != null && s_instance.m_bInitialized;

    protected virtual void Awake()
    {
        // Only one instance may exist at a time.
        if (s_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        s_instance = this;

        DontDestroyOnLoad(gameObject);

        m_bInitialized = SteamAPI.Init();
        if (!m_bInitialized)
        {
            Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed.");
        }
    }

    protected virtual void OnDestroy()
    {
        if (s_instance != this) return;
        s_instance = null;

        if (!m_bInitialized) return;
        SteamAPI.Shutdown();
    }

    protected virtual void Update()
    {
        if (!m_bInitialized) return;

        // Run Steam client callbacks
        SteamAPI.RunCallbacks();
    }
}

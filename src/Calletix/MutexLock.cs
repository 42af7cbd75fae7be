/*
 * Lets only one game process run at a time. On Awake, which the execution order places very early,
 * it creates or opens a named system mutex and quits when another process already created it. On
 * application quit it releases the mutex if it owns it and then disposes it.
 */
using System.Threading;
using UnityEngine;

/// <summary>
/// 互斥锁
/// </summary>
namespace Calletix
{
    /// <summary>
    /// 互斥锁
    /// </summary>
    [DefaultExecutionOrder(-1000)]
    public class MutexLock : MonoBehaviour
    {
        private static Mutex mutex;
        private static bool ownsMutex;
        private const string MutexName = "Bugtopia_Mutex";

        private void Awake()
        {
            // Asking for initial ownership means createdNew is true only for the process that made
            // the mutex, and only that process holds it.
            mutex = new Mutex(true, MutexName, out bool createdNew);
            ownsMutex = createdNew;

            if (!createdNew)
            {
                // 如果互斥体已存在，说明已有另一个实例在运行
                Debug.Log("Another instance of the game is already running. Quitting this instance.");
                // Application.Quit does not end this method, so DontDestroyOnLoad below still runs
                // for the quitting instance.
                Application.Quit();
            }

            DontDestroyOnLoad(gameObject);
        }

        private void OnApplicationQuit()
        {
            // 释放互斥体
            if (ownsMutex)
            {
                mutex.ReleaseMutex();
                ownsMutex = false;
            }
            // Dispose runs even when the mutex is not owned, so the handle is closed in either
            // case.
            mutex.Dispose();
        }
    }
}

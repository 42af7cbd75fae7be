/*
 * Singleton that restarts the game. It launches a hidden PowerShell process that sleeps one second
 * and then starts the game executable, and then quits the running instance. In debug mode, holding
 * Left Ctrl and pressing R triggers it.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Calletix
{
    public class RestartManager : MonoBehaviour
    {
        public static RestartManager Instance;
        
        [SerializeField]
        private bool isDebug;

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

        private void Update()
        {
            // Debug模式下，按下 L-Ctrl + R 重启游戏
            if (!isDebug)
            {
                return;
            }
            
            // Ctrl must be held while R goes down in that frame. Holding R and then pressing Ctrl
            // does nothing.
            if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.R))
            {
                RestartGame();
            }
        }
        
        public void RestartGame()
        {
            // The parent folder of Application.dataPath plus productName.exe, so the executable
            // must be named after the product.
            string exePath = Path.Combine(
                Path.GetDirectoryName(Application.dataPath), 
                Application.productName + ".exe"
            );
            // A single quote in the path is doubled so it stays literal inside the PowerShell
            // single-quoted string.
            string ps = $"Start-Sleep -Seconds 1; Start-Process -FilePath '{exePath.Replace("'", "''")}'";
            Process.Start(new ProcessStartInfo
            {
                FileName = "powershell",
                Arguments = $"-NoProfile -WindowStyle Hidden -Command \"{ps}\"",
                CreateNoWindow = true,
                UseShellExecute = false
            });
            // The one-second sleep gives this instance time to exit before the new one starts.
            Application.Quit();
        }
    }
}

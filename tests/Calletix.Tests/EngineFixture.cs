using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Calletix.Tests
{
    /// <summary>Each test starts from an empty engine and its own save folder.</summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "calletix-tests-" + Guid.NewGuid().ToString("N"));

        protected EngineTest()
        {
            EngineLoop.Reset();
            Directory.CreateDirectory(dataPath);
            Application.SetPersistentDataPath(dataPath);
        }

        public void Dispose()
        {
            if (!EngineLoop.QuitRequested) Application.Quit(); // closes the game as a player would, releasing what it holds
            EngineLoop.Reset();
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }
    }
}

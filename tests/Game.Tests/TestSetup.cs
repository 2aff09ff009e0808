using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps its state in statics, as the engine's scripts do: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>A fresh engine and an empty save folder for each test.</summary>
    public abstract class EngineTest
    {
        protected EngineTest()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
            Engine.Reset();
        }
    }
}

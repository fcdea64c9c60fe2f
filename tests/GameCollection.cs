using System;
using System.IO;
using SydaTia.Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SydaTia.Tests
{
    /// <summary>
    /// The engine stand-in is one global scene, so the game's tests run one at a time.
    /// </summary>
    [CollectionDefinition("Game", DisableParallelization = true)]
    public class GameCollection
    {
        /// <summary>
        /// Starts the game as the host does, with a fresh save folder (or the given one).
        /// </summary>
        public static GameHost Start(string saveDir = null, int seed = 1)
        {
            return GameHost.Start(saveDir ?? NewSaveDir(), seed);
        }

        public static string NewSaveDir()
        {
            return Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        }
    }
}

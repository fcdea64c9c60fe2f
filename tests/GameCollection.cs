using System;
using System.IO;
using SydaTia.Example;
using SydaTia.Game;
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

        /// <summary>
        /// Makes a board of one's own from a dealt one: rows of letters as Show prints them, the last
        /// string being the bottom row; cells not given and '.' cells lose their tile.
        /// </summary>
        public static void SetBoard(params string[] rows)
        {
            var board = (ClassicGridItem[,])Scene.Get(UnityEngine.Object.FindObjectOfType<ClassicModeMgr>().Grid, "m_ClassicGridItemArray");
            for (int col = 0; col < 10; col++)
                for (int row = 0; row < 10; row++)
                {
                    int i = rows.Length - 1 - row;
                    char c = i >= 0 && col < rows[i].Length ? rows[i][col] : '.';
                    var item = board[col, row];
                    if (item == null) continue;
                    if (c == '.')
                    {
                        item.Kill(false);
                        board[col, row] = null;
                    }
                    else
                    {
                        item.ChangeType((GridItemType)".RBYGP".IndexOf(c), null);
                    }
                }
        }
    }
}

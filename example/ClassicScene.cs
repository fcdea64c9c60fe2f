using System.Text;
using HedgehogTeam.EasyTouch;
using Ixberex;
using SydaTia.Game;
using UnityEngine;

namespace SydaTia.Example
{
    /// <summary>
    /// The classic part of the scene: ClassicModeMgr with its five tile prefabs, the classic panels,
    /// the score item and the clear effects; and the board as the host taps and prints it.
    /// </summary>
    public static class ClassicScene
    {
        private const int Size = 10;
        private const string Letters = ".RBYGP";

        public static void Build()
        {
            var mgr = new GameObject("ClassicModeMgr").AddComponent<ClassicModeMgr>();
            // In enum order from Red: the grid finds the prefab of colour i at index i - 1.
            for (int i = (int)GridItemType.Red; i <= (int)GridItemType.Purple; i++)
                mgr.itemPrefabList.Add(Tile((GridItemType)i));

            var panel = Scene.Panel<ClassicModeGamePanel>("ClassicModeGamePanel");
            var scoreItem = Scene.Prefab("ScoreItem");
            scoreItem.AddComponent<RectTransform>();
            Scene.Wire(scoreItem.AddComponent<ScoreItem>());
            Scene.Set(panel, "m_ScoreItemPrefab", scoreItem);
            Scene.Set(panel, "m_ClickSpinePrefab", Scene.Prefab("ClickSpine"));
            var select = Scene.Child<SelectGridItem>(panel.transform, "m_SelectGridItem");
            Scene.Wire(select);
            Scene.Set(panel, "m_SelectGridItem", select);
            Scene.Set(panel, "m_PortraitImage", Scene.Child<NetImageView>(panel.transform, "m_PortraitImage"));

            Scene.Set(Scene.Panel<PausePanel>("Setting"), "m_GamePlayMode", GamePlayMode.ClassicMode);
            Scene.Panel<OutOfPropTipsPanel>("OutOfPropTips");
            Scene.Panel<CommitDataPanel>("CommitDataPanel");

            foreach (var name in new[] { "red-1", "blue-1", "yellow-1", "green-1", "purple-1" })
                EngineHost.Register("Effect/" + name, Scene.Prefab(name));
        }

        /// <summary>
        /// A tile: its ClassicGridItem, a sprite and a collider, and one child a colour (its own active).
        /// </summary>
        private static GameObject Tile(GridItemType type)
        {
            var go = Scene.Prefab(type.ToString());
            go.AddComponent<SpriteRenderer>().sprite = new Sprite();
            go.AddComponent<BoxCollider2D>();
            var item = go.AddComponent<ClassicGridItem>();
            item.itemType = type;
            item.redObj = Colour(go, "red", type == GridItemType.Red);
            item.blueObj = Colour(go, "blue", type == GridItemType.Blue);
            item.yellowObj = Colour(go, "yellow", type == GridItemType.Yellow);
            item.pinkObj = Colour(go, "pink", type == GridItemType.Green);
            item.purpleObj = Colour(go, "purple", type == GridItemType.Purple);
            return go;
        }

        private static GameObject Colour(GameObject tile, string name, bool active)
        {
            var go = new GameObject(name);
            go.transform.SetParent(tile.transform, false);
            go.AddComponent<Animator>();
            go.AddComponent<ItemAnimController>();
            go.SetActive(active);
            return go;
        }

        private static ClassicGridItem[,] Board()
        {
            var grid = Object.FindObjectOfType<ClassicModeMgr>()?.Grid;
            return grid == null ? null : Scene.Get(grid, "m_ClassicGridItemArray") as ClassicGridItem[,];
        }

        /// <summary>
        /// Touches the world at the cell (column from the left, row from the bottom).
        /// </summary>
        public static string Tap(int col, int row)
        {
            if (col < 0 || row < 0 || col >= Size || row >= Size) return "no cell " + col + " " + row;
            Vector2 screenPos = Camera.main.WorldToScreenPoint(new Vector3(col, row, 0));
            // Under a panel EasyTouch reports the touch as over the UI, and the game ignores it.
            bool overGui = GameHost.Cover("ClassicModeGamePanel") != null;
            EasyTouch.RaiseTouchStart(screenPos, overGui);
            EasyTouch.RaiseTouchUp(screenPos, overGui);
            EngineHost.Step();
            return "";
        }

        /// <summary>
        /// The board while classic mode is on screen, top row first: R B Y G P, . empty, $ red packet.
        /// </summary>
        public static void Show(StringBuilder sb)
        {
            var board = Board();
            if (board == null || GameHost.FindPanel("ClassicModeGamePanel") == null) return;
            sb.AppendLine("classic board");
            for (int row = Size - 1; row >= 0; row--)
            {
                sb.Append("  ");
                for (int col = 0; col < Size; col++)
                {
                    var item = board[col, row];
                    sb.Append(item == null ? '.' : item.GetComponentInChildren<BonusItem>() != null ? '$' : Letters[(int)item.itemType]);
                }
                sb.AppendLine();
            }
        }
    }
}

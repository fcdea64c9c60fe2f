using System.Text;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SydaTia.Example
{
    /// <summary>
    /// The cube mode's part of the scene: GridBoard, CubeItemRoot with three piece views, the cell
    /// prefab at "Cube/CubeGridItem" and the cube panels; and the drag, hammer and show commands.
    /// </summary>
    public static class CubeScene
    {
        public const float ItemSize = 0.9f, Interval = 0.1f;
        private const string Letters = ".RBYGP";

        public static void Build()
        {
            var board = new GameObject("GridBoard").AddComponent<GridBoard>();
            board.gridRoot = Scene.Child<Transform>(board.transform, "GridRoot");
            board.starPos = new Vector3(-4.5f, 5f, 0);
            board.itemSize = ItemSize;
            board.interval = Interval;

            var cell = Scene.Prefab("CubeGridItem");
            var renderer = cell.AddComponent<SpriteRenderer>();
            Scene.Set(cell.AddComponent<CubeGridItemView>(), "m_Renderer", renderer);
            EngineHost.Register("Cube/CubeGridItem", cell);

            var root = new GameObject("CubeItemRoot").AddComponent<CubeItemRoot>();
            var views = new CubeItemView[3];
            for (int i = 0; i < 3; i++)
            {
                var view = Scene.Child<CubeItemView>(root.transform, "CubeItemView" + i);
                view.transform.position = new Vector3(-3.5f + 3 * i, -6.5f, 0);
                view.GridItemRoot = Scene.Child<Transform>(view.transform, "GridItemRoot");
                view.BombSprite = Scene.Child<SpriteRenderer>(view.transform, "BombSprite");
                Scene.Set(view, "m_ItemSize", ItemSize);
                Scene.Set(view, "m_Interval", Interval);
                Scene.Set(view, "m_Scale", 0.5f);
                views[i] = view;
            }
            root.CubeItemViews = views;

            var game = Scene.Panel<CubeModeGamePanel>("CubeModeGamePanel");
            var hammer = Scene.Child<HammerTool>(game.transform, "HammerTool");
            Scene.Wire(hammer);
            Scene.Set(hammer, "m_Canvas", Scene.UIRootTransform.GetComponent<Canvas>());
            Scene.Set(Scene.Panel<PausePanel>("CubeModeSetting"), "m_GamePlayMode", GamePlayMode.CubeMode);
            Scene.Panel<CubeModeToolPanel>("CubeModeToolPanel");
            Scene.Panel<CubeModeRevivePanel>("CubeModeRevivePanel");
            Scene.Panel<PuzzlePopupPanel>("PuzzlePopupPanel");
            Scene.Panel<GameOverPanel>("GameOverPanel");
        }

        private static Vector3 CellWorld(int col, int row)
        {
            var board = GridBoard.S;
            float step = board.itemSize + board.interval;
            return board.gridRoot.position + board.starPos + new Vector3(step * col, -step * row, 0);
        }

        private static PointerEventData At(Camera cam, Vector3 world)
        {
            return new PointerEventData(null) { position = cam.WorldToScreenPoint(world) };
        }

        /// <summary>
        /// Presses the piece, drags it so its cell [0,0] is over the board cell, and lets go.
        /// </summary>
        public static string Drag(int piece, int col, int row)
        {
            var mgr = CubeGameProgressMgr.S;
            var views = CubeItemRoot.S.CubeItemViews;
            if (piece < 0 || piece >= views.Length || !views[piece].gameObject.activeInHierarchy)
                return "no piece " + piece + " to drag";
            // A panel over the board takes the touch: the pieces and the hammer get nothing.
            var cover = GameHost.Cover("CubeModeGamePanel");
            if (cover != null)
                return "panel " + cover.gameObject.name + " covers the board";
            var view = views[piece];
            int score = mgr.Score;
            var cam = Camera.main;
            view.OnPointerDown(At(cam, view.transform.position));
            // OnDrag puts the view 3 units above the finger; its cell [0,0] sits at GridItemRoot.
            var touch = CellWorld(col, row) - Vector3.up * 3 - view.GridItemRoot.localPosition;
            view.OnDrag(At(cam, touch));
            view.OnPointerUp(At(cam, touch));
            EngineHost.Step();
            // A placement always scores (and a full set brings new pieces at once).
            if (mgr.Score != score)
                return "placed piece " + piece + " at " + col + " " + row + ", score " + mgr.Score;
            if (GameHost.FindPanel("PuzzlePopupPanel") != null)
                return "piece " + piece + " fits nowhere";
            return "piece " + piece + " went back";
        }

        /// <summary>
        /// Presses the hammer, drags it over the board cell, and lets go; waits for the swing.
        /// </summary>
        public static string Hammer(int col, int row)
        {
            var panel = GameHost.FindPanel("CubeModeGamePanel");
            if (panel == null)
                return "no open panel CubeModeGamePanel";
            var tool = panel.GetComponentInChildren<HammerTool>();
            if (tool == null)
                return "no hammer on CubeModeGamePanel";
            // As for a drag: a panel over the board takes the touch.
            var cover = GameHost.Cover("CubeModeGamePanel");
            if (cover != null)
                return "panel " + cover.gameObject.name + " covers the board";
            var data = GameDataMgr.S.GetCubeModeData();
            int before = data.hammerCount;
            // HammerTool shows the hammer 200 units above the finger and drops it from the UI camera's
            // screen point onto the main camera's world.
            var ui = Scene.UICamera;
            var hammerAt = ui.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(CellWorld(col, row)));
            var e = At(ui, hammerAt - Vector3.up * 200f);
            tool.OnPointerDown(e);
            tool.OnDrag(e);
            tool.OnPointerUp(e);
            EngineHost.Run(0.5f);
            if (before <= 0)
                return "no hammers left: " + (GameHost.FindPanel("CubeModeToolPanel") != null ? "the tool panel is open" : "nothing happens");
            return data.hammerCount < before ? "smashed around " + col + " " + row + ", hammers " + data.hammerCount
                : "nothing at " + col + " " + row + ", the hammer goes back";
        }

        /// <summary>
        /// The cube board and the three pieces as letters, while the cube mode is on.
        /// </summary>
        public static void Show(StringBuilder sb)
        {
            var board = GridBoard.S;
            if (board == null || !board.gridRoot.gameObject.activeInHierarchy)
                return;
            var mgr = CubeGameProgressMgr.S;
            sb.AppendLine("cube board (score " + mgr.Score + ", target " + mgr.TargetScore + ")");
            for (int r = 0; r < CubeGameProgressMgr.Size; r++)
            {
                sb.Append("  ");
                for (int c = 0; c < CubeGameProgressMgr.Size; c++)
                    sb.Append(Letters[(int)mgr.GetCell(r, c)]);
                sb.AppendLine();
            }
            foreach (var item in mgr.Items)
            {
                sb.AppendLine("piece " + item.Index + (item.Placed ? " placed" : " " + item.Data.CubeType + (item.CanPut ? "" : " (fits nowhere)")));
                if (item.Placed)
                    continue;
                for (int r = 0; r < item.Data.Row; r++)
                {
                    sb.Append("  ");
                    for (int c = 0; c < item.Data.Col; c++)
                    {
                        var cell = item.View.GridItems[r, c];
                        sb.Append(cell.gameObject.activeSelf ? Letters[(int)cell.Type] : '.');
                    }
                    sb.AppendLine();
                }
            }
        }
    }
}

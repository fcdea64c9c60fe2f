using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Example
{
    /// <summary>
    /// Does the host's part: loads the scene, runs GameInit through the engine's life cycle, runs the
    /// frames and takes typed commands.
    /// </summary>
    public class GameHost
    {
        private static CreditServer.CreditServerHost s_CreditServer;

        /// <summary>
        /// Starts the game from a fresh engine with the given save folder (GAME_SAVE_DIR or save/ when
        /// null). The credit server stand-in starts on loopback when CREDIT_SERVER_URL is not given.
        /// </summary>
        public static GameHost Start(string saveDir = null, int seed = 1)
        {
            if (Environment.GetEnvironmentVariable("CREDIT_SERVER_URL") == null)
            {
                s_CreditServer = CreditServer.CreditServerHost.Start();
                Environment.SetEnvironmentVariable("CREDIT_SERVER_URL", s_CreditServer.Url);
            }
            EngineHost.SaveDir = saveDir ?? Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? "save";
            EngineHost.Reset();
            UnityEngine.Random.InitState(seed);
            EngineHost.LoadScene(Scene.Build);
            EngineHost.Step();
            return new GameHost();
        }

        /// <summary>
        /// Runs one typed command and returns what it prints.
        /// </summary>
        public string Execute(string line)
        {
            var args = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (args.Length == 0) return "";
            // The server answers in about the time a player takes between two commands: a pending
            // answer lands, on the next frame, before the command runs.
            if (EngineHost.Busy > 0)
            {
                System.Threading.SpinWait.SpinUntil(() => EngineHost.Busy == 0, 5000);
                EngineHost.Step();
            }
            try
            {
                switch (args[0])
                {
                    case "click" when args.Length == 3: return Click(args[1], args[2]);
                    case "tap" when args.Length == 3: return ClassicScene.Tap(Int(args[1]), Int(args[2]));
                    case "drag" when args.Length == 4: return CubeScene.Drag(Int(args[1]), Int(args[2]), Int(args[3]));
                    case "hammer" when args.Length == 3: return CubeScene.Hammer(Int(args[1]), Int(args[2]));
                    case "key" when args.Length == 2:
                        EngineHost.PressKey(Enum.Parse<KeyCode>(args[1], true));
                        EngineHost.Step();
                        return "";
                    case "wait" when args.Length == 2:
                        EngineHost.Run(float.Parse(args[1], CultureInfo.InvariantCulture));
                        return "";
                    case "show" when args.Length == 1: return Show();
                }
                return "unknown command: " + line;
            }
            catch (FormatException)
            {
                return "bad number in: " + line;
            }
            catch (ArgumentException)
            {
                return "unknown key in: " + line;
            }
        }

        private static int Int(string s) => int.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>
        /// The open panels: the active ones under the UI root.
        /// </summary>
        public static AbstractPanel[] OpenPanels()
        {
            return UnityEngine.Object.FindObjectsOfType<AbstractPanel>().Where(p => p.gameObject.activeInHierarchy).ToArray();
        }

        public static AbstractPanel FindPanel(string name)
        {
            return OpenPanels().FirstOrDefault(p => p.gameObject.name == name || p.GetType().Name == name);
        }

        /// <summary>
        /// An open panel other than the mode's play panel: it lies over the board and takes the touches.
        /// </summary>
        public static AbstractPanel Cover(string playPanel)
        {
            return OpenPanels().FirstOrDefault(p => p.gameObject.name != playPanel);
        }

        private static string Click(string panelName, string field)
        {
            // A panel by its id or class, else an active component of that class (the colour picker).
            Component panel = FindPanel(panelName) ?? UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
                .FirstOrDefault(c => c.GetType().Name == panelName && c.gameObject.activeInHierarchy);
            if (panel == null) return "no open panel " + panelName;
            var button = Scene.Get(panel, field) as Button;
            if (button == null) return "no button " + field + " on " + panelName;
            if (!button.gameObject.activeInHierarchy || !button.interactable) return "button " + field + " is not active";
            button.onClick.Invoke();
            EngineHost.Step();
            return "";
        }

        private static string Show()
        {
            var sb = new StringBuilder();
            foreach (var panel in OpenPanels())
            {
                sb.AppendLine("panel " + panel.gameObject.name);
                foreach (var text in panel.GetComponentsInChildren<Text>())
                    sb.AppendLine("  " + text.gameObject.name + ": " + text.text);
                foreach (var button in panel.GetComponentsInChildren<Button>())
                    sb.AppendLine("  [" + button.gameObject.name + "]" + (button.interactable ? "" : " (locked)"));
            }
            ClassicScene.Show(sb);
            CubeScene.Show(sb);
            EquipScene.Show(sb);
            return sb.ToString().TrimEnd();
        }
    }
}

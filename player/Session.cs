/*
 * Builds one scene, loads it, and turns each text command into simulated input or a report. Each
 * input command is followed by a frame. Do checks for an app quit after every command, and Look
 * prints the active objects that have text or are controls.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace ConsoleHost
{
    /// <summary>
    /// One run of a scene driven by the host's commands (see README.md), one command a call.
    /// Output goes to Console.Out, with the engine's Debug lines.
    /// </summary>
    public class Session
    {
        readonly GameObject root;
        readonly Camera guiCamera;

        /// <summary>
        /// True after quit, or once the game called Application.Quit.
        /// </summary>
        public bool Ended { get; private set; }

        public Session(string scene = "game")
        {
            // Unloads earlier sessions' scenes before a new one is built.
            Host.UnloadAll();
            // Any name other than "crosspromo" builds the game scene.
            root = scene == "crosspromo" ? SceneBuilder.BuildCrossPromo() : SceneBuilder.BuildGame();
            Transform cam = root.transform.Find("Gui/GuiCamera");
            // The cross-promo scene has no Gui/GuiCamera, so guiCamera stays null there.
            guiCamera = cam != null ? cam.GetComponent<Camera>() : null;
            Host.LoadScene(root);
        }

        public void Do(string line)
        {
            // A null separator splits on any whitespace, so runs of spaces collapse.
            string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0 || Ended)
            {
                return;
            }
            Console.Out.WriteLine("> " + string.Join(" ", a));
            try
            {
                // rest is everything after the first word, trimmed, with inner spacing kept: "tap
                // Play now" gives "Play now".
                Run(a, line.Trim().Substring(a[0].Length).Trim());
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                // A malformed number or a missing argument is reported here; any other exception
                // reaches the caller.
                Console.Out.WriteLine("bad command: " + line.Trim());
            }
            // Checked after every command, including a failed one.
            if (Host.QuitRequested)
            {
                Console.Out.WriteLine("the app quit");
                Ended = true;
            }
        }

        void Run(string[] a, string rest)
        {
            // Command words are matched case-insensitively.
            switch (a[0].ToLowerInvariant())
            {
                case "tap":
                    if (!Host.Tap(rest))
                    {
                        Console.Out.WriteLine("nothing named " + rest + " is shown");
                    }
                    Host.Frame();
                    break;
                case "touch":
                    // Press and release happen on separate frames.
                    Host.PointerDown(F(a[1]), F(a[2]));
                    Host.Frame();
                    Host.PointerUp(F(a[1]), F(a[2]));
                    Host.Frame();
                    break;
                case "drag":
                    Drag(F(a[1]), F(a[2]), F(a[3]), F(a[4]));
                    break;
                case "wait":
                    Host.Run(F(a[1]));
                    break;
                case "back":
                    Host.PressKey(KeyCode.Escape);
                    Host.Frame();
                    break;
                case "background":
                    Host.Background();
                    Host.Frame();
                    break;
                case "foreground":
                    Host.Foreground();
                    Host.Frame();
                    break;
                case "answer":
                    if (!PluginManager.AnswerDialog(rest))
                    {
                        Console.Out.WriteLine("no dialog with the button " + rest);
                    }
                    Host.Frame();
                    break;
                case "click":
                    Host.ClickGui(F(a[1]), F(a[2]));
                    Host.Frame();
                    break;
                case "look":
                    // The tree dump covers every loaded root, then lists each GUI text that isn't
                    // empty.
                    foreach (GameObject g in Host.Roots)
                    {
                        Look(g.transform, 0);
                    }
                    foreach (string text in GUI.Shown.FindAll(t => t.Length > 0))
                    {
                        Console.Out.WriteLine("gui: " + text);
                    }
                    break;
                case "quit":
                    // Ends the session without running a frame.
                    Ended = true;
                    break;
                default:
                    Console.Out.WriteLine("unknown command: " + a[0]);
                    break;
            }
        }

        static float F(string s)
        {
            // The invariant culture means "0.5" parses the same everywhere; "1,5" throws
            // FormatException.
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        // Press, move in ten frames, release: a swipe of about a third of a second.
        static void Drag(float x1, float y1, float x2, float y2)
        {
            Host.PointerDown(x1, y1);
            Host.Frame();
            for (int i = 1; i <= 10; i++)
            {
                // Step i is i/10 of the way: drag 0 0 100 0 moves through x 10, 20 … 100.
                Host.PointerMove(x1 + (x2 - x1) * i / 10f, y1 + (y2 - y1) * i / 10f);
                Host.Frame();
            }
            Host.PointerUp(x2, y2);
            Host.Frame();
        }

        // Each shown object with a text, and each button or board, indented under the shown one
        // holding it. GUI objects count as shown inside the GUI camera's view.
        void Look(Transform t, int depth)
        {
            GameObject g = t.gameObject;
            // An inactive object hides its whole subtree.
            if (!g.activeInHierarchy)
            {
                return;
            }
            string text = TextOf(g);
            bool control = g.GetComponent<ObserverCollider>() != null || g.GetComponent<GuiAnim>() != null;
            // Objects not printed still have their children visited, at the same depth.
            if ((text != null || control) && InView(t))
            {
                Console.Out.WriteLine(new string(' ', 2 * depth) + g.name + (text != null ? ": " + text : string.Empty));
                depth++;
            }
            foreach (Transform c in t)
            {
                Look(c, depth);
            }
        }

        /// <summary>
        /// Label comes before an enabled exSpriteFont, which comes before TextMesh. Null or empty
        /// text gives null, while whitespace-only text gives an empty string.
        /// </summary>
        static string TextOf(GameObject g)
        {
            string s = null;
            Label label = g.GetComponent<Label>();
            exSpriteFont font = g.GetComponent<exSpriteFont>();
            TextMesh mesh = g.GetComponent<TextMesh>();
            if (label != null)
            {
                s = label.text;
            }
            else if (font != null && font.enabled)
            {
                s = font.text;
            }
            else if (mesh != null)
            {
                s = mesh.text;
            }
            return string.IsNullOrEmpty(s) ? null : s.Replace("\n", " ").Trim();
        }

        bool InView(Transform t)
        {
            // Objects outside the Gui tree, and every object when there is no GUI camera, count as
            // in view.
            Transform gui = guiCamera != null ? guiCamera.transform.parent : null;
            Transform p = t;
            while (p != null && p != gui)
            {
                p = p.parent;
            }
            if (p == null)
            {
                return true;
            }
            Vector3 d = t.position - guiCamera.transform.position;
            // A 0.5 margin: half-height 16 gives 16.5, and a 640×960 screen gives half-width
            // 16·640/960 + 0.5 ≈ 11.17.
            float halfH = guiCamera.orthographicSize + 0.5f;
            float halfW = guiCamera.orthographicSize * Screen.width / Screen.height + 0.5f;
            return Mathf.Abs(d.x) <= halfW && Mathf.Abs(d.y) <= halfH;
        }
    }
}

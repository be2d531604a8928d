// The start of the game here: does Unity's part. It registers the game's scenes and prefabs (built in code from
// the game's own classes), loads the menu, and runs frames for the typed commands it reads, one a line, from
// standard input or from the file named as its argument.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// Returns 0 whether the commands end by quit or by end of input.
        /// </summary>
        public static int Main(string[] args)
        {
            Start();
            // A path argument reads commands from that file; with none, from standard input.
            TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
            string line;
            // QuitRequested is checked before each read, so no line after a quit, or after the
            // game itself quits, is run.
            while (!PlayerLoop.QuitRequested && (line = input.ReadLine()) != null)
                Run(line, Console.Out);
            // End of input without a quit still quits once.
            if (!PlayerLoop.QuitRequested)
                PlayerLoop.Quit();
            return 0;
        }

        // Registers the scenes and prefabs and loads the menu, as Unity does when the game starts.
        public static void Start()
        {
            // Builders are keyed by the names LoadScene is given, and are set before any scene
            // loads.
            PlayerLoop.SceneBuilders["menu"] = MenuScene.Build;
            PlayerLoop.SceneBuilders["game"] = GameScene.Build;
            // Prefabs are registered before the menu loads, so its scripts can find them; Register
            // also leaves asset mode off for the scene's FillBlanks.
            Prefabs.Register();
            PlayerLoop.LoadScene("menu");
        }

        public static void Frames(float seconds)
        {
            // Seconds become whole frames, rounded to even on a tie and at least 1: at a frame
            // time of 0.02 s, 0.5 gives 25 frames and 0 gives 1; the loop stops early on quit.
            int n = Math.Max(1, (int)Math.Round(seconds / PlayerLoop.FrameTime));
            for (int i = 0; i < n && !PlayerLoop.QuitRequested; i++)
                PlayerLoop.Frame();
        }

        /// <summary>
        /// Invariant culture, so a dot is the decimal point whatever the machine's locale; a bad
        /// number throws FormatException, which Run reports.
        /// </summary>
        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        // Runs one typed command.
        public static void Run(string line, TextWriter output)
        {
            // Only spaces separate words; Trim drops leading and trailing whitespace.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped.
            if (words.Length == 0 || words[0].StartsWith("#"))
                return;
            // rest keeps everything after the command word, inner spaces included, so click and
            // show take names with spaces.
            string rest = line.Trim().Substring(words[0].Length).Trim();
            try
            {
                switch (words[0])
                {
                    case "key":
                        // A tap holds the key for one frame time, which Frames turns into one
                        // frame, then releases it; a bad key name throws ArgumentException.
                        Key(Enum.Parse<KeyCode>(words[1]), PlayerLoop.FrameTime);
                        break;
                    case "hold":
                        Key(Enum.Parse<KeyCode>(words[1]), F(words[2]));
                        break;
                    case "click":
                        Drag(rest, 0f, 0f);
                        break;
                    case "drag":
                        // The name is every word between the command and the last two numbers,
                        // joined by single spaces: "drag Medal Navy Cross 20 -10" drags Medal Navy
                        // Cross by 20, -10.
                        Drag(string.Join(" ", words.Skip(1).Take(words.Length - 3)), F(words[^2]), F(words[^1]));
                        break;
                    case "mouse":
                        // Screen pixels, then one frame so scripts see the move.
                        Input.mousePosition = new Vector3(F(words[1]), F(words[2]), 0f);
                        PlayerLoop.Frame();
                        break;
                    case "press":
                    case "release":
                        Input.SetMouseButton(0, words[0] == "press");
                        PlayerLoop.Frame();
                        break;
                    case "wheel":
                        Input.SetAxis("Mouse ScrollWheel", F(words[1]));
                        PlayerLoop.Frame();
                        break;
                    case "wait":
                        Frames(F(words[1]));
                        break;
                    case "show":
                        Show(rest, output);
                        break;
                    case "quit":
                        PlayerLoop.Quit();
                        break;
                    default:
                        output.WriteLine("unknown command: " + words[0]);
                        break;
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is InvalidOperationException)
            {
                output.WriteLine("cannot " + line.Trim() + ": " + e.Message);
            }
        }

        /// <summary>
        /// Frames for the hold, then one more frame with the key up, so scripts see the release.
        /// </summary>
        static void Key(KeyCode key, float seconds)
        {
            Input.SetKey(key, true);
            Frames(seconds);
            Input.SetKey(key, false);
            PlayerLoop.Frame();
        }

        // Where the buttons see an object: its position through the HUD camera.
        public static Vector3 ScreenPoint(GameObject go) =>
            GameObject.Find("tk2dCamera").GetComponent<Camera>().WorldToScreenPoint(go.transform.position);

        /// <summary>
        /// The first active object, in PlayerLoop.Objects order, whose name matches exactly.
        /// </summary>
        static GameObject Named(string name) =>
            PlayerLoop.Objects().FirstOrDefault(go => go.name == name && go.activeInHierarchy)
            ?? throw new InvalidOperationException("no active object named " + name);

        // Presses the left button on the object, moves by dx, dy pixels and lets go (a click when both are 0).
        static void Drag(string name, float dx, float dy)
        {
            // The pointer moves onto the object and a frame runs before the press, so hover and
            // press come in separate frames.
            Vector3 from = ScreenPoint(Named(name));
            Input.mousePosition = new Vector3(from.x, from.y, 0f);
            PlayerLoop.Frame();
            Input.SetMouseButton(0, true);
            PlayerLoop.Frame();
            // The move is split into 10 equal frames: dx = 50 reaches 5, 10, ..., 50 pixels.
            const int steps = 10;
            for (int i = 1; i <= steps; i++)
            {
                Input.mousePosition = new Vector3(from.x + dx * i / steps, from.y + dy * i / steps, 0f);
                PlayerLoop.Frame();
            }
            // Release, then two frames; a click with dx = dy = 0 thus takes 1 + 1 + 10 + 2 = 14
            // frames.
            Input.SetMouseButton(0, false);
            PlayerLoop.Frame();
            PlayerLoop.Frame();
        }

        // What the screen shows: each active object with an enabled renderer (or a text), whose name holds text.
        public static void Show(string text, TextWriter output)
        {
            foreach (GameObject go in PlayerLoop.Objects())
            {
                // Case-sensitive substring match; an empty text, as from a bare show, lists every
                // visible object.
                if (!go.activeInHierarchy || !go.name.Contains(text))
                    continue;
                Renderer renderer = go.GetComponent<Renderer>();
                tk2dTextMesh mesh = go.GetComponent<tk2dTextMesh>();
                // Without a renderer an object is listed only if it has a text mesh; with one,
                // only if the renderer is enabled.
                if (renderer == null ? mesh == null : !renderer.enabled)
                    continue;
                tk2dBaseSprite sprite = go.GetComponent<tk2dBaseSprite>();
                // A sprite's alpha wins over a text mesh's; with neither, the object counts as
                // opaque.
                if ((sprite != null ? sprite.color.a : mesh != null ? mesh.color.a : 1f) < 0.01f) // faded out: not seen
                    continue;
                // HUD objects report screen pixels through the HUD camera, others their world
                // position.
                bool hud = sprite != null || mesh != null || go.GetComponent<tk2dCameraAnchor>() != null;
                string line = go.name;
                if (sprite != null)
                    line += "  sprite=" + sprite.spriteName;
                if (sprite != null && (sprite.scale.x != 1f || sprite.scale.y != 1f))
                    line += string.Format(CultureInfo.InvariantCulture, "  scale=({0:F2}, {1:F2})", sprite.scale.x, sprite.scale.y);
                if (sprite is tk2dClippedSprite clipped && (clipped.clipTopRight.x != 1f || clipped.clipTopRight.y != 1f))
                    line += string.Format(CultureInfo.InvariantCulture, "  clip=({0:F2}, {1:F2})", clipped.clipTopRight.x, clipped.clipTopRight.y);
                if (mesh != null)
                    line += "  text=\"" + mesh.shownText.Replace("\n", "\\n") + "\"";
                Vector3 p = hud ? ScreenPoint(go) : go.transform.position;
                line += hud ? string.Format(CultureInfo.InvariantCulture, "  at ({0:F0}, {1:F0})", p.x, p.y)
                    : string.Format(CultureInfo.InvariantCulture, "  world ({0:F1}, {1:F1}, {2:F1})", p.x, p.y, p.z);
                float z = go.transform.eulerAngles.z;
                // A rotation about z is printed only past 0.05 degrees.
                if (Mathf.Abs(z) > 0.05f)
                    line += string.Format(CultureInfo.InvariantCulture, "  rot={0:F1}", z);
                output.WriteLine(line);
            }
        }
    }
}

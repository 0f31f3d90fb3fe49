/*
 * Runs the game as a console program: it reads flags, builds and loads the scenes through
 * Scenes.Launch, then handles standard input one line at a time. Each line goes to Command, which
 * turns it into pointer presses, pointer moves, elapsed frames or messages sent to objects, all
 * through Engine. Any reply is printed, and then Show redraws the whole screen. Button is the one
 * table of clickable targets, and Click and Show both use it, so every button Show lists is one
 * that Click can reach. DragTo turns each character's position into the exact "drag DX DY" that
 * would aim at it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The start: does the engine's part for the game. It builds the scenes (Scenes), reads commands
/// from standard input, a line each, feeds them to the loop as input and prints the screen.
/// </summary>
public static class Program
{
    /// <summary>
    /// Show probes each of these names with GameObject.Find and lists the ones that are present.
    /// "Logo" is the exception: it is looked up under the object name "Image".
    /// </summary>
    static readonly string[] Panels = { "Loading", "Logo", "MoreGames", "RemainingWindow", "SuccesMenu", "FailedMenu", "wangmei", "Scope" };
    /// <summary>
    /// Set by --cn before launch. Manifest reads it later to choose between the chinese_ values and
    /// the default ones.
    /// </summary>
    static bool chinese;

    public static void Main(string[] args)
    {
        // Any flag that is not recognised prints the usage line and ends the program before
        // anything is built.
        bool collectText = false, mouse = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--cn") chinese = true;
            else if (args[i] == "--collect-text") collectText = true;
            else if (args[i] == "--mouse") mouse = true;
            else if (args[i] == "--ggtype" && i + 1 < args.Length && int.TryParse(args[i + 1], out int strategy)) Engine.AdStrategy = strategy;
            else
            {
                Console.WriteLine("usage: [--cn] [--ggtype N] [--collect-text] [--mouse]");
                return;
            }
            // Skips the value that --ggtype consumed. With "--ggtype 3 --cn", for example,
            // AdStrategy becomes 3, the "3" is stepped over and --cn is read next.
            if (args[i] == "--ggtype") i++;
        }
        Scenes.Launch(chinese, collectText, mouse);
        // The first screen is printed before any input arrives, so the user sees the starting
        // state.
        Console.Write(Show());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            // Runs of spaces produce no empty words. A blank line is skipped without a redraw.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            string said = Command(words);
            // Commands that return "" print nothing, but the screen is still redrawn after every
            // command except quit.
            if (said != "") Console.WriteLine(said);
            Console.Write(Show());
        }
    }

    /// <summary>
    /// Gives false and a value of 0 when the word is missing or does not parse. float.TryParse
    /// follows the current culture.
    /// </summary>
    static bool Number(string[] words, int index, out float value)
    {
        value = 0;
        return index < words.Length && float.TryParse(words[index], out value);
    }

    /// <summary>Runs one command; what it says, else "".</summary>
    public static string Command(string[] words)
    {
        switch (words[0])
        {
            case "click":
                return words.Length > 1 ? Click(words[1]) : "click what?";
            case "hold":
                // Engine.Press only records the next state, and the following Step turns it into a
                // button-down. The button then stays held until a later "release".
                Engine.Press(0);
                Engine.Step();
                return "";
            case "release":
                Engine.Release(0);
                Engine.Step();
                return "";
            case "drag":
                if (!Number(words, 1, out float dx) || !Number(words, 2, out float dy)) return "bad number: drag DX DY";
                // The two frames differ: the first one carries the whole move as that frame's
                // pointer delta, which the Mouse axes read, and the second has a delta of zero.
                Engine.MovePointer(dx, dy);
                Engine.Run(2 * Time.unscaledDeltaTime);
                return "";
            case "rclick":
                // Press and release each get their own frame, so scripts see the button-down and
                // the button-up in separate frames.
                Engine.Press(1);
                Engine.Step();
                Engine.Release(1);
                Engine.Step();
                return "";
            case "wait":
                if (!Number(words, 1, out float seconds)) return "bad number: wait S";
                // Run rounds the time to whole frames of 1/30 s. "wait 1" runs 30 frames, while
                // "wait 0.01" runs none.
                Engine.Run(seconds);
                return "";
            case "android":
                GameObject ad = GameObject.Find("ADManager");
                if (words.Length < 2 || ad == null) return "android what?";
                // Calls the method named by the second word on the ADManager object, followed by
                // one frame.
                ad.SendMessage(words[1]);
                Engine.Step();
                return "";
            case "manifest":
                return Manifest();
            default:
                return "unknown command: " + words[0];
        }
    }

    /// <summary>The object a button reaches and the method it calls; null while it doesn't show.</summary>
    static (GameObject target, string method) Button(string name)
    {
        // round is dynamic because the three manager types share no base that declares GameStart.
        dynamic round = Round();
        GameObject ad = ADManager._instance ? ADManager._instance.gameObject : null;
        GameObject camera = Object.FindObjectOfType<Camera>()?.gameObject;
        switch (name)
        {
            // "start" is reachable only while a round manager exists and its GameStart is still
            // false.
            case "start": return (round != null && !round.GameStart ? ((MonoBehaviour)round).gameObject : null, "TapToStart");
            case "next": return (GameObject.Find("SuccesMenu"), "NextScene");
            case "video": return (GameObject.Find("SuccesMenu"), "NextBtn");
            case "retry": return (GameObject.Find("FailedMenu"), "ReloadScene");
            // "close" targets the camera object, and only while Find returns the wangmei panel.
            case "close": return (GameObject.Find("wangmei") ? camera : null, "yinchang");
            case "more": return (GameObject.Find("MoreGames") ? ad : null, "more");
            // privacy and exit show whenever an ADManager instance exists, with no panel required.
            case "privacy": return (ad, "yizc");
            case "exit": return (ad, "exitGame");
            default: return (null, null);
        }
    }

    static string Click(string name)
    {
        (GameObject target, string method) = Button(name);
        // A null method means the name is not in the table; a null target means the button exists
        // but is not showing now.
        if (method == null) return "no such button: " + name;
        if (target == null) return name + " is not on screen";
        target.SendMessage(method);
        Engine.Step();
        return "";
    }

    /// <summary>
    /// Each scene builds exactly one of the three manager types, so the first one found is that
    /// scene's manager.
    /// </summary>
    static MonoBehaviour Round() =>
        Object.FindObjectOfType<GameManager>() ?? (MonoBehaviour)Object.FindObjectOfType<GameManager_2>() ?? Object.FindObjectOfType<GameManager_3>();

    /// <summary>The editor's SDK menu, on the files under the working folder.</summary>
    static string Manifest()
    {
        AndroidMainfestScript tool = AndroidMainfestScript.getInstance();
        if (chinese)
        {
            tool.init_pkg_value(tool.chinese_packageName, tool.chinese_umentKey);
            tool.init_pkg_value1(tool.chinese_productName, tool.companeName, tool.chinese_packageName);
        }
        else
        {
            tool.init_pkg_value(tool.packageName, tool.umentKey);
            tool.init_pkg_value1(tool.productName, tool.companeName, tool.packageName);
        }
        string[] files = { Path.Combine("Assets", "Plugins", "Android", "AndroidManifest.xml"), Path.Combine("ProjectSettings", "ProjectSettings.asset") };
        // Each path's reply line depends only on File.Exists for that path under the working
        // folder.
        return string.Join("\n", files.Select(f => File.Exists(f) ? "manifest: rewrote " + f : "manifest: no " + f + ", nothing to change"));
    }

    /// <summary>Each character of the scene with its state.</summary>
    public static List<(GameObject character, string state)> Characters()
    {
        List<(GameObject, string)> found = new List<(GameObject, string)>();
        // Only active objects are walked, because includeInactive is false. Inactive racers are
        // therefore not listed.
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            foreach (MonoBehaviour b in root.transform.GetComponentsInChildren<MonoBehaviour>(false))
            {
                // The states are checked in priority order: dead beats loser, and loser beats
                // finished or winner. RacerController has no finishing state.
                if (b is CharactesrController runner)
                    found.Add((b.gameObject, runner.Dead ? "dead" : runner.Loser ? "loser" : runner.Finish ? "finished" : "running"));
                else if (b is RacerController racer)
                    found.Add((b.gameObject, racer.Dead ? "dead" : racer.Loser ? "loser" : "running"));
                else if (b is Character_Gameplay_3 person)
                    found.Add((b.gameObject, person.Dead ? "dead" : person.Loser ? "loser" : person.Winner ? "winner" : "running"));
            }
        return found;
    }

    static double Degrees(double radians) => radians * 180 / Math.PI;
    /// <summary>
    /// Wraps an angle into [-180, 180). For 350: (350 + 540) % 360 - 180 = -10. For -190: (-190 +
    /// 540) % 360 - 180 = 170. Adding 540 keeps the C# remainder positive for inputs above -540.
    /// </summary>
    static double Turn(double degrees) => (degrees % 360 + 540) % 360 - 180;

    /// <summary>
    /// The drag DX DY that brings the character's body under the crosshair with the scene's
    /// controller: yaw += DX × Sensitivity and pitch -= DY × Sensitivity for the sniper scripts;
    /// ScopeController turns by the Mouse axes (0.1 a pixel) times its speed, yaw against DX.
    /// </summary>
    public static (int dx, int dy) DragTo(GameObject character)
    {
        // This assumes the scene has a camera and the character has a Collider, which every
        // character built by Scenes.Character does.
        Transform camera = Object.FindObjectOfType<Camera>().transform;
        Collider body = character.GetComponent<Collider>();
        Vector3 d = body.transform.position + body.center - camera.position;
        Vector3 now = camera.localEulerAngles;
        // atan2(x, z) measures yaw from +z, and the camera's current yaw is subtracted so that the
        // result is the turn still needed.
        double yaw = Turn(Degrees(Math.Atan2(d.x, d.z)) - now.y);
        // Elevation is negated because a positive Euler x angle tilts the view down.
        double pitch = Turn(-Degrees(Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z))) - now.x);
        ScopeController scope = camera.GetComponent<ScopeController>();
        if (scope != null)
            return ((int)Math.Round(-yaw / (0.1 * scope.speed)), (int)Math.Round(pitch / (0.1 * scope.speed)));
        // Example: with Sensitivity 0.1, a remaining yaw of 5° gives a dx of 50, and a remaining
        // pitch of 2° gives a dy of -20.
        return ((int)Math.Round(yaw / Scenes.Sensitivity), (int)Math.Round(-pitch / Scenes.Sensitivity));
    }

    /// <summary>The screen: scene, time, progress, light, texts, panels, buttons, characters.</summary>
    public static string Show()
    {
        StringBuilder s = new StringBuilder();
        // Day is printed one higher than the stored value, so a missing key, which reads as 0,
        // shows as Day 1.
        s.AppendLine($"== {SceneManager.GetActiveScene().name}  {Engine.time:0.0} s  LEVEL {PlayerPrefs.GetInt("LEVEL")}  Day {PlayerPrefs.GetInt("Day") + 1}");
        GameManager red = Object.FindObjectOfType<GameManager>();
        if (red != null)
        {
            Animator doll = red.DollHead.GetComponent<Animator>();
            // Forward wins when both doll flags are set, and "-" means neither is set.
            s.AppendLine($"light {(red.GreenLight ? "green" : "red")}  doll {(doll.GetBool("Forward") ? "Forward" : doll.GetBool("Backward") ? "Backward" : "-")}");
        }
        IEnumerable<Text> texts = SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(r => r.transform.GetComponentsInChildren<Text>(false));
        s.AppendLine("texts: " + string.Join("  ", texts.Select(t => t.name + " \"" + t.text + "\"")));
        s.AppendLine("panels: " + string.Join(" ", Panels.Where(p => GameObject.Find(p == "Logo" ? "Image" : p))));
        // A button is listed exactly when Button gives it a non-null target, the same test that
        // Click uses.
        s.AppendLine("buttons: " + string.Join(" ", new[] { "start", "next", "video", "retry", "close", "more", "privacy", "exit" }.Where(b => Button(b).target)));
        Camera camera = Object.FindObjectOfType<Camera>();
        if (camera != null) s.AppendLine($"fov {camera.fieldOfView}");
        foreach ((GameObject character, string state) in Characters())
        {
            (int dx, int dy) = DragTo(character);
            // The name is left-aligned in 10 columns and the state in 9.
            s.AppendLine($"  {character.name,-10} {state,-9} drag {dx} {dy}");
        }
        return s.ToString();
    }
}

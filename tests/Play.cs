using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh engine with a seeded Random and plays through the example's scenes
/// and commands, as a player would.
/// </summary>
public abstract class Play : IDisposable
{
    readonly string folder = Environment.CurrentDirectory;

    protected Play()
    {
        Engine.Reset();
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        Random.InitState(1);
    }

    public void Dispose() => Environment.CurrentDirectory = folder;

    /// <summary>Launches with a saved LEVEL and lets the first frame's Start run.</summary>
    protected static void Launch(int level = 1, bool cn = false, bool mouse = false, bool collectText = false)
    {
        PlayerPrefs.SetInt("LEVEL", level);
        Scenes.Launch(cn, collectText, mouse);
        Engine.Step();
        Engine.Step();
    }

    protected static string Command(string line) => Program.Command(line.Split(' '));
    protected static bool Shows(string name) => GameObject.Find(name) != null;
    protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    protected static int Calls(string call) => AndroidJavaObject.calls.Count(c => c == call);
    protected static GameObject Character(string state) => Program.Characters().FirstOrDefault(c => c.state == state).character;

    /// <summary>Hold, drag onto the target as the screen says, release.</summary>
    protected static void Shoot(GameObject target)
    {
        Command("hold");
        (int dx, int dy) = Program.DragTo(target);
        Command($"drag {dx} {dy}");
        Command("release");
    }

    /// <summary>Starts the round, waits for red in the red-light round, and misses.</summary>
    protected static void Miss()
    {
        Command("click start");
        Command("wait 5");
        Command("hold");
        Command("drag 0 -300");
        Command("release");
    }

    /// <summary>
    /// Plays the loaded round: shoots each loser while the round lets it, closes the perfect
    /// panel, until a menu shows; "won", "failed" or "timeout".
    /// </summary>
    protected static string PlayRound(float seconds = 300)
    {
        Command("click start");
        for (float t = 0; t < seconds; t += 0.5f)
        {
            Command("wait 0.5");
            if (Shows("SuccesMenu")) return "won";
            if (Shows("FailedMenu")) return "failed";
            if (Shows("wangmei")) Command("click close");
            GameObject loser = Character("loser");
            GameManager red = Object.FindObjectOfType<GameManager>();
            if (loser != null && (red == null || red.RedLight))
            {
                Shoot(loser);
                Command("wait 1.1");
            }
        }
        return "timeout";
    }

    /// <summary>A new empty working folder.</summary>
    protected static string Folder()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        Environment.CurrentDirectory = path;
        return path;
    }
}

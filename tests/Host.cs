using System;
using System.IO;
using System.Text.RegularExpressions;
using CrossPromoSDK;
using StarterPack;
using UnityEngine;
using UnityEngine.SceneManagement;

// The engine and the stand-ins are static, as in Unity: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the engine's part for a test: an unloaded scene and fresh prefs at the start, the printed
/// log to read, and the splash scene started the way the example starts it.
/// </summary>
public abstract class Host : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter log = new StringWriter();

    protected Host()
    {
        Engine.Reset();
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        PlayerPrefs.DeleteAll();
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Engine.Reset();
        File.Delete(PlayerPrefs.path);
    }

    /// <summary>What was printed since the last call.</summary>
    protected string Printed()
    {
        string printed = log.ToString();
        log.GetStringBuilder().Clear();
        return printed;
    }

    protected static int Count(string text, string pattern) { return Regex.Matches(text, pattern).Count; }

    /// <summary>Starts the splash scene, with other genres if given, and runs it until scene 1 is asked for.</summary>
    protected static void StartSplash(string serverFolder = null, GameGenreType[] genres = null)
    {
        SplashScene.Build(serverFolder ?? SplashScene.ServerFolder);
        if (genres != null)
        {
            Engine.Set(Configuration.SharedInstance, "gameGenre", genres);
        }
        for (int frame = 0; frame < 1000 && SceneManager.requestedScene != 1; frame++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// A second start, which finds the first one's settings and cross-promo IDs stored, so the
    /// first genre's games pass the filter and the more-games list is built.
    /// </summary>
    protected static void StartTwice(string serverFolder = null, GameGenreType[] genres = null)
    {
        StartSplash(serverFolder, genres);
        Engine.Reset();
        StartSplash(serverFolder, genres);
    }

    /// <summary>A copy of the example's server folder, for a test to change.</summary>
    protected static string ServerCopy()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        foreach (string file in Directory.GetFiles(SplashScene.ServerFolder, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(folder, Path.GetRelativePath(SplashScene.ServerFolder, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        return folder;
    }

    protected static void Frames(float seconds)
    {
        for (float time = 0; time < seconds; time += 1f / 30)
        {
            Engine.Frame();
        }
    }
}

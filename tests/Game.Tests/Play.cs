using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the start's own scenes and commands, with the stores in a fresh folder.</summary>
static class Play
{
    public const string Left = "tap 53 91", Right = "tap 587 91", RotateLeft = "tap 149 149", RotateRight = "tap 491 149";
    public const string Drop = "tap 149 53", Pause = "tap 53 789", Resume = "tap 320 339", Exit = "tap 320 149";

    static Play()
    {
        Scenes.Register();
    }

    /// <summary>Fresh stores, then the scene; settings, when given, are saved first.</summary>
    public static void Load(string scene, int? settings = null)
    {
        FreshStores();
        if (settings.HasValue) PreviewLabs.PlayerPrefs.SetInt("GameSettings", settings.Value);
        Engine.LoadScene(scene);
    }

    public static void FreshStores()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        UnityEngine.PlayerPrefs.FilePath = Path.Combine(folder, "UnityPlayerPrefs.txt");
        PreviewLabs.PlayerPrefs.FilePath = Path.Combine(folder, "PreviewLabsPlayerPrefs.txt");
    }

    /// <summary>Reads the encrypted store again from its file, as a new start of the program.</summary>
    public static void Restart()
    {
        PreviewLabs.PlayerPrefs.FilePath = PreviewLabs.PlayerPrefs.FilePath;
    }

    /// <summary>What the commands printed (the stand-ins print what would be heard).</summary>
    public static string Heard(params string[] commands)
    {
        TextWriter console = Console.Out;
        StringWriter heard = new StringWriter();
        Console.SetOut(heard);
        try { Do(commands); }
        finally { Console.SetOut(console); }
        return heard.ToString();
    }

    public static T Find<T>(string name) where T : class
    {
        GameObject found = GameObject.Find(name);
        return found == null ? null : found.GetComponent<T>();
    }

    public static int Count(string name)
    {
        int count = 0;
        foreach (GameObject live in Engine.LiveObjects) if (live.name == name) count++;
        return count;
    }

    /// <summary>Upright bars into columns 0 to 3; the last is still falling when this returns.</summary>
    public static void DropFourBars()
    {
        for (int column = 0; column < 3; column++) Place(column - 5);
        Do(Left, Left, Drop);
    }

    /// <summary>Moves the falling piece by taps until it stands in the column, then drops it.</summary>
    public static void Place(int moves)
    {
        for (int i = 0; i < Math.Abs(moves); i++) Do(moves < 0 ? Left : Right);
        Do(Drop);
        Land();
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands) Program.Command(command);
    }

    /// <summary>Puts pieces next in the queue: each the piece number, then its four gems.</summary>
    public static void Queue(params int[][] pieces)
    {
        for (int slot = 0; slot < pieces.Length; slot++)
        {
            TetrisObject.MyNextObject[slot + 1, 0] = (sbyte)(pieces[slot][0] + 1);
            for (int gem = 1; gem <= 4; gem++) TetrisObject.MyNextObject[slot + 1, gem] = (sbyte)pieces[slot][gem];
        }
    }

    /// <summary>Runs frames until the falling piece has locked into the field.</summary>
    public static void Land(int maxFrames = 3000)
    {
        bool locking = false;
        for (int i = 0; i < maxFrames; i++)
        {
            Engine.Frame();
            if (TetrisBitsHandler.Creating) locking = true;
            else if (locking) return;
        }
        throw new Exception("the piece did not lock");
    }

    public static byte Tile(int x, int y) { return TetrisBitsHandler.PlayField[x, y, 0]; }

    public static byte Gem(int x, int y) { return TetrisBitsHandler.PlayField[x, y, 1]; }
}

using System;
using System.IO;
using UnityEngine;

/// <summary>A run of the example's host on its own saved-settings file, with the log kept for the test.</summary>
public sealed class Play : IDisposable
{
    public readonly string PrefsPath;
    public readonly StringWriter Log = new StringWriter();
    public Host Host;

    public Play(string prefsPath = null)
    {
        PrefsPath = prefsPath ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        Console.SetOut(Log);
        Host = new Host(PrefsPath);
    }

    /// <summary>Runs the commands in order and returns the screen after the last.</summary>
    public string Do(params string[] commands)
    {
        string screen = "";
        foreach (var c in commands) screen = Host.Do(c);
        return screen;
    }

    /// <summary>A new start of the program on the same saved settings.</summary>
    public Play Restart() => new Play(PrefsPath);

    public static T Get<T>(string name) where T : Component => Host.Find(name).GetComponent<T>();
    public static GameObject Find(string name) => Host.Find(name);

    /// <summary>The cabinet that the lighter's key locks, picked at random when the level starts.</summary>
    public static string LockedCabinet => Get<OpenObject>("CabinetA").m_UseItem != null ? "CabinetA" : "CabinetB";

    /// <summary>From the menu through every intro page into play, or through Continue on later runs.</summary>
    public Play ToLevel()
    {
        if (Find("Continue").activeInHierarchy) Do("click Continue", "wait 0.5");
        else Do("click NewGame", "click StartGame", "wait 0.5", "click Next", "click Next", "click Next", "click StartGame", "wait 0.1");
        return this;
    }

    /// <summary>Opens the locked cabinet with the key and takes the lighter that it holds into the toolbox.</summary>
    public Play TakeLighter()
    {
        string locked = LockedCabinet;
        Do("look Key", "tap", "click UseItem", $"look {locked}", "tap", "wait 4", $"look {locked}Inside", "tap", "click CloseTools");
        return this;
    }

    public void Dispose() => File.Delete(PrefsPath);
}

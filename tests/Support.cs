using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, as Unity's player is: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scene with its own save file and keeps what the game logged.</summary>
public static class Play
{
    public static readonly List<string> log = new List<string>();

    /// <summary>A fresh scene; keepSave starts it on the save file of the last start, as a restart of the program does.</summary>
    public static Host Start(bool keepSave = false)
    {
        if (!keepSave)
            PlayerPrefs.path = Path.GetTempFileName();
        log.Clear();
        Debug.logger = (level, text) => log.Add(level + text);
        var host = new Host();
        host.Load();
        return host;
    }
}

public static class Find
{
    /// <summary>The one component among these whose object has that name.</summary>
    public static T Single<T>(this T[] components, string name) where T : Component
    {
        return System.Linq.Enumerable.Single(components, c => c.name == name);
    }
}

using System;
using UnityEngine;

/// <summary>
/// The start: loads the scene and reads commands, one a line, until the input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var host = new Host();
        host.Load();
        Console.WriteLine(host.Status());
        string line;
        while (!Runtime.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                continue;
            Console.WriteLine(host.Do(line));
        }
        if (Runtime.quitRequested)
            Console.WriteLine("The game has quit.");
    }
}

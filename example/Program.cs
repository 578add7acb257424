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
        host.Load(Array.IndexOf(args, "--debug") >= 0);
        Console.WriteLine(host.Status());
        string line;
        while (!Runtime.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                continue;
            try
            {
                Console.WriteLine(host.Do(line));
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("Can't read \"" + line + "\": use KEY[+KEY...] [frames], click NAME, set NAME VALUE or wait SECONDS.");
            }
        }
        if (Runtime.quitRequested)
            Console.WriteLine("The game has quit.");
    }
}

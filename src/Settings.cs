using UnityEngine;

public static class Settings
{
    public static int language = 0;
    /// <summary>
    /// Global static state. Rooms highlight the map only on Casual.
    /// </summary>
    public static Difficulty difficulty = Difficulty.Casual;

    public static bool adsRemoved = true;

    public static string x360name = "Controller (XBOX 360 For Windows)";
    public static string xbOneName = "Controller (XBOX One For Windows)";
}

// Stand-in for SteamManager (the Steamworks.NET sample component, global namespace): the stand-in Steam client is always initialized.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized
    {
        get { return true; }
    }
}

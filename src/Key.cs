/*
 * Tracks one input action from its key codes and its axes. Each Tick sets down and up for that
 * frame only, while hold lasts from press to release. An axis counts as pressed while its value
 * lies within minAxisVal to maxAxisVal inclusive, and some axis slots are skipped per desktop
 * platform.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;

[System.Serializable]
public class Key
{
    public int spriteId;

    public bool down;
    public bool up;
    public bool hold;

    public KeyCode[] key;
    public string[] axis;
    public float minAxisVal, maxAxisVal;

    bool usingAxis = false;

    /// <summary>
    /// Returns true as soon as any usable axis is in range. Empty axis names are skipped, so with
    /// min 0.5 and max 1, a value of 0.7 on any named axis counts as pressed.
    /// </summary>
    bool AxisCheck()
    {
        for (int i = 0; i < axis.Length; i++)
        {
            if (string.IsNullOrEmpty(axis[i]))
                continue;

            // skip the third axis on windows
            if (Application.platform == RuntimePlatform.WindowsPlayer && i == 2)
                continue;

            // skip the second axis on linux
            if (Application.platform == RuntimePlatform.LinuxPlayer && i == 1)
                continue;

            // only the first axis on mac
            if (Application.platform == RuntimePlatform.OSXPlayer && i > 0)
                break;

            if (Input.GetAxis(axis[i]) >= minAxisVal && Input.GetAxis(axis[i]) <= maxAxisVal)
                return true;
        }

        return false;
    }

    public void Tick()
    {
        // Clearing down and up first makes each last exactly one Tick.
        down = false;
        up = false;

        if (key != null && key.Length > 0)
        {
            foreach (KeyCode k in key)
            {
                // The axis only starts a press while hold is false, so a stick held in range gives
                // one down and not one every frame.
                if (Input.GetKeyDown(k) || (!hold && AxisCheck()))
                {
                    down = true;
                    hold = true;

                    for (int i = 0; i < axis.Length; i++)
                    {
                        // skip the third axis on windows
                        if (Application.platform == RuntimePlatform.WindowsPlayer && i == 2)
                            continue;

                        // skip the second axis on linux
                        if (Application.platform == RuntimePlatform.LinuxPlayer && i == 1)
                            continue;

                        // only the first axis on mac
                        if (Application.platform == RuntimePlatform.OSXPlayer && i > 0)
                            break;

                        // usingAxis records that the press came from an axis, so only then can the
                        // axis leaving its range release it.
                        if (!string.IsNullOrEmpty(axis[i]))
                            usingAxis |= (Input.GetAxis(axis[i]) != 0);
                    }
                }
                else if (Input.GetKeyUp(k) || (usingAxis && !AxisCheck()))
                {
                    up = true;
                    hold = false;
                    usingAxis = false;
                }
            }
        }
    }
}

/*
 * Central input state. The SetXPressed methods set each Key's down, up and hold flags, and Tick is
 * called on every Key in LateUpdate. A quick second press of left or right also presses sprint.
 * GetKeyID picks a sprite index per action, preferring gamepad sprites when Awake detected an Xbox
 * pad. Keys are cleared when the player dies.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Alchemy;

/// <summary>
/// Pairs a key code with the sprite index that GetKeyID returns for it on an Xbox pad; the index
/// defaults to -1.
/// </summary>
[Serializable]
public class ButtonSprites
{
    public KeyCode key;
    public int spriteId = -1;
}

public class Controller : Singleton<Controller>
{
    public       Key  right;
    public       Key  left;
    public       Key  jump;
    public       Key  shoot;
    public       Key  sprint;
    public       Key  pause;
    public       Key  action;

    public float doubleTapTime = 0.2f;
    private float tapTime;

    [Space(10)]
    public bool xbController;
    public bool controller;

    [SerializeField]
    private ButtonSprites[] buttonSprites;
    private Key lastPressed;

    public UnityAction updateKeys;

    public int GetKeyID(KeyType k)
    {
        switch (k)
        {
            case KeyType.Action:
                return GetKeyID(this.action);
            case KeyType.Jump:
                return GetKeyID(this.jump);
            case KeyType.Left:
                return GetKeyID(this.left);
            case KeyType.Pause:
                return GetKeyID(this.pause);
            case KeyType.Right:
                return GetKeyID(this.right);
            case KeyType.Shoot:
                return GetKeyID(this.shoot);
            case KeyType.Sprint:
                return GetKeyID(this.sprint);
            default:
                // Any other KeyType falls back to sprite 23.
                return 23;
        }
    }


    public int GetKeyID(Key k)
    {
        if (xbController)
        {
            // The first of the Key's codes with an entry in buttonSprites wins. With no match, or
            // with no Xbox pad, the Key's own spriteId is used.
            for(int i = 0; i < k.key.Length; i++)
                for (int j = 0; j < buttonSprites.Length; j++)
                    if (k.key[i] == buttonSprites[j].key)
                        return buttonSprites[j].spriteId;
        }

        return k.spriteId;
    }

    /// <summary>
    /// Sprint is pressed only if right is pressed while tapTime is still above zero and right was
    /// the last key set. SetKey(sprint) changes lastPressed, but SetKey(right) then restores it.
    /// Every other call releases sprint.
    /// </summary>
    public void SetRightPressed(bool state)
    {
        //set sprint button pressed if left or right button was double clicked
        SetSpritnPressed((tapTime > 0 && state && lastPressed == right));

        SetKey(right, state);
        // The window restarts on release as well as on press, so a double tap is timed from the
        // release.
        tapTime = doubleTapTime;
    }

    public void SetLeftPressed(bool state)
    {
        //set sprint button pressed if left or right button was double clicked
        SetSpritnPressed((tapTime > 0 && state && lastPressed == left));

        SetKey(left, state);
        tapTime = doubleTapTime;
    }
    public void SetJumpPressed(bool state)
    {
        SetKey(jump, state);
    }
    public void SetActionPressed(bool state)
    {
        SetKey(action, state);
    }
    public void SetShootPressed(bool state)
    {
        SetKey(shoot, state);
    }
    public void SetSpritnPressed(bool state)
    {
        SetKey(sprint, state);
    }
    /// <summary>
    /// Sets down and hold to the state and up to its opposite, and records the key as lastPressed
    /// for the double-tap check.
    /// </summary>
    public void SetKey(Key key, bool state)
    {
        key.down = state;
        key.up = !state;
        key.hold = state;

        lastPressed = key;
    }

    #region Resettables
    /// <summary>
    /// Clears only hold, and leaves pause untouched.
    /// </summary>
    public void ResetKeys()
    {
        right.hold =
        left.hold =
        jump.hold =
        shoot.hold =
        sprint.hold =
        action.hold = 
        false;
    }
    #endregion

    private void PlayerDied(Entity p)
    {
        ResetKeys();
    }

    void Awake()
    {
        // Xbox mode needs the first joystick name to match one of the two names in Settings;
        // controller is true for any joystick.
        xbController = (Input.GetJoystickNames().Length > 0 && (Input.GetJoystickNames()[0] == Settings.xbOneName || Input.GetJoystickNames()[0] == Settings.x360name));
        controller   = (xbController || (Input.GetJoystickNames().Length > 0));
    }

    void Start()
    {        
        FindObjectOfType<Player>().diedEvent.AddListener(PlayerDied);
    }

    private void LateUpdate()
    {
        right.Tick();
        left.Tick();
        jump.Tick();
        action.Tick();
        shoot.Tick();
        sprint.Tick();
        pause.Tick();

        if (tapTime > 0)
            tapTime -= Time.deltaTime;
    }
}

/*
 * Lets the player rebind the game's input keys. Choosing a binding opens a capture panel, and the
 * next key pressed is written into the chosen slot of the matching key on the shared Controller. A
 * reset can restore the default keyboard and gamepad keys after the player confirms it in a modal
 * dialog. Either change raises the Controller's updateKeys event so its listeners can pick up the
 * new keys. While the capture panel is closed, keyboard focus returns to the back button whenever
 * nothing is selected.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Alchemy;

public class KeyBindingsPanel : MonoBehaviour
{
    private Controller cont;
    [SerializeField] private Button backButton;
    [SerializeField] private Button resetButton;
    [SerializeField] private GameObject setKeyPanel;
    /// <summary>
    /// False from the moment the capture panel opens with a key still held until some key is
    /// released, so the press that opened it is not captured as the new key.
    /// </summary>
    private bool canSet = true;
    /// <summary>
    /// Binding being edited, taken from the Controller by GetKeyToSet and written by SetKey at slot
    /// keyIndex.
    /// </summary>
    private Key keyToSet;
    /// <summary>
    /// Slot within keyToSet.key to overwrite; ResetToDefault fills slot 0 with a keyboard key and
    /// slot 1 with a gamepad button.
    /// </summary>
    private int keyIndex;

    private void OnEnable()
    {
        StartCoroutine(Enable());
    }
    private IEnumerator Enable()
    {
        yield return new WaitForEndOfFrame();
        backButton.Select();
    }
    private void Start()
    {
        cont = Controller.Instance;
        setKeyPanel.SetActive(false);
        backButton.onClick.AddListener(BackPressed);
        resetButton.onClick.AddListener(ResetToDefaultRequest);
    }
    /// <summary>
    /// Returns to the options panel, then calls GameManager.SetKeys.
    /// </summary>
    private void BackPressed()
    {
        UIManager.SetPanel(Panel.Options);
        GameManager.Instance.SetKeys();
    }
    public void GetKeyToSet(KeyType type, int index)
    {
        // Requests are ignored until the key that opened the previous capture has been released.
        if (!canSet)
            return;
        keyIndex = index;
        switch (type)
        {
            case KeyType.Left:
                keyToSet = cont.left;
                break;
            case KeyType.Right:
                keyToSet = cont.right;
                break;
            case KeyType.Jump:
                keyToSet = cont.jump;
                break;
            case KeyType.Sprint:
                keyToSet = cont.sprint;
                break;
            case KeyType.Shoot:
                keyToSet = cont.shoot;
                break;
            case KeyType.Pause:
                keyToSet = cont.pause;
                break;
            case KeyType.Action:
                keyToSet = cont.action;
                break;
            default:
                break;
        }
        StartCoroutine(ActivateKeyPanel());
    }
    private IEnumerator ActivateKeyPanel()
    {
        // The panel opens at the end of the frame. Capture is blocked while the opening key is still
        // held (a submit key); a mouse click has already been released, so the next press binds.
        yield return new WaitForEndOfFrame();
        setKeyPanel.SetActive(true);
        canSet = !Input.anyKey;
    }
    private void SetKey(KeyCode key)
    {
        keyToSet.key[keyIndex] = key;
    }
    /// <summary>
    /// Shows a localized message in the modal panel; its first callback runs ResetToDefault and its
    /// second does nothing.
    /// </summary>
    public void ResetToDefaultRequest()
    {
        Alchemy.Singleton<ModalPanel>.Instance.
            Register(new Message(Localizer.Instance.Get("reset key bindings", "-"),
            () =>
            {
                ResetToDefault();
            }, () =>
            {
            }
            , null, null, null));
    }
    private void ResetToDefault()
    {
        //Right
        cont.right.key[0] = KeyCode.D;
        cont.right.key[1] = KeyCode.RightArrow;
        //Left
        cont.left.key[0] = KeyCode.A;
        cont.left.key[1] = KeyCode.LeftArrow;
        //Jump
        cont.jump.key[0] = KeyCode.Space;
        cont.jump.key[1] = KeyCode.Joystick1Button0;
        //Shoot
        cont.shoot.key[0] = KeyCode.LeftControl;
        cont.shoot.key[1] = KeyCode.Joystick1Button5;
        //Sprint
        cont.sprint.key[0] = KeyCode.LeftShift;
        cont.sprint.key[1] = KeyCode.Joystick1Button4;
        //Pause
        cont.pause.key[0] = KeyCode.Escape;
        cont.pause.key[1] = KeyCode.Joystick1Button7;
        //Action
        cont.action.key[0] = KeyCode.Return;
        cont.action.key[1] = KeyCode.Joystick1Button1;

        // Raised once after all fourteen slots are written, so listeners see the full default set.
        cont.updateKeys.Invoke();
    }
    private void Update()
    {
        if (!setKeyPanel.activeSelf)
        {
            // With the capture panel closed, focus goes back to the back button whenever nothing
            // is selected.
            if(!UIManager.Instance.sys.currentSelectedGameObject)
            {
                StartCoroutine(Enable());
            }
        }
        else if (setKeyPanel.activeSelf)
        {
            // Clears the UI selection while capturing, so the pressed key does not also navigate
            // or click a control.
            UIManager.Instance.sys.SetSelectedGameObject(null);
        }


        if(setKeyPanel.activeSelf)
        {
            // Checks every KeyCode each frame. If several keys go down in the same frame, each is
            // written in turn, and the one latest in enum order is kept.
            foreach (KeyCode k in System.Enum.GetValues(typeof(KeyCode)))
            {
                if (Input.GetKeyDown(k) && canSet)
                {
                    SetKey(k);
                    cont.updateKeys.Invoke();
                    setKeyPanel.SetActive(false);
                }
                else if(Input.GetKeyUp(k) && !canSet)
                {
                    // Releasing any key unlocks capture. The next press is then taken as the new
                    // binding.
                    canSet = true;
                }
            }
        }
    }

}

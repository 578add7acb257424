/*
 * Shows one row of the key-bindings screen for a single action type, with two buttons for the
 * action's two bound keys. Clicking a button asks the bindings panel to capture a new key for this
 * type in slot 0 or 1. Whenever the controller raises updateKeys, the labels are rewritten from
 * that action's key array.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeyPanel : MonoBehaviour
{
    public KeyType type;

    [SerializeField] private KeyBindingsPanel keyBindinsPanel;

    [SerializeField] Button b1;
    [SerializeField] Button b2;
    Text t1;
    Text t2;

    Controller cont;

    private void Awake()
    {
        // Each button needs a Text child, because SetButtons writes through these cached
        // references.
        t1 = b1.GetComponentInChildren<Text>();
        t2 = b2.GetComponentInChildren<Text>();

        cont = Controller.Instance;
        // Labels change only when the controller raises updateKeys, so they stay blank until the
        // first such call.
        cont.updateKeys += SetButtons;
    }

    private void Start()
    {
        b1.onClick.AddListener(() =>
        {
            keyBindinsPanel.GetKeyToSet(type, 0);
        });
        b2.onClick.AddListener(() =>
        {
            keyBindinsPanel.GetKeyToSet(type, 1);
        });
    }

	private void SetButtons()
	{
        // Slot 0 fills the first button and slot 1 the second, matching the indices passed to
        // GetKeyToSet. Types not listed here leave both labels unchanged.
        switch (type)
        {
            case KeyType.Left:
                t1.text = cont.left.key[0].ToString();
                t2.text = cont.left.key[1].ToString();
                break;

            case KeyType.Right:
                t1.text = cont.right.key[0].ToString();
                t2.text = cont.right.key[1].ToString();
                break;

            case KeyType.Jump:
                t1.text = cont.jump.key[0].ToString();
                t2.text = cont.jump.key[1].ToString();
                break;

            case KeyType.Shoot:
                t1.text = cont.shoot.key[0].ToString();
                t2.text = cont.shoot.key[1].ToString();
                break;

            case KeyType.Sprint:
                t1.text = cont.sprint.key[0].ToString();
                t2.text = cont.sprint.key[1].ToString();
                break;

            case KeyType.Pause:
                t1.text = cont.pause.key[0].ToString();
                t2.text = cont.pause.key[1].ToString();
                break;

            case KeyType.Action:
                t1.text = cont.action.key[0].ToString();
                t2.text = cont.action.key[1].ToString();
                break;

            default:
                break;
        }
    }
}

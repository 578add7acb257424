/*
 * Writes a key's name into the Text label under the serialized button at the given index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonPanel : MonoBehaviour
{
    [SerializeField]
    private Button[] buttons;
    [SerializeField]
    private Button b2;

    private void SetButton(int index, KeyCode k)
    {
        buttons[index].GetComponentInChildren<Text>().text = k.ToString();
    }
}

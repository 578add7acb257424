/*
 * Shows the ending text, stops the UI video when disabled, and returns to the main menu on an
 * action press.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndingPanel : MonoBehaviour
{
    [SerializeField] private Text ending;

    public void SetText(string message)
    {
        ending.text = message;
    }

    private void OnDisable()
    {
        UIManager.StopVideo();
    }

    private void Update()
    {
        if (Controller.Instance.action.down)
        {
            GameManager.Instance.QuitToMainMenu();
        }
    }
}

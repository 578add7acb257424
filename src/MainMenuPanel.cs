/*
 * Connects the main menu buttons to game manager actions, the options and credits panels, external
 * links and a quit confirmation. Start adds the listeners once. OnEnable reselects the new game
 * button after the frame ends and enables Continue only when the "Saved" preference equals 1.
 * Update restores that selection whenever the event system has nothing selected, so keyboard or
 * controller navigation always has a focus.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using Alchemy;

public class MainMenuPanel : MonoBehaviour
{
    [SerializeField] private Button newGameButton;
    [SerializeField] private Button continueButton;
    [SerializeField] private Button optionsButton;
    [SerializeField] private Button creditsButton;
    [SerializeField] private Button removeAdsButton;
    [SerializeField] private Button quitButton;
    [SerializeField] private Button feedbackButton;
    [SerializeField] private Button twitterButton;
    [SerializeField] private Button itchButton;

    void Start()
    {
        newGameButton.onClick.AddListener(GameManager.Instance.NewGameRequest);
        quitButton.onClick.AddListener(Quit);
        continueButton.onClick.AddListener(GameManager.Instance.ContinueGame);
        optionsButton.onClick.AddListener(() => UIManager.SetPanel(Panel.Options));
        creditsButton.onClick.AddListener(() => UIManager.SetPanel(Panel.Credits));

        // The link buttons are optional and are wired only when they are assigned in the
        // inspector.
        if (feedbackButton)
        {
            feedbackButton.onClick.AddListener(() => OpenLink("https://feedback.example/form"));
        }
        if (twitterButton)
        {
            twitterButton.onClick.AddListener(() => OpenLink("https://social.example/studio"));
        }
        if (itchButton)
        {
            itchButton.onClick.AddListener(() => OpenLink("https://store.example/game"));
        }

        newGameButton.Select();

        removeAdsButton.gameObject.SetActive(false);
    }

    void OpenLink(string link)
    {
        Application.OpenURL(link);
    }

    void Feedback()
    {
        Application.OpenURL("https://feedback.example/form");
    }

    void Twitter()
    {
        Application.OpenURL("https://social.example/studio");
    }

    void OnEnable()
    {
        // Selection waits until the end of the frame, so it runs after the panel has finished
        // activating.
        StartCoroutine(Enable());

        continueButton.interactable = PlayerPrefs.HasKey("Saved") && PlayerPrefs.GetInt("Saved") == 1;
    }

    IEnumerator Enable()
    {
        yield return new WaitForEndOfFrame();
        newGameButton.Select();
    }

    void Quit()
    {
        // Confirming quits the application, and cancelling does nothing.
        ModalPanel.Instance.Register(new Message(Localizer.Instance.Get("want to quit", "-"), () => Application.Quit(), () => { }, null, null));
    }

    private void Update()
    {
        if (UIManager.Instance.sys.currentSelectedGameObject == null)
        {
            // This can start one coroutine per frame until the deferred selection takes effect.
            StartCoroutine(Enable());
        }
    }
}

/*
 * Lets the player pick a difficulty. Each choice stores it in Settings, then fades while enabling
 * the player, starting a new game and showing the in-game panel. Back returns to the main menu,
 * and a button stays selected.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Alchemy;

public class DifficultyPanel : MonoBehaviour {
  [SerializeField] Button casualButton;
  [SerializeField] Button normalButton;
  [SerializeField] Button hardcoreButton;
  [SerializeField] Button backButton;

  void OnEnable() {
    StartCoroutine(Enable());
  }

  IEnumerator Enable() {
    yield return new WaitForEndOfFrame();
    Singleton<UIManager>.Instance.sys.SetSelectedGameObject(null);
    backButton.Select();
  }

  void Start() {
    casualButton.onClick.AddListener(() => DifficultySelected(Difficulty.Casual));
    normalButton.onClick.AddListener(() => DifficultySelected(Difficulty.Normal));
    hardcoreButton.onClick.AddListener(() => DifficultySelected(Difficulty.Hardcore));
    backButton.onClick.AddListener(BackPressed);
  }

  void DifficultySelected(Difficulty diff) {
    // Set before the fade starts, so it is already in place when any fade callback runs.
    Settings.difficulty = diff;

    Singleton<UIManager>.Instance.Fade(() => FindObjectOfType<Player>().enabled = true, Singleton<GameManager>.Instance.NewGame, () => UIManager.SetPanel(Panel.InGame));
  }

  void BackPressed() {
    UIManager.SetPanel(Panel.MainMenu);
  }

  void Update() {
    // Uses the same refocus as on enable whenever the selection is lost.
    if (!Singleton<UIManager>.Instance.sys.currentSelectedGameObject) {
      StartCoroutine(Enable());
    }
  }
}

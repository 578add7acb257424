/*
 * Shows the death screen: restart fades back into the game and reloads it, the other button quits
 * to the main menu, and a button is always kept selected.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Alchemy;

public class DeadPanel : MonoBehaviour {
  [SerializeField] Button restartButton;
  [SerializeField] Button mainMenuButton;

  void Start() {
    restartButton.onClick.AddListener(Restart);
    mainMenuButton.onClick.AddListener(Singleton<GameManager>.Instance.QuitToMainMenu);
  }

  void OnEnable() {
    StartCoroutine(Enable());
  }

  IEnumerator Enable() {
    yield return new WaitForEndOfFrame();
    // Clears any existing selection before restart is selected.
    Singleton<UIManager>.Instance.sys.SetSelectedGameObject(null);
    restartButton.Select();
  }

  void Restart() {
    // Fade gets no first callback here; the panel switch and the game load are the later two.
    Singleton<UIManager>.Instance.Fade(null, () => UIManager.SetPanel(Panel.InGame), () => {
      Singleton<GameManager>.Instance.LoadGame();
    });
  }

  void Update() {
    if (!Singleton<UIManager>.Instance.sys.currentSelectedGameObject) {
      StartCoroutine(Enable());
    }
  }
}

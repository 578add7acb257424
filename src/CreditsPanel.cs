/*
 * Runs the credits screen, whose single button switches the UI back to the main menu panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Alchemy;

public class CreditsPanel : MonoBehaviour {
  [SerializeField] Button mainMenuButton;

  void Start() {
    mainMenuButton.onClick.AddListener(() => UIManager.SetPanel(Panel.MainMenu));
  }

  void OnEnable() {
    StartCoroutine(Enable());
  }

  IEnumerator Enable() {
    yield return new WaitForEndOfFrame();
    mainMenuButton.Select();
  }

  void Update() {
    // Restores the button's selection whenever the event system has nothing selected.
    if (!Singleton<UIManager>.Instance.sys.currentSelectedGameObject) {
      StartCoroutine(Enable());
    }
  }
}

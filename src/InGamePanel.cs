/*
 * Drives the in-game HUD. On start it hides the mobile control objects, finds the player, wires
 * the pause button and subscribes to the player's hit and health-update events, so the hearts are
 * redrawn whenever health changes. Each frame it also polls the controller's pause input.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class InGamePanel : MonoBehaviour
{
    [SerializeField] private Image[] hearts;

    private Player player;

    [SerializeField] private Sprite fullHeart;
    [SerializeField] private Sprite emptyHeart;

    [Space(10)]
    [SerializeField] private Button pauseButton;
    [SerializeField] private Button shootButton;

    [SerializeField] private GameObject[] mobileButtons;

    public bool pressingRight;
    public bool pressingLeft;

    void Start()
    {
        if (mobileButtons != null)
        {
            foreach (GameObject g in mobileButtons)
            {
                g.SetActive(false);
            }
        }

        Alchemy.Utils.SetObject(out player);

        pauseButton.onClick.AddListener(GameManager.Instance.Pause);

        player.gotHitEvent.AddListener(UpdateHealth);
        player.updateHealthEvent.AddListener(UpdateHealth);
        // Draws the hearts once now, because the events only report later changes.
        UpdateHealth(player);

        UpdateGun();
    }

    public void UpdateGun()
    {

    }

    public void MoveRight()
    {
        player.moveInput.x = 1f;
    }

    private void Update()
    {
        if (Controller.Instance.pause.down)
        {
            GameManager.Instance.Pause();
        }
    }

    private void UpdateHealth(Entity p)
    {
        // The entity must be a Player, since maxHealth is read through this cast.
        UpdateHealth(p.health, (p as Player).maxHealth);
    }

    private void UpdateHealth(int health, int maxHealth)
    {
        if (maxHealth > hearts.Length)
        {
            Debug.LogWarning("Max health amount is exceeding amount of heart containters. Some of it will not be shown in ui.");
        }

        for (int i = 0; i < hearts.Length; i++)
        {
            // With health 2, maxHealth 3 and five hearts, hearts 0 and 1 show full, heart 2 shows
            // empty, and hearts 3 and 4 are hidden.
            hearts[i].gameObject.SetActive(i < maxHealth);

            hearts[i].sprite = i < health ? fullHeart : emptyHeart;
        }
    }
}

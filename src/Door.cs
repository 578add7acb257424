/*
 * Room transition trigger. With activateOnEntrance on, the player goes through on entry. Otherwise
 * an action-key tip appears and pressing action inside enters. EnterTheDoor passes UIManager.Fade
 * one callback that re-enables the player and one that sends the GameManager to nextRoom at
 * entranceIndex.
 */
using Alchemy;
using TMPro;
using UnityEngine;

public class Door : MonoBehaviour
{ 
    public  Room            nextRoom;
    public  Room            currentRoom;
    public  int             entranceIndex;

    public  TextMeshPro     tip;

    private bool            canEnter;

    public bool activateOnEntrance = true;

    private static System.Action ca;

    private void Start()
    {
        if (tip && !canEnter)
        {
            // Shows the action key as a TextMeshPro sprite tag holding its sprite index.
            tip.text = "<sprite=" + Controller.Instance.GetKeyID(KeyType.Action) + ">";
            tip.gameObject.SetActive(false);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.GetComponent<Player>())
        {
            if (activateOnEntrance)
                EnterTheDoor();
            else
            {
                canEnter = true;
                if (tip)
                    tip.gameObject.SetActive(true);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.GetComponent<Player>())
        {
            canEnter = false;
            if (tip)
                tip.gameObject.SetActive(false);
        }
    }

    public void EnterTheDoor()
    {
        canEnter = false;
        // The player is disabled only when Fade returns true; otherwise it stays enabled.
        FindObjectOfType<Player>().enabled = !UIManager.Instance.Fade(() => FindObjectOfType<Player>().enabled = true, () => GameManager.Instance.GoToRoom(nextRoom, entranceIndex));
    }

    public void ChangeRoom()
    {
        nextRoom.enabled = true;
        currentRoom.enabled = false;

        nextRoom.SetPlayer(entranceIndex);
    }

    private void Update()
    {
        if (Controller.Instance.action.down && canEnter)
            EnterTheDoor();
    }
}

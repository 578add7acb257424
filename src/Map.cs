/*
 * Shows on a set of images, indexed by each Room's mapId, which rooms have been revealed. A locked
 * image is clear, and a revealed one is white. On Hardcore a room is revealed by highlighting it,
 * and the previously highlighted room turns white, so visited rooms build up. Any object
 * registered with Tracker that has a Room component unlocks its entry. On Hardcore, each unlock
 * also checks whether any image is still clear before reporting map completion.
 */
using UnityEngine;
using UnityEngine.UI;
using Alchemy;
using UnityEngine.EventSystems;

public class Map : Singleton<Map>
{
    [SerializeField] private Image[] mapRooms;

    Image highlightedRoom;

    [SerializeField] bool debug;

    [SerializeField] Color highlightColor = Color.red;

    void Awake()
    {
        Tracker.registeredObject.AddListener(CheckForRoomToUnlock);
        // Everything starts hidden before rooms register. Start then relocks the map on Hardcore
        // or reveals all of it on Normal.
        LockAll();
    }

    void Start()
    {
        if (Settings.difficulty == Difficulty.Hardcore)
        {
            LockAll();
        }
        else if (Settings.difficulty == Difficulty.Normal)
        {
            UnlockAll();
        }
    }

	private void OnEnable()
	{
        if (Settings.difficulty == Difficulty.Hardcore && GameManager.Instance.currentRoom)
        {
            HighlightRoom(GameManager.Instance.currentRoom);
		}
	}

	public void HighlightRoom(Room r)
    {
        // Rooms whose mapId is out of range, such as -1, are ignored.
        if (r.mapId >= 0 && r.mapId < mapRooms.Length)
        {
            HighlightRoom(mapRooms[r.mapId]);
        }
    }

    public void HighlightRoom(Image i)
    {
        // Only one image carries the highlight color at a time. The old one turns white, which on
        // Hardcore leaves it revealed.
        if (highlightedRoom)
        {
            highlightedRoom.color = Color.white;
        }

        i.color = highlightColor;
        highlightedRoom = i;
    }

    public void ClearHighlight()
    {
        if (highlightedRoom)
        {
            highlightedRoom.color = Color.white;
            highlightedRoom = null;
        }
    }

    void CheckForRoomToLock(GameObject obj)
    {
        var room = obj.GetComponent<Room>();
        if (room)
        {
            Lock(room.mapId);
        }
    }

    void CheckForRoomToUnlock(GameObject obj)
    {
        var room = obj.GetComponent<Room>();
        if (room)
        {
            Unlock(room.mapId);
        }
    }

    public void UnlockAll()
    {
        for (int i = 0; i < mapRooms.Length; i++)
        {
            Unlock(i);
        }
    }

    public void LockAll()
    {
        for (int i = 0; i < mapRooms.Length; i++)
        {
            Lock(i);
        }

        // Lock has already made the highlighted image clear, so only the reference is dropped.
        highlightedRoom = null;
    }

    public void Lock(int index)
    {
        if (index >= mapRooms.Length || index < 0)
        {
            Debug.LogError("Trying to lock a map with invalid index: " + index + ". Max index: " + mapRooms.Length);
            return;
        }

        mapRooms[index].color = Color.clear;
    }

    public void Unlock(int index)
    {
        if (index >= mapRooms.Length || index < 0)
        {

            // An index of -1 clears the highlight without logging an error. Any other out-of-range
            // index logs an error.
            if (index != -1)
            {
                Debug.LogError("Trying to unlock a map with invalid index: " + index + ". Max index: " + mapRooms.Length);
            }
            else ClearHighlight();

            return;
        }

        // On difficulties other than Hardcore and Normal, the image color stays as it was.
        if (Settings.difficulty == Difficulty.Hardcore)
        {
            HighlightRoom(mapRooms[index]);
        }
        else if (Settings.difficulty == Difficulty.Normal)
        {
            mapRooms[index].color = Color.white;
        }

        CheckProgress();
    }

    void CheckProgress()
    {
        if (Settings.difficulty != Difficulty.Hardcore) return;

        for (int i = 0; i < mapRooms.Length; i++)
        {
            // A single image that is still clear means the map is incomplete. Once none are clear,
            // every later Hardcore unlock reports completion again.
            if (mapRooms[i].color == Color.clear) return;
        }

        EventTracker.achievementProgress.Invoke(AchievementType.MapComplete);
    }
    void Update()
    {
        // F8 reveals all rooms only when debug is ticked in the inspector.
        if (Input.GetKeyDown(KeyCode.F8) && debug)
        {
            UnlockAll();
        }
    }
}

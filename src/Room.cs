/*
 * Manages one room of the level: it gathers the room's entities, power-ups and dialogs, turns its
 * child objects on and off with the component, resets or sets them, and places the player at an
 * entrance or checkpoint. Create fills a room built from loose objects and sets inited; Awake and
 * OnEnable act only once inited is true. On enable the room resets, computes camera borders from
 * its ground objects and hands them to Cam. GetBorders is also called again whenever the
 * resolution changes.
 */
using System.Collections;
using UnityEngine;
using Alchemy;

public class Room : MonoBehaviour
{
	public GameObject staticObjectsParent;
    public GameObject groundObjectsParent;
    public GameObject entitiesParent;
	/// <summary>
	/// Filled by Init from entitiesParent's children, or replaced by Create.
	/// </summary>
	private Entity[] entities;
    public GameObject powerUpsParent;
    [HideInInspector]
    public PowerUp[] powerUps;
    public GameObject dialogParent;
    [HideInInspector]
    public Dialog[] dialogs;

    public Transform[] playerEntrance;
    public Transform checkPoint;
    [HideInInspector]
    public bool startFromCheckpoint;

    /// <summary>
    /// Looked up lazily through Utils.SetObject the first time the player property is read.
    /// </summary>
    Player _player;
    Player player
    {
        get
        {
            if(!_player)
                Utils.SetObject(out _player);
            return _player;
        }
    }

    public MusicStyle style;

    [SerializeField]
    bool inited = false;

    Map map;

    public int mapId = -1;
	public int roomId = -1;

	/// <summary>
	/// Start as out-of-range extremes so the first ground position replaces them.
	/// </summary>
	float minY = 100;
	float maxY = -100;

	float minX = 100;
	float maxX = -100;

    [Space(10)]
    [Header("Debug")]
    [SerializeField]
    bool debug = false;

    void Awake()
    {
        map = Singleton<Map>.Instance;
        Singleton<GameManager>.Instance.resolutionChanged.AddListener(GetBorders);
        if(inited)
            Init();
    }

    void Init()
    {
        entities = entitiesParent.transform.GetComponentsInChildren<Entity>();
        powerUps = powerUpsParent.transform.GetComponentsInChildren<PowerUp>();
        dialogs = dialogParent.transform.GetComponentsInChildren<Dialog>();
    }
	/// <summary>
	/// Sets the area the camera centre may move in. For a 1920x1080 screen with orthographicSize 5,
	/// the view is about 17.78 by 10 units, so a lowest ground x of -20 becomes -11.11.
	/// </summary>
	void GetBorders()
	{
		float aspect = (float)Screen.width / Screen.height;
		float y = Camera.main.orthographicSize * 2;
        Vector2 bounds = new Vector2(y * aspect, y);

		// GetComponentsInChildren<Transform> also returns groundObjectsParent's own transform, so
		// its local position counts as well.
		Transform[] objects = groundObjectsParent.GetComponentsInChildren<Transform>();
		foreach(Transform t in objects)
		{
			if(t.localPosition.x < minX)
				minX = t.localPosition.x;
			if(t.localPosition.x > maxX)
				maxX = t.localPosition.x;

			if(t.localPosition.y < minY)
				minY = t.localPosition.y;
			if(t.localPosition.y > maxY)
				maxY = t.localPosition.y;
		}
        minX += bounds.x / 2; 
        maxX -= bounds.x / 2;
        minY += bounds.y / 2; 
        maxY -= bounds.y / 2;
	}

    public void Create(GameObject[] _entities, GameObject[] _powerUps, GameObject[] _dialogs, GameObject[] _statics, GameObject[] _playerEntrance, Transform _checkPoint)
    {
        // Init runs first so that every array is set, then SetArray replaces entities, power-ups,
        // dialogs and entrances.
        Init();
        SetArray(out entities, _entities, entitiesParent);
        SetArray(out powerUps, _powerUps, powerUpsParent);
        SetArray(out dialogs, _dialogs, dialogParent);
        SetArray(out playerEntrance, _playerEntrance, gameObject);

        foreach(GameObject staticObject in _statics)
        {
            staticObject.transform.parent = staticObjectsParent.transform;
        }

        if(_checkPoint != null)
            _checkPoint.parent = transform;
        // The assignment runs even when _checkPoint is null, so a null argument clears the
        // checkpoint.
        checkPoint = _checkPoint;
        inited = true;
    }

    void SetArray<T>(out T[] roomArray, GameObject[] tempArray, GameObject parent) where T : Component
    {
        roomArray = new T[tempArray.Length];
        for (int i = 0; i < roomArray.Length; i++)
        {
            // Every element of tempArray must be non-null, because its transform is read.
            Utils.SetComponent(out roomArray[i], tempArray[i].transform);
            // Passing true keeps the object's world position when it is moved under the parent.
            tempArray[i].transform.SetParent(parent.transform, true);
        }
    }


    void OnEnable()
    {
        if(inited)
        {
            staticObjectsParent.SetActive(true);
            entitiesParent.SetActive(true);
            powerUpsParent.SetActive(true);
            ResetRoom();
            GetBorders();
            SetCam();
            if(Singleton<GameManager>.Instance.inGame)
                Singleton<AudioManager>.Instance.SwitchTo(style);
        }
    }


    void OnDisable() 
    {
        if(inited)
        {
            staticObjectsParent.SetActive(false);
            entitiesParent.SetActive(false);
            powerUpsParent.SetActive(false);
        }
    }

    public void SetCam()
    {
        // The borders are local to the room, so the room's world position is added to each.
        Cam.SetBorders(transform.position.x + minX ,transform.position.x + maxX, transform.position.y + minY, transform.position.y + maxY);
    }
    //Move player to first __entrance gameObject or to checkpoint
    public void SetPlayer(int index = 0)
    {
        // startFromCheckpoint takes effect once: it is cleared after the player is placed there.
        if (startFromCheckpoint && checkPoint)
        {
            player.transform.position = checkPoint.position;
            startFromCheckpoint = false;
        }
        else
        {
            // index must be a valid entrance; GetEntranceId returns -1 for a missing name, and
            // that value would throw here.
            player.transform.position = playerEntrance[index].position;
            if(startFromCheckpoint && !checkPoint)
            {
                Debug.LogError("Checkpoint is not set in " + name);
            }
        }
    }
    public void ResetRoom()
    {
		foreach (IResetable entity in entities)
		{
			entity.Reset();
		}
        // The highlight waits 0.1 s and applies only in-game on Casual difficulty.
        StartCoroutine(HighlightThis());
        if(Singleton<GameManager>.Instance.inGame)
            Singleton<AudioManager>.Instance.SwitchTo(style);
    }

    IEnumerator HighlightThis()
    {
       yield return new WaitForSeconds(0.1f);
       if(Singleton<GameManager>.Instance.inGame && Settings.difficulty == Difficulty.Casual)
            map.HighlightRoom(this);
    }
    public void SetRoom()
    {
		foreach (IResetable entity in entities)
		{
			entity.Set();
		}
        foreach (IResetable powerUp in powerUps)
		{
			powerUp.Set();
		}
        foreach (IResetable dialog in dialogs)
		{
			dialog.Set();
		}
    }

    public void RestartRoom()
    {
        // Fade receives both callbacks; Fade decides when the room is re-entered and the player
        // resurrected.
        Singleton<UIManager>.Instance.Fade(()=>{
            Singleton<GameManager>.Instance.GoToRoom(this);
        }, ()=> {player.Resurrect();});
    }

    void Update()
    {
        if(debug)
        {
            if(Input.GetKeyDown(KeyCode.F1))
                SetRoom();
            if(Input.GetKeyDown(KeyCode.F2))
                ResetRoom();
            if(Input.GetKeyDown(KeyCode.R))
                RestartRoom();
            if(Input.GetKeyDown(KeyCode.F10))
                GetBorders();
        }
    }

    public int GetEntranceId(string entranceName)
    {
        int id = -1;

        // Linear search: the first entrance with a matching name wins.
        for(int i = 0; i < playerEntrance.Length; i++)
        {
            if(playerEntrance[i].name == entranceName)
            {
                id = i;
                break;
            }
        }
        return id;
    }
}

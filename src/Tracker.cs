/*
 * Records which trackedObjects have been reached and keeps progress as the completed fraction.
 * Each registration is announced through the static registeredObject event. The flags are saved to
 * and restored from PlayerPrefs under Progress_ plus the array index. Awake or the first register
 * call builds the dictionary, and LoadProgress rebuilds it and re-registers the saved entries.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Alchemy;

public class RegisteredObject : UnityEvent<GameObject> { }

public class Tracker : Singleton<Tracker>
{
    public float progress;

    public static RegisteredObject registeredObject = new RegisteredObject();
    public GameObject[] trackedObjects;

    private Dictionary<GameObject, bool> trackDict = new Dictionary<GameObject, bool>();
    private bool inited;

    [SerializeField] private bool debug;

    private void Awake()
    {
        if (!inited)
            Initialize();
    }

    public void Initialize()
    {
        // Add throws on a duplicate or null entry in trackedObjects.
        trackDict.Clear();
        for (int i = 0; i < trackedObjects.Length; i++)
        {
            trackDict.Add(trackedObjects[i], false);
        }
        inited = true;
    }

    public void RegisterProgress(int index)
    {
        if (!inited)
            Initialize();

        // Relies on the keys enumerating in the order they were added, so index i is
        // trackedObjects[i], the same index that SaveProgress writes.
        RegisterProgress(trackDict.Keys.ToArray()[index]);
    }

    public void RegisterProgress(GameObject obj)
    {
        if (!inited)
            Initialize();

        if (trackDict.ContainsKey(obj))
        {
            trackDict[obj] = true;
            CalculateProgress();
            registeredObject.Invoke(obj);
            if (debug)
                Debug.Log($"{obj.name} registered. Total Progress: {(progress * 100).ToString(".0")}");
        }
        else
        {
            Debug.LogWarning($"Trying to progress with unregistered object: {obj.name}");
        }
    }

    public void SaveProgress()
    {
        for (int i = 0; i < trackedObjects.Length; i++)
        {
            PlayerPrefs.SetInt($"Progress_{i}", trackDict[trackedObjects[i]] ? 1 : 0);
        }

        PlayerPrefs.Save();
    }

    public void LoadProgress()
    {
        // Resets every flag to false first, so only entries saved as 1 end up set, and each of
        // them fires registeredObject again.
        Initialize();

        for (int i = 0; i < trackedObjects.Length; i++)
        {
            if (PlayerPrefs.HasKey($"Progress_{i}") && PlayerPrefs.GetInt($"Progress_{i}") == 1)
            {
                RegisterProgress(i);
            }
        }
    }

    public void CalculateProgress()
    {
        if (!inited)
        {
            Debug.LogWarning("Trying to calculate progress before initialization");
            return;
        }

        float count = 0;
        foreach (var item in trackDict)
        {
            if (item.Value)
                count++;
        }

        // Uses float division, so 3 of 4 gives 0.75, which is logged as 75.0. With no tracked
        // objects this is 0/0, which gives NaN.
        progress = count / trackDict.Count;
    }

    public void Update()
    {
        if (debug && Input.GetKeyDown(KeyCode.F10))
        {
            foreach (var item in trackedObjects)
            {
                RegisterProgress(item);
            }
        }
    }
}

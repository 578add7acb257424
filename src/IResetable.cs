/*
 * Contract for objects with reset and saved flags, Set and Reset calls, and an exposed transform.
 */
using UnityEngine;

public interface IResetable
{
    bool canReset { get; set; }
    bool saved { get; set; }

    void Set();
    void Reset();
    Transform objTransform { get; }
}

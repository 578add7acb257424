/*
 * Calls a callback once after a delay in seconds, using a coroutine on this singleton.
 * WaitForSeconds uses scaled time, so the delay stretches when Time.timeScale is lowered.
 */
using UnityEngine;
using System.Collections;
using Alchemy;

public class Invoker : Singleton<Invoker>
{
    public void RegisterForCallback(float time, System.Action callback)
    {
        StartCoroutine(InvokeAfter(time, callback));
    }

    private IEnumerator InvokeAfter(float time, System.Action callback)
    {
        yield return new WaitForSeconds(time);

        callback();
    }
}

/*
 * Fades a CanvasGroup in, runs callbacks while it is fully opaque, then fades it out. Callers
 * start Fade with StartCoroutine and can poll inProgress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Alchemy;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class FadePanel : MonoBehaviour
{
    [HideInInspector]
    public bool inProgress;

    public int showAdsAfter = 5;

    public float fadeSpeed = 5f;
    public float middleWaitTime = .5f;

    private CanvasGroup cGroup;

    private void Awake()
    {
        Utils.SetComponent<CanvasGroup>(out cGroup, transform, false);
    }

    public IEnumerator Fade(Action finalCallback, params Action[] callback)
    {
        inProgress = true;

        // Each frame's Lerp closes a fixed share of the remaining gap, about 8% with fadeSpeed 5
        // at 60 fps, so going from 0 to 0.95 takes about 35 frames before the alpha snaps to 1.
        while (cGroup.alpha < 0.95f)
        {
            cGroup.alpha = Mathf.Lerp(cGroup.alpha, 1, Time.deltaTime * fadeSpeed);
            yield return null;
        }

        cGroup.alpha = 1;

		if (callback != null)
		{
			foreach (var item in callback)
			{
				item();
			}
		}

        yield return new WaitForSeconds(middleWaitTime);

        while (cGroup.alpha > 0.05f)
        {
            cGroup.alpha = Mathf.Lerp(cGroup.alpha, 0, Time.deltaTime * fadeSpeed);
            yield return null;
        }

        // finalCallback runs while alpha is still just under 0.05, before it is set to 0.
        if (finalCallback != null)
            finalCallback();

        cGroup.alpha = 0;

        inProgress = false;
    }
}

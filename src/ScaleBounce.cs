/*
 * Pulses the object's scale while it is enabled: normal to large, large to small, small back to
 * normal, a pause, then again. Enabling restarts the loop, and disabling stops it and restores the
 * normal scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScaleBounce : MonoBehaviour
{
    [SerializeField]
    private Vector3 smallScale = new Vector3(1.2f, 1.2f, 1.2f);

    [SerializeField]
    private Vector3 normalScale = new Vector3(1.5f, 1.5f, 1.5f);

    [SerializeField]
    private Vector3 largeScale = new Vector3(1.7f, 1.7f, 1.7f);

    [SerializeField]
    private float bounceTime = 0.2f;

    [SerializeField]
    private float waitTime = 1f;

    void OnEnable()
    {
        StopAllCoroutines();
        StartCoroutine(bounce());
    }

    void OnDisable()
    {
        StopAllCoroutines();
        transform.localScale = normalScale;
    }

    IEnumerator bounce()
    {
        float t = 0f;
        // Clamping makes the last frame of each phase land exactly on its end scale.
        while (t < bounceTime)
        {
            t += Time.deltaTime;
            t = Mathf.Clamp(t, 0f, bounceTime);

            float tScale = t / bounceTime;
            transform.localScale = Vector3.Lerp(normalScale, largeScale, tScale);

            yield return null;
        }

        while (t > 0f)
        {
            t -= Time.deltaTime;
            t = Mathf.Clamp(t, 0f, bounceTime);

            float tScale = t / bounceTime;
            transform.localScale = Vector3.Lerp(smallScale, largeScale, tScale);

            yield return null;
        }

        while (t < bounceTime * 0.5f)
        {
            t += Time.deltaTime;
            t = Mathf.Clamp(t, 0f, bounceTime * 0.5f);

            // This phase lasts half of bounceTime, so dividing by 0.5 rescales it to 0..1; with
            // bounceTime 0.2, t 0.1 gives 1.
            float tScale = (t / bounceTime) / 0.5f;
            transform.localScale = Vector3.Lerp(smallScale, normalScale, tScale);

            yield return null;
        }

        // The pause uses unscaled time, while the phases use scaled deltaTime.
        yield return new WaitForSecondsRealtime(waitTime);

        // A fresh coroutine repeats the cycle as this one ends.
        StartCoroutine(bounce());
    }
}

/*
 * Screen-transition fader: it shows its sprite, fades it in over the given time, swaps which
 * panels are active at full opacity, then fades back out and deactivates itself.
 */
using UnityEngine;
using System.Collections;

public class AlphaView : BaseView
{
    public SpriteRenderer alphaSpriteRenderer;


    public void StartFadingAlpha (float time, GameObject[] activePanels, GameObject[] deactivePanels)
    {
        gameObject.SetActive (true);
        StartCoroutine (FadeAlpha (time, activePanels, deactivePanels));
    }

    IEnumerator FadeAlpha (float time, GameObject[] activeObjects, GameObject[] deactiveObjects)
    {
        gameObject.SetActive (true);
        float i = 0.0f;
        // Progress per second. For example, time 0.5 gives rate 2, so each fade lasts about half a
        // second of frames. A time of 0 makes rate infinite, so each fade completes on its first
        // frame.
        float rate = 1.0f / time;
        Color alphaColor = alphaSpriteRenderer.color;
        while (i < 1.0f) {
            i += rate * Time.deltaTime;
            alphaColor.a = Mathf.Lerp (0.0f, 1.0f, i);
            alphaSpriteRenderer.color = alphaColor;
            yield return 0;
        }
        // The panels are swapped only after the first loop, when the clamped Lerp has put alpha at
        // 1, so the change happens behind a fully opaque sprite.
        foreach (GameObject e in activeObjects) {
            e.SetActive (true);
        }
        foreach (GameObject e in deactiveObjects) {
            e.SetActive (false);
        }
        i = 0.0f;
        while (i < 1.0f) {
            i += rate * Time.deltaTime;
            alphaColor.a = Mathf.Lerp (1.0f, 0.0f, i);
            alphaSpriteRenderer.color = alphaColor;
            yield return 0;
        }
        gameObject.SetActive (false);
    }
}

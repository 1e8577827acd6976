/*
 * Covers the screen with a white image that fades out. Initialize must be called first: it finds
 * the child Image and makes it transparent and click-through. FadeOut cancels any running fade,
 * shows the image opaque and blocking input, waits two seconds, then fades it out over the
 * duration.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class VuforiaFadeOut : MonoBehaviour
{
    private Image image;
    private Color startColor;

    public void Initialize()
    {
        image = GetComponentInChildren<Image> ();
        image.raycastTarget = false;
        startColor = Color.white;
        image.color = new Color(startColor.r, startColor.g, startColor.b, 0f);
    }

    public void FadeOut(float duration = 1.5f)
    {
        // Stops an earlier fade so that two loops never write the colour at the same time.
        StopAllCoroutines ();
        StartCoroutine ("DoFadeOut", duration);
    }

    private IEnumerator DoFadeOut(float duration)
    {
        image.raycastTarget = true;
        image.color = startColor;
        yield return new WaitForSeconds (2);

        float currentPercentage = 0f;
        float lapsedTime = 0f;

        // Color.Lerp clamps its factor to 1, so the alpha reaches 0 and the loop ends, after which
        // input passes through again.
        while (image.color.a > 0.01f)
        {
            lapsedTime += Time.deltaTime;
            currentPercentage = lapsedTime / duration;
            image.color = Color.Lerp (startColor, new Color (startColor.r, startColor.g, startColor.b, 0f), currentPercentage);
            yield return null;
        }
        image.raycastTarget = false;
    }
}

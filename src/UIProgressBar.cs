/*
 * Resizes a fill rect against a reference rect to show progress and fades both images together;
 * Init caches the images and hides them at once, so it must run first.
 */
using UnityEngine;
using SVGImporter;

public class UIProgressBar : UIElement {
    private SVGImage barReferenceImage;
    private SVGImage barTransformImage;

    public RectTransform barReference;
    public RectTransform barTransform;

    public void Init() {
        barReferenceImage = barReference.GetComponent<SVGImage>();
        barTransformImage = barTransform.GetComponent<SVGImage>();

        DoAlphaAnimation(0f, 0f);
    }

    public void DoAlphaAnimation(float alphaTarget, float time) {
        barReferenceImage.CrossFadeAlpha(alphaTarget, time, true);
        barTransformImage.CrossFadeAlpha(alphaTarget, time, true);
    }

    public void Reset() {
        barTransform.sizeDelta = new Vector2(0, barReference.sizeDelta.y);
    }

    // ratio between 0.0f and 1.0f
    public void SetProgress(float ratio) {
        // Zero leaves the width unchanged; Reset empties the bar.
        if (ratio != 0) {
            // Reference width 200 with ratio 0.25 gives 50.
            float width = barReference.sizeDelta.x * ratio;

            barTransform.sizeDelta = new Vector2(width, (float)barReference.sizeDelta.y);
        }
    }
}

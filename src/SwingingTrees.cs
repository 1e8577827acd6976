/*
 * Swings every child of this object back and forth together, between +5° and −5° around z, with
 * 2.5 s eased rotations. Each swing ends by starting the opposite swing.
 */
using UnityEngine;
using DG.Tweening;

public class SwingingTrees : MonoBehaviour {
    private const float maxRotation = 5f;
    private Sequence swingingTreesSequence;

    private void Start() {
        RotateLeft();
    }

    private void RotateLeft() {
        Vector3 endRotation = new Vector3(0f, 0f, maxRotation);
        DoRotate(endRotation, RotateRight);
    }

    private void RotateRight() {
        Vector3 endRotation = new Vector3(0f, 0f, -maxRotation);
        DoRotate(endRotation, RotateLeft);
    }

    /// <summary>
    /// All child rotations are joined so they run at once; the callback is appended so the next
    /// swing starts only after they all finish.
    /// </summary>
    private void DoRotate(Vector3 endRotation, TweenCallback callback) {
        swingingTreesSequence = DOTween.Sequence();

        foreach (Transform tree in transform) {
            swingingTreesSequence.Join(tree.DORotate(endRotation, 2.5f).SetEase(Ease.InOutSine));
        }

        swingingTreesSequence.AppendCallback(callback);
        swingingTreesSequence.Play();
    }

    private void OnDestroy() {
        // Kills only the swing running at that moment, so no further callback is reached.
        swingingTreesSequence.Kill();
    }
}

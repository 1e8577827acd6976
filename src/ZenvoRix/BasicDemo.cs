/*
 * Runs two DOTween animations for a demo scene, an endless shake on the autopainter and a toggled
 * spin on the model, and has a back button that returns to the parent scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ZenvoRix
{
    public class BasicDemo : MonoBehaviour
    {
        [SerializeField]
        private Painting drawer;
        [SerializeField]
        private Transform autopainter;
        [SerializeField]
        private Transform model;
        private bool isRotating = false;
        private void Start()
        {
            OnShakeComplete();
        }
        void OnShakeComplete()
        {
            // Shakes for 100 seconds at strength 25, then the completion callback calls this
            // method again, so the shake never ends.
            autopainter.DOShakeRotation(100, 25, 1, 90).OnComplete(OnShakeComplete).SetEase(Ease.Linear);
        }
        public void OnBackButton()
        {
            SceneLoader.LoadScene("ParentScene");
        }

        public void OnRotatePress()
        {
            isRotating = !isRotating;

            if (isRotating)
            {
                model.DORotate(new Vector3(0, 360, 0), 5, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
            }
            else
            {
                // Kills the model's tweens and leaves it at whatever angle it had reached.
                model.DOKill();
            }
        }
    }
}

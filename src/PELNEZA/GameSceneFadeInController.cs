/*
 * Plays the scene's fade-in tween on Start, showing the native spinner before it and hiding the
 * spinner when the tween finishes. Both spinner calls only run while the multiplatform manager is
 * available.
 */
using PELNEZA;
using LanvoRix;
using Tweening;
using UnityEngine;

namespace PELNEZA {
    public class GameSceneFadeInController : MonoBehaviour
    {
        [SerializeField]
        private Tweener _fadeInTweener;

        protected void Start()
        {
            if (Singleton<MultiplatformManager>.IsAvailable)
            {
                Singleton<MultiplatformManager>.Instance.NativeBindings.ShowSpinner();
            }

            _fadeInTweener.FinishedPlaying += OnTweenerFinished;
            _fadeInTweener.Play();
        }

        private void OnTweenerFinished(Tweener tweener)
        {
            // Unsubscribing keeps later plays of the same tweener from hiding the spinner again.
            tweener.FinishedPlaying -= OnTweenerFinished;

            if (Singleton<MultiplatformManager>.IsAvailable)
            {
                Singleton<MultiplatformManager>.Instance.NativeBindings.HideSpinner();
            }
        }
    }
}

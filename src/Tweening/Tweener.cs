using UnityEngine;

namespace Tweening
{
    /// <summary>
    /// Plays an animation of the object's scale, from its start to its end over a duration, or
    /// back; it tells its listeners when a playback reaches its end.
    /// </summary>
    public class Tweener : MonoBehaviour
    {
        public delegate void FinishedPlayingEventHandler(Tweener tweener);

        public event FinishedPlayingEventHandler FinishedPlaying;

        [SerializeField] private float _duration = 0.25f;
        [SerializeField] private Vector3 _fromScale = Vector3.one;
        [SerializeField] private Vector3 _toScale = Vector3.one;

        private float _progress;

        public bool IsPlaying { get; private set; }

        public bool IsPlaybackReversed { get; private set; }

        public void Play()
        {
            IsPlaybackReversed = false;
            IsPlaying = true;
        }

        public void PlayReverse()
        {
            IsPlaybackReversed = true;
            IsPlaying = true;
        }

        public void Stop()
        {
            IsPlaying = false;
        }

        /// <summary>
        /// Puts the animation at the start of a playback: its beginning, or with reverse its end.
        /// </summary>
        public void Reset(bool reverse = false)
        {
            Apply(reverse ? 1f : 0f);
        }

        public void StopAndReset(bool reverse)
        {
            Stop();
            Reset(reverse);
        }

        private void Update()
        {
            if (!IsPlaying)
                return;

            var step = _duration > 0f ? Time.deltaTime / _duration : 1f;
            Apply(Mathf.Clamp01(_progress + (IsPlaybackReversed ? -step : step)));
            if (_progress == (IsPlaybackReversed ? 0f : 1f))
            {
                IsPlaying = false;
                if (FinishedPlaying != null)
                    FinishedPlaying(this);
            }
        }

        private void Apply(float progress)
        {
            _progress = progress;
            transform.localScale = Vector3.Lerp(_fromScale, _toScale, progress);
        }
    }
}

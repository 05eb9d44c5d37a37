/*
 * Cycles through its sprite array at framesPerSecond, driven by a time counter that Update
 * advances each frame, and freezes on the current frame while stopped.
 */
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Shows its sprites one after another on its object's sprite renderer, until stopped.
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer))]
    public class AnimatedSprite : MonoBehaviour
    {
        public Sprite[] sprites = new Sprite[0];
        public float framesPerSecond = 10f;

        private float _time;
        /// <summary>
        /// While true, the time counter stops advancing, so Play resumes from the same frame.
        /// </summary>
        private bool _stopped;

        public void Play()
        {
            _stopped = false;
        }

        public void Stop()
        {
            _stopped = true;
        }

        public void ReplaceSprites(Sprite[] newSprites)
        {
            sprites = newSprites;
            _time = 0;
            // Resets the time and updates at once, so the new first frame shows immediately unless
            // the sprite is stopped.
            Update();
        }

        private void Update()
        {
            if (_stopped)
                return;
            _time += Time.deltaTime;
            if (sprites.Length > 0)
                GetComponent<SpriteRenderer>().sprite = sprites[(int)(_time * framesPerSecond) % sprites.Length];
        }
    }
}

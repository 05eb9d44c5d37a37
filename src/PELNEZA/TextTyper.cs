/*
 * Each frame reveals more of the Text's content at _charactersPerSecond and writes the visible
 * prefix back. Text set by other code is noticed because it no longer equals the typed prefix, and
 * typing restarts on it. TypingFinishedEvent fires when the last character appears or when
 * FinishTyping is called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA
{
    /// <summary>
    /// Types the text set into the Text beside it letter by letter, and tells when all is shown.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class TextTyper : MonoBehaviour
    {
        public delegate void TypingFinishedEventHandler(TextTyper textTyper);

        public event TypingFinishedEventHandler TypingFinishedEvent;

        [SerializeField] private float _charactersPerSecond = 40f;

        private string _fullText = string.Empty;
        /// <summary>
        /// A fractional count of shown characters; at 40 per second, a 0.1 s frame adds 4.
        /// </summary>
        private float _typed;

        public bool IsShowingFullText { get { return _typed >= _fullText.Length; } }

        private Text Text { get { return GetComponent<Text>(); } }

        private string TypedText { get { return _fullText.Substring(0, Mathf.Min(_fullText.Length, (int)_typed)); } }

        private void Update()
        {
            // This component's own writes always equal TypedText, so only text set from outside
            // restarts typing.
            if (Text.text != TypedText)
            {
                _fullText = Text.text;
                _typed = 0f;
            }
            // Empty text counts as fully shown at once, so it raises no event.
            if (IsShowingFullText)
                return;
            _typed += Time.deltaTime * _charactersPerSecond;
            Text.text = TypedText;
            if (IsShowingFullText && TypingFinishedEvent != null)
                TypingFinishedEvent(this);
        }

        public void FinishTyping()
        {
            _typed = _fullText.Length;
            Text.text = _fullText;
            // Fires on every call, even when the text was already fully shown.
            if (TypingFinishedEvent != null)
                TypingFinishedEvent(this);
        }
    }
}

/*
 * Plays one character message in the delivery intro. A tween brings the entry in, then the message
 * is typed out, and AnimationFinishedEvent fires once typing ends. Hide plays the same tween in
 * reverse and fires the event when it finishes. Handlers are added just before each phase and
 * removed when it ends or is stopped, so a stopped or skipped phase does not report later.
 */
using IXBERO.Core;
using Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZAFestivalSystem {
    public class FestivalDeliveryCharacterMessageView : MonoBehaviour {

        public delegate void AnimationFinishedEventHandler(FestivalDeliveryCharacterMessageView deliveryCharacterMessageView);
        public event AnimationFinishedEventHandler AnimationFinishedEvent;

        [SerializeField]
        private UnityEngine.UI.Image _characterImage;
        [SerializeField]
        private LocalizedText _characterName;
        [SerializeField]
        private LocalizedText _messageLabel;
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private Tweener _tweener;
        [SerializeField]
        private PELNEZA.TextTyper _textTyper;

        /// <summary>
        /// Full text for the label, held back until the show tween ends so the label stays empty
        /// while the entry appears.
        /// </summary>
        private PELNEZA.Translation.ILocalizedString _message;

        private void FireAnimationFinishedEvent() {
            if (AnimationFinishedEvent != null) {
                AnimationFinishedEvent(this);
            }
        }

        /// <summary>
        /// Removes its handlers from the tweener and typer so neither calls back into a destroyed
        /// view.
        /// </summary>
        private void OnDestroy() {
            if (_tweener != null) {
                _tweener.FinishedPlaying -= OnShowTweenerFinishedPlaying;
                _tweener.FinishedPlaying -= OnHideTweenerFinishedPlaying;
                _tweener = null;
            }

            if (_textTyper != null) {
                _textTyper.TypingFinishedEvent -= OnTypingFinished;
                _textTyper = null;
            }
        }

        /// <summary>
        /// Must run before Show. It stores the message, sets the portrait, name and currency icon,
        /// and blanks the label. It then stops any running phase and resets the tween to its start.
        /// </summary>
        public void Init(FestivalCharacterType characterType, PELNEZA.Translation.ILocalizedString message, FestivalCurrencyType currency) {
            _message = message;

            FestivalCharacter character = SingletonMonobehaviour<FestivalCharacterAssetCollection>.Instance.GetAsset(characterType);
            _characterImage.sprite = character.CharacterSprite;
            _characterName.LocalizedString = character.ColoredCharacterNameWithColonSpace;
            _icon.sprite = SingletonMonobehaviour<FestivalCurrencyAssetCollection>.Instance.GetAsset(currency);

            _messageLabel.LocalizedString = PELNEZA.Translation.Localization.EmptyLocalizedString;

            StopAnimations();
            _tweener.Reset(reverse: false);
        }

        /// <summary>
        /// Jumps to the end state. It removes the tween handlers and stops and resets the tween,
        /// passing the opposite of its current direction. It puts the full message in place and
        /// completes typing after removing the typing handler. It then fires AnimationFinishedEvent
        /// itself, even if nothing was playing, because the handlers that would have fired it are
        /// gone.
        /// </summary>
        public void SkipAnimations() {
            if (_tweener.IsPlaying) {
                _tweener.FinishedPlaying -= OnShowTweenerFinishedPlaying;
                _tweener.FinishedPlaying -= OnHideTweenerFinishedPlaying;
                _tweener.StopAndReset(!_tweener.IsPlaybackReversed);
            }
            if (_messageLabel.LocalizedString != _message) {
                _messageLabel.LocalizedString = _message;
            }
            if (!_textTyper.IsShowingFullText) {
                _textTyper.TypingFinishedEvent -= OnTypingFinished;
                _textTyper.FinishTyping();
            }
            FireAnimationFinishedEvent();
        }

        public void Show() {
            StopAnimations();
            _tweener.FinishedPlaying += OnShowTweenerFinishedPlaying;
            _tweener.Play();
        }

        public void Hide() {
            StopAnimations();
            _tweener.FinishedPlaying += OnHideTweenerFinishedPlaying;
            _tweener.PlayReverse();
        }

        public bool IsPlayingHideAnimation => IsPlayingAnimation && _tweener.IsPlaybackReversed;
        /// <summary>
        /// True while the tween runs or while the typer has not yet shown the whole label.
        /// </summary>
        public bool IsPlayingAnimation => _tweener.IsPlaying || !_textTyper.IsShowingFullText;

        private void StopAnimations() {
            if (_tweener.IsPlaying) {
                _tweener.FinishedPlaying -= OnShowTweenerFinishedPlaying;
                _tweener.FinishedPlaying -= OnHideTweenerFinishedPlaying;
                _tweener.Stop();
            }

            if (!_textTyper.IsShowingFullText) {
                _textTyper.TypingFinishedEvent -= OnTypingFinished;
            }
        }

        /// <summary>
        /// The typing handler is attached before the label receives the message, so the end of
        /// typing that text reaches OnTypingFinished.
        /// </summary>
        private void OnShowTweenerFinishedPlaying(Tweener tweener) {
            tweener.FinishedPlaying -= OnShowTweenerFinishedPlaying;
            _textTyper.TypingFinishedEvent += OnTypingFinished;
            _messageLabel.LocalizedString = _message;
        }

        private void OnTypingFinished(PELNEZA.TextTyper textTyper) {
            textTyper.TypingFinishedEvent -= OnTypingFinished;
            FireAnimationFinishedEvent();
        }

        /// <summary>
        /// A hide finishes with the tween alone; no typing phase follows it.
        /// </summary>
        private void OnHideTweenerFinishedPlaying(Tweener tweener) {
            tweener.FinishedPlaying -= OnHideTweenerFinishedPlaying;
            FireAnimationFinishedEvent();
        }
    }
}

/*
 * Switches a button between two looks, interactable and not. Each look has a button sprite, a text
 * colour and an outline colour. Setting Interactable stores the flag, passes it to the Unity
 * Button and repaints. ExecuteInEditMode lets the script run in the editor as well. In this class
 * the look is reapplied only through the setter, so changing the serialized flag alone does not
 * repaint.
 */
using UnityEngine;
using UnityEngine.UI;
using PELNEZA.Translation;

namespace PELNEZA
{
    /// <summary>
    /// A class with highlightable/loweighlightable states.
    /// </summary>
    [ExecuteInEditMode]
    public class InteractableButton : MonoBehaviour
    {
        #pragma warning disable 0649
        #region Inspector
        [SerializeField]
        private Image     _image;
        [SerializeField]
        private Button    _button;
        [SerializeField]
        private LocalizedText _text;
        [SerializeField]
        private Shadow _textShadow;
        [SerializeField]
        private Shadow _iconShadow;

        [SerializeField]
        [Space(8)]
        private Sprite _interactableButtonSprite;
        [SerializeField]
        private Color _interactableTextColor;
        [SerializeField]
        private Color _interactableTextOutlineColor;

        [SerializeField]
        [Space(8)]
        private Sprite _nonInteractableButtonSprite;
        [SerializeField]
        private Color _nonInteractableTextColor;
        [SerializeField]
        private Color _nonInteractableTextOutlineColor;

        [SerializeField]
        private bool _interactable;

        #endregion
        #pragma warning restore 0649

        public bool Interactable
        {
            get
            {
                return _interactable;
            }
            set
            {
                _interactable = value;
                // Unlike the visuals below, _button has no null check, so it must be assigned
                // before this setter is used.
                _button.interactable = value;
                UpdateLook();
            }
        }

        public void SetText(ILocalizedString text)
        {
            // Changes only the text. The colours are left to UpdateLook.
            _text.LocalizedString = text;
        }

        private void UpdateLook()
        {
            // Each visual part is optional. A null part is skipped, and the rest still update.
            if (_image != null)
            {
                _image.sprite = _interactable ? _interactableButtonSprite : _nonInteractableButtonSprite;
            }
            if (_text != null)
            {
                _text.TextField.color = _interactable ? _interactableTextColor : _nonInteractableTextColor;
            }

            // The text shadow and the icon shadow use the same outline colour pair.
            if (_textShadow != null)
                _textShadow.effectColor = _interactable ? _interactableTextOutlineColor : _nonInteractableTextOutlineColor;
            if (_iconShadow != null)
                _iconShadow.effectColor = _interactable ? _interactableTextOutlineColor : _nonInteractableTextOutlineColor;
        }
    }
}

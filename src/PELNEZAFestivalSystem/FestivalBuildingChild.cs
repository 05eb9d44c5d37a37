/*
 * Controls one part of a festival building: its visibility, its animations and linked characters,
 * and its broken-down look. Two flags carry state between calls. _isAnimating records whether
 * animations should run and survives HideBuilding, so ShowBuilding can restart them. _isBrokenDown
 * blocks StartAnimating until Repair clears it. Floor sprites are the inverse of the building:
 * they are shown while it is hidden. The parent building orders these parts by
 * MinConstructionCompletionPercentage during construction and finds them by Type to break down or
 * repair.
 */
using IXBERO.Core;
using IXBERO.Scheduling;
using UnityEngine;
using Tweening;
using UnityEngine.Rendering;
using PELNEZA;
using PELNEZAEnums;

namespace PELNEZAFestivalSystem
{
    public class FestivalBuildingChild : MonoBehaviour
    {
        [SerializeField]
        private FestivalBuildingChildType _type;
        [SerializeField, Tooltip("Optional")]
        private AnimatedSprite[] _buildingAnimations;
        [SerializeField, Tooltip("Optional")]
        private Tweener[] _buildingTweeners;
        [SerializeField, Tooltip("Optional")]
        private SpriteRenderer[] _spriteRenderers;
        [SerializeField, Tooltip("Optional")]
        private AnimatedSprite[] _buildingCharacterAnimations;
        /// <summary>
        /// Shown while the child is hidden, and hidden while it is shown.
        /// </summary>
        [SerializeField]
        private SpriteRenderer[] _floorSprites;
        /// <summary>
        /// Fraction of construction time, from 0 to 1, after which the parent reveals this child;
        /// 0.5 means halfway through.
        /// </summary>
        [SerializeField]
        [Range(0, 1)]
        private float _minConstructionCompletionPercentage;

        private bool _isAnimating;
        private bool _isBrokenDown;

        /// <summary>
        /// StopAnimating also hides the linked characters, so both branches leave them hidden.
        /// Because _isAnimating ends false, a later ShowBuilding does not restart the animation.
        /// </summary>
        public void BreakDown()
        {
            _isBrokenDown = true;
            if (_isAnimating)
            {
                StopAnimating();
            }
            else
            {
                ShowLinkedCharacters(false);
            }

            for (int i = 0, iEnd = _spriteRenderers.Length; i < iEnd; i++)
            {
                _spriteRenderers[i].material = SingletonMonobehaviour<MaterialAssetCollection>.Instance.GetAsset(MaterialType.SpriteGreyScale);
            }
        }

        public void Repair()
        {
            // The flag is cleared before StartAnimating, which would otherwise return at once.
            _isBrokenDown = false;
            if (!_isAnimating)
            {
                StartAnimating();
            }
            else
            {
                ShowLinkedCharacters(true);
            }

            for (int i = 0, iEnd = _spriteRenderers.Length; i < iEnd; i++)
            {
                _spriteRenderers[i].material = SingletonMonobehaviour<MaterialAssetCollection>.Instance.GetAsset(MaterialType.SpriteTransparent);
            }
        }

        public void ShowBuilding()
        {
            gameObject.SetActive(true);
            for (int i = 0, iEnd = _floorSprites.Length; i < iEnd; i++)
            {
                _floorSprites[i].gameObject.SetActive(false);
            }

            // Animation resumes only if it was running before hiding and the child is not broken.
            // Otherwise the characters are shown only when the child is not broken.
            if (_isAnimating && !_isBrokenDown)
            {
                StartAnimating();
            }
            else
            {
                ShowLinkedCharacters(!_isBrokenDown);
            }
        }

        public void HideBuilding()
        {
            if (_isAnimating)
            {
                StopAnimating();
                // The flag stays set so ShowBuilding starts the animations again.
                _isAnimating = true;
            }
            else
            {
                ShowLinkedCharacters(false);
            }

            gameObject.SetActive(false);
            for (int i = 0, iEnd = _floorSprites.Length; i < iEnd; i++)
            {
                _floorSprites[i].gameObject.SetActive(true);
            }
        }

        public void StartAnimating()
        {
            // The object must be active, so ShowBuilding has to run first. Tweeners that are
            // already playing are left running rather than restarted.
            if (_isBrokenDown || !gameObject.activeSelf)
            {
                return;
            }

            var buildingAnimationLength = _buildingAnimations.Length;
            for (int i = 0; i < buildingAnimationLength; i++)
            {
                _buildingAnimations[i].Play();
            }

            buildingAnimationLength = _buildingTweeners.Length;
            for (int i = 0; i < buildingAnimationLength; i++)
            {
                var buildingAnimation = _buildingTweeners[i];
                if (!buildingAnimation.IsPlaying)
                {
                    buildingAnimation.Play();
                }
            }

            ShowLinkedCharacters(true);
            _isAnimating = true;
        }

        /// <summary>
        /// Leaves _isAnimating false; HideBuilding sets it back when it only hides the child.
        /// </summary>
        public void StopAnimating()
        {
            var buildingAnimationLength = _buildingAnimations.Length;
            for (int i = 0; i < buildingAnimationLength; i++)
            {
                _buildingAnimations[i].Stop();
            }

            buildingAnimationLength = _buildingTweeners.Length;
            for (int i = 0; i < buildingAnimationLength; i++)
            {
                Tweener buildingAnimation = _buildingTweeners[i];
                if (buildingAnimation.IsPlaying)
                {
                    buildingAnimation.Stop();
                    buildingAnimation.Reset(false);
                }
            }

            ShowLinkedCharacters(false);
            _isAnimating = false;
        }

        /// <summary>
        /// Hiding only deactivates the characters; showing also plays them.
        /// </summary>
        private void ShowLinkedCharacters(bool show)
        {
            for (int i = 0, iEnd = _buildingCharacterAnimations.Length; i < iEnd; i++)
            {
                var animation = _buildingCharacterAnimations[i];
                animation.gameObject.SetActive(show);
                if (show)
                {
                    animation.Play();
                }
            }
        }

        public float MinConstructionCompletionPercentage { get { return _minConstructionCompletionPercentage; } }

        public FestivalBuildingChildType Type { get { return _type; } }
    }
}

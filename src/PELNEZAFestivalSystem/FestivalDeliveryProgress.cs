/*
 * Drives a row of reward stars, one per delivery number. Their sprites mark deliveries as done,
 * current or still open, and their tweeners animate the current star when its delivery is
 * complete. Init must run first: it picks the current star from the delivery number, sets earlier
 * stars to done and later ones to open, and stops their animations. UpdateProgress then marks the
 * current star ready and MarkStarAsDone marks it done, and both start or stop its animation from
 * the completion fraction.
 */
using System;
using IXBERO.Core;
using Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZAFestivalSystem
{
    public class FestivalDeliveryProgress : MonoBehaviour
    {
        /// <summary>
        /// Pairs a star image with the tweener that animates it; both are assigned in the
        /// inspector.
        /// </summary>
        [Serializable]
        public class DeliveryProgressItem
        {
            [SerializeField]
            private Tweener _starTweener = null;

            [SerializeField]
            private Image _rewardStar = null;

            public Tweener StarTweener
            {
                get
                {
                    return _starTweener;
                }
            }

            public Image RewardStar
            {
                get
                {
                    return _rewardStar;
                }
            }
        }

        [SerializeField]
        private DeliveryProgressItem[] _deliveryProgressItems = null;

        private DeliveryProgressItem _currentDeliveryProgressItem;

        public void Init(int deliveryNumber, float deliveryCompletionPercentage)
        {
            // Delivery numbers start at 1. For example, delivery 3 with five stars gives index 2:
            // stars 0 and 1 get the done sprite, star 2 becomes current, and stars 3 and 4 get the
            // open sprite. Out-of-range numbers log an error and leave the stars and the current
            // item unchanged.
            int index = deliveryNumber - 1;
            if (index < 0 || index >= _deliveryProgressItems.Length)
            {
                Debug.LogErrorFormat("Missing DeliveryProgressItem for delivery number {0}", deliveryNumber);
                return;
            }

            FestivalUIAssetCollection uiAssetCollection = FestivalUIAssetCollection.Instance;

            DeliveryProgressItem item = null;

            Sprite doneSprite = uiAssetCollection.GetAsset(FestivalUISpriteType.ProgressBarStarDone);
            for (int i = 0; i < index; i++)
            {
                item = _deliveryProgressItems[i];
                item.RewardStar.sprite = doneSprite;

                if (item.StarTweener.IsPlaying)
                {
                    item.StarTweener.Stop();
                    // Any playing tweener on a non-current star is stopped and reset, so after
                    // Init only the current star can be animating.
                    item.StarTweener.Reset(false);
                }
            }

            Sprite openSprite = uiAssetCollection.GetAsset(FestivalUISpriteType.ProgressBarStarOpen);
            for (int i = index + 1, count = _deliveryProgressItems.Length; i < count; i++)
            {
                item = _deliveryProgressItems[i];
                item.RewardStar.sprite = openSprite;

                if (item.StarTweener.IsPlaying)
                {
                    item.StarTweener.Stop();
                    item.StarTweener.Reset(false);
                }
            }

            _currentDeliveryProgressItem = _deliveryProgressItems[index];

            UpdateProgress(deliveryCompletionPercentage);
        }

        public void UpdateProgress(float deliveryCompletionPercentage)
        {
            // Both public updates log an error and do nothing until Init has selected a current
            // star.
            if (_deliveryProgressItems == null || _currentDeliveryProgressItem == null)
            {
                Debug.LogError("Did you forget to call Init?");
                return;
            }

            _currentDeliveryProgressItem.RewardStar.sprite = FestivalUIAssetCollection.Instance.GetAsset(FestivalUISpriteType.ProgressBarStarReady);

            UpdateStarTweener(deliveryCompletionPercentage);
        }

        public void MarkStarAsDone(float deliveryCompletionPercentage)
        {
            if (_deliveryProgressItems == null || _currentDeliveryProgressItem == null)
            {
                Debug.LogError("Did you forget to call Init?");
                return;
            }

            _currentDeliveryProgressItem.RewardStar.sprite = FestivalUIAssetCollection.Instance.GetAsset(FestivalUISpriteType.ProgressBarStarDone);

            UpdateStarTweener(deliveryCompletionPercentage);
        }

        private void UpdateStarTweener(float deliveryCompletionPercentage)
        {
            // The value is read as a fraction, so only about 1 starts the animation, and an
            // animation already playing is not restarted. A lower value, for example 0.6, stops
            // and resets the tweener.
            if (Mathf.Approximately(deliveryCompletionPercentage, 1f))
            {
                if (!_currentDeliveryProgressItem.StarTweener.IsPlaying)
                {
                    _currentDeliveryProgressItem.StarTweener.Play();
                }
            }
            else
            {
                if (_currentDeliveryProgressItem.StarTweener.IsPlaying)
                {
                    _currentDeliveryProgressItem.StarTweener.Stop();
                    _currentDeliveryProgressItem.StarTweener.Reset(false);
                }
            }
        }

    }
}

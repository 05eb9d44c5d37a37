/*
 * Shows the icon of the given festival currency and plays the tween. When the tween reports it has
 * finished, the object unhooks its handler, raises FinishedPlayingEvent with itself and destroys
 * its game object, so an instance is never reused after it lands.
 */
using IXBERO.Core;
using Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// One unit of festival profit flying from a building into the wallet; it is gone once landed.
    /// </summary>
    public class FlyingFestivalProfit : MonoBehaviour
    {
        public delegate void FinishedPlayingEventHandler(FlyingFestivalProfit flyingFestivalProfit);

        public event FinishedPlayingEventHandler FinishedPlayingEvent;

        [SerializeField] private Image _icon;
        [SerializeField] private Tweener _tweener;

        public void PlayAnimation(FestivalCurrency currency)
        {
            _icon.sprite = SingletonMonobehaviour<FestivalCurrencyAssetCollection>.Instance.GetAsset(currency);
            _tweener.FinishedPlaying += OnFinishedPlaying;
            _tweener.Play();
        }

        private void OnFinishedPlaying(Tweener tweener)
        {
            tweener.FinishedPlaying -= OnFinishedPlaying;
            // Listeners are told before Destroy is called, so they still get a live object to
            // read.
            if (FinishedPlayingEvent != null)
                FinishedPlayingEvent(this);
            Destroy(gameObject);
        }
    }
}

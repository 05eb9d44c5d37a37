/*
 * Holds the tab view and the screens assigned in the Unity inspector, and passes tab and video
 * clicks on to the popup's state and requests.
 */
using UnityEngine;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// The festival popup's tabs and their screens; a tab without a screen stays off.
    /// </summary>
    public class FestivalPopupView : PopupBaseView
    {
        [SerializeField] private TabView _tabView;
        [SerializeField] private DeliveryContent _deliveryContent;
        [SerializeField] private ExchangeContent _exchangeContent;

        public TabView TabView { get { return _tabView; } }

        /// <summary>
        /// Tabs other than Delivery and Exchange have no screen here, so FestivalPopupState
        /// switches them off.
        /// </summary>
        public BaseContent GetContent(FestivalPopupTab tab)
        {
            switch (tab)
            {
                case FestivalPopupTab.Delivery: return _deliveryContent;
                case FestivalPopupTab.Exchange: return _exchangeContent;
                default: return null;
            }
        }

        /// <summary>
        /// The clicked index is cast to a tab, and State must be a FestivalPopupState.
        /// </summary>
        public void OnTabClicked(int tab)
        {
            ((FestivalPopupState)State).OpenTab((FestivalPopupTab)tab);
        }

        /// <summary>
        /// Goes through FestivalPopupRequest.DoRequestIfAvailable instead of opening a tab in this
        /// popup.
        /// </summary>
        public void OnWatchVideoClicked()
        {
            FestivalPopupRequest.DoRequestIfAvailable(FestivalPopupTab.WatchVideo);
        }
    }
}

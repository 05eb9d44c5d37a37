/*
 * Opens the festival popup for the festival carried by the request, with a ContentManager over the
 * view's tabs. A tab is switched on only if the view has a screen for it and IsTabAvailable allows
 * it for the current phase. After that the requested tab opens. Closing cleans the ContentManager
 * before the base close runs.
 */
namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// The festival popup: a tab for each festival screen, of which those the current phase has
    /// are on.
    /// </summary>
    public class FestivalPopupState : PopupBaseState
    {
        private ContentManager _contentManager;

        public Festival Festival { get; private set; }

        public override void OpenPopup(PopupRequest request)
        {
            base.OpenPopup(request);
            var festivalRequest = (FestivalPopupRequest)request;
            Festival = festivalRequest.Festival;
            var view = (FestivalPopupView)View;
            // Tab indices are cast to FestivalPopupTab, and every screen is given a param carrying
            // this festival.
            _contentManager = new ContentManager(view.TabView, view, index => view.GetContent((FestivalPopupTab)index),
                index => new ContentParams(new FestivalContentParam(Festival)));
            // Tab states are set before OpenContent, so the opening screen sees the final set.
            for (int i = 0; i < _contentManager.TotalTabAmount(); i++)
                _contentManager.SetTabActive(i, view.GetContent((FestivalPopupTab)i) != null && IsTabAvailable(Festival, (FestivalPopupTab)i));
            _contentManager.OpenContent((int)festivalRequest.Tab);
        }

        public override void ClosePopup(System.Action callback, bool animate, bool synchronous)
        {
            if (_contentManager != null)
            {
                // The field is cleared before Clean, so a close reached again during Clean finds
                // nothing left to clean.
                var contentManager = _contentManager;
                _contentManager = null;
                contentManager.Clean();
            }

            base.ClosePopup(callback, animate, synchronous);
        }

        public void OpenTab(FestivalPopupTab tab)
        {
            _contentManager.OpenContent((int)tab);
        }

        /// <summary>
        /// Delivery depends on DeliveryContent, Exchange needs an exchange activity in the current
        /// phase, and every other tab is always available.
        /// </summary>
        public static bool IsTabAvailable(Festival festival, FestivalPopupTab tab)
        {
            switch (tab)
            {
                case FestivalPopupTab.Delivery: return DeliveryContent.CanContentBeActive(festival);
                case FestivalPopupTab.Exchange: return festival.CurrentPhase.GetFirstActivity<FestivalCurrenciesExchange>() != null;
                default: return true;
            }
        }
    }
}

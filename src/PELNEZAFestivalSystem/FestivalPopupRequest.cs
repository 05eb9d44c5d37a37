using IXBERO.Core;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// Opens the festival popup on one of its tabs.
    /// </summary>
    public class FestivalPopupRequest : PopupRequest
    {
        public FestivalPopupRequest(Festival festival, FestivalPopupTab tab) : base(typeof(FestivalPopupState), true)
        {
            Festival = festival;
            Tab = tab;
        }

        public Festival Festival { get; private set; }

        public FestivalPopupTab Tab { get; private set; }

        public override bool IsValid
        {
            get { return Festival.IsActive; }
        }

        /// <summary>
        /// Requests the popup while a festival is active and its phase has the tab; returns whether
        /// a request was made. The WatchVideo tab is the video reward popup of the phase's video
        /// activity, and once the festival has reached its end the reward popup stands for every
        /// tab.
        /// </summary>
        public static bool DoRequestIfAvailable(FestivalPopupTab tab)
        {
            if (!SingletonMonobehaviour<FestivalSystemManager>.IsAvailable || !SingletonMonobehaviour<FestivalSystemManager>.Instance.IsFestivalActive)
                return false;
            var manager = SingletonMonobehaviour<FestivalSystemManager>.Instance;
            var festival = manager.FestivalDirector.CurrentFestival;
            if (manager.GetFirstRequirement<FestivalRewardAcceptedRequirement>() != null)
                PopupManager.Instance.RequestPopup(new FestivalRewardPopupRequest(festival));
            else if (tab == FestivalPopupTab.WatchVideo)
            {
                var videoWatching = manager.GetFirstActivity<FestivalVideoWatching>();
                if (videoWatching == null)
                    return false;
                PopupManager.Instance.RequestPopup(new FestivalVideoRewardPopupRequest(videoWatching));
            }
            else if (FestivalPopupState.IsTabAvailable(festival, tab))
                PopupManager.Instance.RequestPopup(new FestivalPopupRequest(festival, tab));
            else
                return false;
            return true;
        }
    }
}

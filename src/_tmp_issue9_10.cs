// TEMPORARY (not to be committed): stands for the starter deals and the festival popups until their branches are merged.
using System;
public class StarterDealsManager : IXBERO.Core.SingletonMonobehaviour<StarterDealsManager> { public bool IsActiveAndAvailable; public event Action<bool> StarterDealsAvailableChangedEvent; public DateTime EndDateTime; }
public class StarterDealsPopupRequest : PopupRequest { public StarterDealsPopupRequest() : base(typeof(ShopPopupState), false) {} }
namespace PELNEZAFestivalSystem {

 public static class FestivalPopupRequest { public static bool DoRequestIfAvailable(FestivalPopupTab t) => false; }
 public static class FestivalBuildingPopupRequest { public static bool DoRequestIfAvailable() => false; }
}

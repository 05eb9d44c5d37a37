// TEMPORARY (not to be committed): stands for the festival popups until their branch is merged.
namespace PELNEZAFestivalSystem {
 public static class FestivalPopupRequest { public static bool DoRequestIfAvailable(FestivalPopupTab t) => false; }
 public static class FestivalBuildingPopupRequest { public static bool DoRequestIfAvailable() => false; }
}

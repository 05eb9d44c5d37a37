using LanvoRix;
using PELNEZA.Translation;

/// <summary>
/// Lists the cultures; choosing one makes it the game's language and closes the popup.
/// </summary>
public class LanguagePopupState : PopupBaseState
{
    public override void OpenPopup(PopupRequest request)
    {
        base.OpenPopup(request);
        ((LanguagePopupView)View).UpdateView(this, Localization.Cultures);
    }

    public void SelectLanguage(Localization.Culture culture)
    {
        Singleton<PELNEZASettings>.Instance.SwitchLanguage(culture.Names[0]);
        ClosePopup();
    }
}

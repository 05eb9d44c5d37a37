using System;
using IXBERO.Core;
using LanvoRix;
using PELNEZA.Translation;
using UnityEngine;

/// <summary>
/// The game's rating prompt: the popups of DefaultTwoStageRatingRequestManager, each a generic
/// popup that waits its turn in the popup manager.
/// </summary>
public class PELNEZARatingRequestManager : DefaultTwoStageRatingRequestManager
{
    // The game's build number, as its ad settings report it.
    private const int BuildVersion = 12314;

    public PELNEZARatingRequestManager(MonoBehaviour anyMonobehaviour, INativeBindings nativeBindings)
        : base(anyMonobehaviour, nativeBindings, Application.identifier, BuildVersion, Application.productName)
    {
    }

    protected override void ShowPopup(ILocalizedString title, ILocalizedString description, ILocalizedString yesButtonText, ILocalizedString noButtonText,
        Sprite popupIcon, Action yesButtonAction, Action noButtonAction, Action dissmissAction, bool dismissable = true)
    {
        SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(new GenericPopupRequest(title, description, yesButtonText, noButtonText, popupIcon,
            yesButtonAction, noButtonAction, dissmissAction, dismissable, true));
    }
}

using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gifts popup: the player's friend code, the share links and the field to redeem a code.
/// </summary>
public class GiftsPopupView : PopupBaseView
{
    [SerializeField] private LocalizedText _friendCodeLabel;

    public InputField RedeemField;
    public Button RedeemButton;
    public Button CloseButton;
    public Image OverlayImage;

    private GiftsPopupState GiftsState
    {
        get { return (GiftsPopupState)State; }
    }

    public void SetFriendCode(string code)
    {
        _friendCodeLabel.LocalizedString = Localization.Literal(code);
    }

    public void OnRedeemClicked()
    {
        GiftsState.RedeemCode(RedeemField.text);
    }

    public void OnFacebookClicked()
    {
        GiftsState.OpenFacebook();
    }

    public void OnTwitterClicked()
    {
        GiftsState.OpenTwitter();
    }
}

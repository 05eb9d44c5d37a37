/*
 * Holds the placement popup's confirm button, enabled only while the tile fits.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildConfirmPopupView : PopupBaseView
{
    #pragma warning disable 0649
    [SerializeField] private Button _confirmButton;
    #pragma warning restore 0649

    public void SetCanPlace(bool canPlace)
    {
        _confirmButton.interactable = canPlace;
    }
}

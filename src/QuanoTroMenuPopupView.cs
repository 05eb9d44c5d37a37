/*
 * Popup view that lists other games, one row per game cloned from a hidden template, and passes
 * gift and login clicks to its QuanoTroMenuPopupState.
 */
using System.Collections.Generic;
using IXBERO.Promo;
using UnityEngine;

public class QuanoTroMenuPopupView : PopupBaseView
{
    #pragma warning disable 0649
    [SerializeField] private OtherGameItem _otherGameItemPrefab;
    [SerializeField] private Transform _otherGameItems;
    #pragma warning restore 0649

    /// <summary>
    /// This is a plain cast of the base State, so a popup opened with any other state type throws
    /// InvalidCastException here.
    /// </summary>
    private QuanoTroMenuPopupState MenuState
    {
        get { return (QuanoTroMenuPopupState)State; }
    }

    public void UpdateView(List<QuanoTroGame> games)
    {
        // The prefab also serves as a hidden template. Rows from earlier calls are not removed
        // here, so each call adds rows.
        _otherGameItemPrefab.gameObject.SetActive(false);
        foreach (var game in games)
        {
            var item = Instantiate(_otherGameItemPrefab, _otherGameItems);
            item.gameObject.SetActive(true);
            item.Init(game);
        }
    }

    public void OnGiftsClicked()
    {
        MenuState.OpenGifts();
    }

    public void OnLoginClicked()
    {
        MenuState.OpenLogin();
    }
}

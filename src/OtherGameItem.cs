/*
 * Shows a promoted game's banner and opens its store page when the download button is pressed.
 */
using IXBERO.Promo;
using UnityEngine;
using UnityEngine.UI;

public class OtherGameItem : MonoBehaviour
{
    [SerializeField]
    private Image _gameImage = null;

    private QuanoTroGame _game;

    public void Init(QuanoTroGame item)
    {
        this._game = item;
        // The sprite covers the whole banner texture, with its pivot at the centre.
        _gameImage.sprite = Sprite.Create(item.BannerImage, new Rect(0, 0, item.BannerImage.width, item.BannerImage.height), Vector2.one * 0.5f);
    }

    public void OnDownloadButtonClick()
    {
        _game.OpenInAppStore();
    }
}

/*
 * Shows one shop entry: Init fills the description and price labels and both sprites and stores a
 * click callback that OnItemClicked later runs, while SetVisible shows or hides the whole object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using PELNEZA.Translation;

public class ShopItem : MonoBehaviour
{
    [SerializeField] protected Image _windowBackground;
    [SerializeField] protected Image _panel;
    [SerializeField] protected Image _image;

    [SerializeField] protected LocalizedText _descriptionLabel;
    [SerializeField] protected LocalizedText _priceLabel;

    private Action _onClick;

    public void Init(Action onClick, ILocalizedString description, ILocalizedString price, Sprite imageSprite, Sprite panelSprite)
    {
        _onClick = onClick;
        _descriptionLabel.LocalizedString = description;
        _priceLabel.LocalizedString = price;
        _panel.sprite = panelSprite;
        _image.sprite = imageSprite;
    }
    
    public void OnItemClicked()
    {
        // Does nothing if Init has not run yet or was given a null callback.
        _onClick?.Invoke();
    }

    public virtual void SetVisible(bool visible)
    {
        this.gameObject.SetActive(visible);
    }
}

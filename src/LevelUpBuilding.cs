/*
 * Shows one building in a level-up list: its icon, its localized name, and a marker when it
 * unlocks at the given level. It also exposes a slide-in tween and a scale for the image.
 */
using UnityEngine;
using UnityEngine.UI;
using Tweening;

public class LevelUpBuilding : MonoBehaviour
{
    #pragma warning disable 0649
    #region Inspector

    [SerializeField]
    private GameObject _imageContainer;
    [SerializeField]
    private Image    _frontImage;
    [SerializeField]
    private Image    _marker;
    [SerializeField]
    private LocalizedText _name;

    [SerializeField]
    private Tweener _slideInTweener;

    #endregion
    #pragma warning restore 0649

    public Tweener SlideInTweener
    {
        get
        {
            return _slideInTweener;
        }
    }

    public void SetBuilding(int level, PELNEZABuilding building)
    {
        // Renames the GameObject to "<type name>:<building name>", using the runtime type.
        name = string.Format("{0}:{1}", GetType().Name, building.name);

        _frontImage.sprite = building.PopupIconSprite;
        // The marker shows only when this level equals the building's first unlock level.
        _marker.enabled = building.unlockLevels[0] == level;

        _name.LocalizedString = building.LocalName;
    }

    public void SetScale(float scale)
    {
        // Scales all three axes equally.
        _imageContainer.transform.localScale = scale * Vector3.one;
    }
}

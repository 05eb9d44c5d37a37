using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the image beside it by sections, as a gauge.
/// </summary>
[RequireComponent(typeof(Image))]
public class ImageSectionFiller : MonoBehaviour
{
    [SerializeField] private int _sections = 5;

    public float FillAmount
    {
        get { return GetComponent<Image>().fillAmount; }
        set { GetComponent<Image>().fillAmount = Mathf.Ceil(Mathf.Clamp01(value) * _sections) / _sections; }
    }
}

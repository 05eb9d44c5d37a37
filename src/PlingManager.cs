using PELNEZA.Translation;
using UnityEngine;

/// <summary>
/// Shows a short "+amount" that rises from a building when it yields something.
/// </summary>
public class PlingManager : MonoBehaviour
{
    [SerializeField] private LocalizedText _label;

    public void Pling(long amount)
    {
        _label.LocalizedString = Localization.Format(Localization.Key("plus"), Localization.Integer(amount));
        _label.gameObject.SetActive(true);
    }
}

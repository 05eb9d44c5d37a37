/*
 * Shows this button only while at least one build is in use, with the used count as its label.
 * Start subscribes to the builder manager's count event and renders the current counts at once,
 * and OnDestroy unsubscribes.
 */
using PELNEZA.Translation;
using IXBERO.Core;
using UnityEngine;

public class CraneQueueButtonHUD : MonoBehaviour 
{
    [SerializeField] private LocalizedText _craneCountLabel;
    private void Start()
    {
        SingletonMonobehaviour<PELNEZABuilderManager>.Instance.BuildCountChangedEvent += OnBuildCountChanged;
        OnBuildCountChanged(SingletonMonobehaviour<PELNEZABuilderManager>.Instance.CurrentBuildCount, SingletonMonobehaviour<PELNEZABuilderManager>.Instance.MaxBuildCount);
    }
    
    private void OnDestroy()
    {
        if (SingletonMonobehaviour<PELNEZABuilderManager>.IsAvailable)
        {
            SingletonMonobehaviour<PELNEZABuilderManager>.Instance.BuildCountChangedEvent -= OnBuildCountChanged;
        }
    }
    
    private void OnBuildCountChanged(int used, int total)
    {
        var isUsed = used > 0;
        // The subscription stays in place while the object is inactive, so a later positive count
        // turns the button back on.
        gameObject.SetActive(isUsed);
        if(isUsed)
        {
            _craneCountLabel.LocalizedString = Localization.Integer(used);
        }
    }
}

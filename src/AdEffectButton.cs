using System;
using System.Collections;
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main screen's button of one ad effect (its EffectType names the effect's class): it offers
/// a video while one is ready, and shows the time left while the effect runs.
/// </summary>
public class AdEffectButton : MonoBehaviour
{
    public string EffectType;

    [SerializeField] private Button _button;
    [SerializeField] private Image _fill;
    [SerializeField] private LocalizedText _timeLeft;

    private IEnumerator _fillRoutine;

    public void SetState(bool videoReady)
    {
        _button.interactable = videoReady || _fillRoutine != null;
    }

    public void StartFillRoutine(DateTime start, DateTime end, MonoBehaviour host)
    {
        StopFillRoutine(host);
        host.StartCoroutine(_fillRoutine = FillRoutine(start, end));
        _button.interactable = true;
    }

    public void StopFillRoutine(MonoBehaviour host)
    {
        if (_fillRoutine != null)
            host.StopCoroutine(_fillRoutine);
        _fillRoutine = null;
        _fill.fillAmount = 0;
        _timeLeft.LocalizedString = Localization.EmptyLocalizedString;
    }

    private IEnumerator FillRoutine(DateTime start, DateTime end)
    {
        while (DateTime.UtcNow < end)
        {
            var left = end - DateTime.UtcNow;
            _fill.fillAmount = (float)(left.TotalSeconds / (end - start).TotalSeconds);
            _timeLeft.LocalizedString = Localization.ShortTimeSpan(left);
            yield return new WaitForSeconds(1f);
        }
    }
}

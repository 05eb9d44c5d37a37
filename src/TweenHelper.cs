/*
 * Counts the number on the attached LocalizedText from one value to another. TweenTo sets the two
 * ends and the length, and Update writes the interpolated, rounded value each frame until the
 * length has passed.
 */
using System;
using PELNEZA.Translation;
using UnityEngine;

/// <summary>
/// Counts the number of the label beside it from one value to another over a while.
/// </summary>
[RequireComponent(typeof(LocalizedText))]
public class TweenHelper : MonoBehaviour
{
    [SerializeField] private float _duration = 1f;

    private decimal _from;
    private decimal _to;
    private float _time;
    private float _length;

    public decimal Value { get; private set; }

    public void TweenTo(decimal from, decimal to, float duration = -1f)
    {
        _from = from;
        _to = to;
        _time = 0f;
        // A negative duration falls back to the serialized _duration. A length of zero or less
        // shows the end value at once, so TweenTo(0, 100, 0) shows 100 and Update then does
        // nothing.
        _length = duration < 0f ? _duration : duration;
        Apply(_length > 0f ? 0f : 1f);
    }

    private void Update()
    {
        if (_time >= _length)
            return;
        _time += Time.deltaTime;
        Apply(Mathf.Clamp01(_time / _length));
    }

    private void Apply(float progress)
    {
        // Math.Round on a decimal rounds halves to even: halfway from 0 to 5 gives 2.5, which is
        // shown as 2.
        Value = Math.Round(_from + (_to - _from) * (decimal)progress);
        GetComponent<LocalizedText>().LocalizedString = Localization.Integer(Value);
    }
}

/*
 * Shows a countdown to a stored UTC end time on a localized label, refreshing it about once per
 * second from a coroutine. UpdateState shows or hides the object and starts or stops that
 * coroutine with it. OnEnable reapplies the last requested visibility, and OnDisable stops the
 * routine.
 */
using System;
using System.Collections;
using UnityEngine;

public class HUDTimer : MonoBehaviour
{
    [SerializeField]
    private LocalizedText _timerLabel;

    private bool _isVisible;
    private IEnumerator _timerRoutine;
    private DateTime _endDateTime;


    private void OnEnable()
    {
        UpdateState(_isVisible);
    }


    private void OnDisable()
    {
        if (_timerRoutine != null)
        {
            StopCoroutine(_timerRoutine);
            _timerRoutine = null;
        }
    }


    public void UpdateState(bool visible)
    {
        // Stored before SetActive so that OnEnable, which SetActive(true) can trigger, reads the
        // new value.
        _isVisible = visible;
        gameObject.SetActive(visible);

        if (visible && gameObject.activeInHierarchy)
        {
            // Stops any running routine so only one ticks at a time.
            if (_timerRoutine != null)
                StopCoroutine(_timerRoutine);
            StartCoroutine(_timerRoutine = TimerRoutine());
        }
        else if (_timerRoutine != null)
        {
            StopCoroutine (_timerRoutine);
            _timerRoutine = null;
        }
    }

    /// <summary>
    /// Sets the finished timestamp of the GUI Timer
    /// </summary>
    /// <param name="endDateTime">UTC timestamp.</param>
    public void SetEndDateTime(DateTime endDateTime)
    {
        _endDateTime = endDateTime;
    }


    private IEnumerator TimerRoutine()
    {
        while (true)
        {
            // Remaining time is end minus now. For example, an end 90 s away gives 90 s, then
            // about 89 s on the next tick.
            TimeSpan timeSpan = _endDateTime - DateTime.UtcNow;
            _timerLabel.LocalizedString = PELNEZA.Translation.Localization.TimeSpan(timeSpan, true);

            yield return new WaitForSeconds(1f);
        }
    }
}

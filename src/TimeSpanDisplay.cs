/*
 * Shows a time span on a localized label and refreshes it once per second with a coroutine while
 * the object is visible. The visible flag is stored so that re-enabling the object restores its
 * last requested state. Supplying a null getter hides the display.
 */
using System;
using UnityEngine;

public class TimeSpanDisplay : MonoBehaviour
{
   [SerializeField] private LocalizedText _timerLabel;

   private Func<TimeSpan> _timeSpanGetter;
   private bool                     _isVisible;
   private Coroutine                _timerRoutine;

   private void Awake()
   {
      // Captures the starting active state so the first OnEnable keeps it instead of forcing a
      // visibility.
      _isVisible = gameObject.activeSelf;
   }

   private void OnEnable()
   {
      UpdateState(_isVisible);
   }

   private void OnDisable()
   {
      if (_timerRoutine != null) {
         StopCoroutine(_timerRoutine);
         _timerRoutine = null;
      }
   }

   private void OnDestroy()
   {
      UpdateState(false);
      SetTimeSpanGetter(null);
   }

   public void UpdateState(bool visible)
   {
      _isVisible = visible;
      gameObject.SetActive(visible);
      // Coroutines can only start on an object that is active in the hierarchy, so the loop is not
      // started while a parent is inactive.
      if (visible && gameObject.activeInHierarchy) {
         // Any running loop is stopped first so that only one timer loop updates the label.
         if (_timerRoutine != null) {
            StopCoroutine(_timerRoutine);
         }
         _timerRoutine = StartCoroutine(TimerRoutine());
      } else if (_timerRoutine != null) {
         StopCoroutine(_timerRoutine);
         _timerRoutine = null;
      }
   }

   public void SetTimeSpanGetter(Func<TimeSpan> timeSpanGetter)
   {
      _timeSpanGetter = timeSpanGetter;
      UpdateState(_timeSpanGetter != null);
   }

   private System.Collections.IEnumerator TimerRoutine()
   {
      while (true) {
         // While no getter is set, the label keeps its last text.
         if (_timeSpanGetter != null) {
            var timeSpan = _timeSpanGetter();
            _timerLabel.LocalizedString = PELNEZA.Translation.Localization.TimeSpan(timeSpan, true);
         }

         // The label is refreshed once a second, so the shown value can lag by up to a second.
         yield return new WaitForSeconds(1f);
      }
   }
}

/*
 * Runs the building-intro popup and keeps the request's next, skip and close callbacks so that at
 * most one of them fires per opening. Next and skip each clear the other two callbacks before
 * invoking their own and closing, so the close that follows fires nothing more. Closing by any
 * other route while the popup is still open fires the close callback.
 */
namespace PELNEZAFestivalSystem
{
	using System;
	using UnityEngine;

	public class FestivalBuildingIntroPopupState : PopupBaseState
	{
		private Action _nextCallback;
		private Action _skipCallback;
		private Action _closedCallback;

		public override void OpenPopup(PopupRequest request)
		{
			base.OpenPopup(request);

			FestivalBuildingIntroPopupRequest introRequest = (FestivalBuildingIntroPopupRequest)request;

			_nextCallback = introRequest.NextClicked;
			_skipCallback = introRequest.SkipClicked;
			_closedCallback = introRequest.CloseClicked;

			((FestivalBuildingIntroPopupView)View).UpdateInfo(introRequest.FestivalCharacter, introRequest.Message, introRequest.Icon);
		}

		public override void ClosePopup(Action callback, bool animate, bool synchronous)
		{
			_nextCallback = null;
			_skipCallback = null;

			if (!Closed && _closedCallback != null)
			{
				// The field is cleared before the call so that a re-entrant close from inside the
				// callback cannot run it twice.
				Action oldClosedCallback = _closedCallback;
				_closedCallback = null;
				oldClosedCallback();
			}

			base.ClosePopup(callback, animate, synchronous);
		}

		public void NextClicked()
		{
			if (_nextCallback != null)
			{
				_skipCallback = null;
				_closedCallback = null;

				Action oldNextCallback = _nextCallback;
				_nextCallback = null;
				oldNextCallback();

				ClosePopup();
			}
		}

		public void SkipClicked()
		{
			if (_skipCallback != null)
			{
				_nextCallback = null;
				_closedCallback = null;

				Action oldSkipCallback = _skipCallback;
				_skipCallback = null;
				oldSkipCallback();

				ClosePopup();
			}
		}
	}
}

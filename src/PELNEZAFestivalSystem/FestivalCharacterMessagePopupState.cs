/*
 * Shows a character message popup and fires the request's closed callback once, on the first close
 * of an open popup. Clearing the field before the call keeps a re-entrant close from invoking the
 * callback again.
 */
namespace PELNEZAFestivalSystem
{
	using System;
	using UnityEngine;

	public class FestivalCharacterMessagePopupState : PopupBaseState
	{
		private Action _closedCallback;

		public override void OpenPopup(PopupRequest request)
		{
			base.OpenPopup(request);

			FestivalCharacterMessagePopupRequest messageRequest = (FestivalCharacterMessagePopupRequest)request;

			_closedCallback = messageRequest.ClosedCallback;
			((FestivalCharacterMessagePopupView) View).UpdateInfo(messageRequest.FestivalCharacter, messageRequest.Message);
		}

		public override void ClosePopup(System.Action callback, bool animate, bool synchronous)
		{
			if (!Closed && _closedCallback != null)
			{
				Action oldClosedCallback = _closedCallback;
				_closedCallback = null;

				oldClosedCallback();
			}

			base.ClosePopup(callback, animate, synchronous);
		}
	}
}

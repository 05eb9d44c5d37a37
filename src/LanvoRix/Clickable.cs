using IXBERO.Core;
using IXBERO.Scheduling;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


namespace LanvoRix {
	using ClickAction = Clickable.ClickAction;


	/// <summary>
	/// Clickable.
	/// Provides a GetComponent "API-accessible" means of responding to OnClick events.
	/// </summary>
	public class Clickable : MonoBehaviour, IPointerClickHandler {
		/// <summary>
		/// Never returns null: a null target gets a replacement object that lasts one frame, so
		/// subscriptions made on it never fire later.
		/// </summary>
		public static Clickable Instance( GameObject target) {
			if( target == null ) {

				string targetName = string.Empty;

				try {
					// Unity overloads == so a destroyed object compares equal to null while still
					// existing; reading its name here may then succeed or throw, so the catch
					// keeps the empty name.
					targetName = target.name;
				} catch( Exception ) {}

				Debug.LogError( string.Format(
					"Clickable.Instance called on null GameObject ({0}).",
					targetName
				));

				target = new GameObject();
				Scheduler.Instance.ExecuteNextFrame(
					target,
					// We create a GameObject to fill the null target
					// and the delegate created here destroys it
					// when it is called.
					() => { UnityEngine.Object.Destroy( target); }
				);

			}

			// Reuses an existing Clickable so repeated calls share one event.
			var retVal = target.GetComponent<Clickable>();
			if( retVal == null ) {
				retVal = target.AddComponent<Clickable>();
			}

			return retVal;
		}

		public static Clickable Instance( Component target) { return Instance( target.gameObject); }

		public event ClickAction OnClickEvent;
		public void OnClick( GameObject target) {
			if( this.OnClickEvent != null) {
				this.OnClickEvent( target);
			}
		}

		public void OnPointerClick(PointerEventData eventData) { OnClick(gameObject); }

		public delegate void ClickAction( GameObject target);
	}
}

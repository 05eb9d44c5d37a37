/*
 * Grid tile icon that animates in and out with a tweener. Show activates the icon and plays the
 * tween forward. Hide and Remove play it in reverse, then deactivate or destroy the icon. Each
 * call first stops a running tween and detaches its pending finish handlers, so only the latest
 * request completes. Listeners learn of destruction through GridTileIconDestroyedEvent.
 */
using UnityEngine;
using Tweening;
using IXBERO.Core;

namespace LanvoRix
{
	public class GridTileIcon : MonoBehaviour
	{
		[SerializeField]
		private int _priority;
		
		[SerializeField]
		protected Tweener _tweener;
		
		public delegate void GridTileIconDestroyedEventHandler(GridTileIcon icon);
		public event GridTileIconDestroyedEventHandler GridTileIconDestroyedEvent;
		
		private void FireGridTileIconDestroyedEvent()
		{
			if(GridTileIconDestroyedEvent != null)
			{
				GridTileIconDestroyedEvent(this);
			}
		}
		
		#region Getters
		
		public int Priority { get { return _priority; } }
		
		#endregion
		
		#region Lifecycle
    
		protected virtual void Start()
		{
			// Icons created while interaction is disabled start hidden at once, with no tween.
			if(OverlayManager.Instance.InteractionDisabled)
			{
				OnIconHidden();
			}
		}
		
		private void OnDestroy()
		{
			FireGridTileIconDestroyedEvent();
		}
		
    #endregion

		#region Public functions
		
		public virtual void Show()
		{
			TryStopTweener();
			
			gameObject.SetActive(true);
			
			// Each finish handler unsubscribes itself when it runs, so it fires at most once per
			// call.
			_tweener.FinishedPlaying += OnShowTweenerFinishedPlaying;
			_tweener.Play();
		}
		
		public virtual void Hide()
		{
			TryStopTweener();

			_tweener.FinishedPlaying += OnHideTweenerFinishedPlaying;
			_tweener.PlayReverse();
		}
		
		public virtual void Remove()
		{
			TryStopTweener();
		
			_tweener.FinishedPlaying += OnRemoveTweenerFinishedPlaying;
			_tweener.PlayReverse();
		}
		#endregion
		
		#region Protected functions
		
		protected virtual void OnIconShown()
		{
			
		}
		
		protected virtual void OnIconHidden()
		{
			// Hiding deactivates rather than destroys, so Show can bring the same icon back.
			gameObject.SetActive(false);
		}
		
		protected virtual void OnIconRemoved()
		{
			Destroy(gameObject);
		}
		
		#endregion
		
		#region Private functions
		
		private void TryStopTweener()
		{
			// Handlers are detached only while a tween plays, because the handler of a finished
			// tween has already removed itself.
			if(_tweener.IsPlaying)
			{				
				_tweener.FinishedPlaying -= OnShowTweenerFinishedPlaying;
				_tweener.FinishedPlaying -= OnHideTweenerFinishedPlaying;
				_tweener.FinishedPlaying -= OnRemoveTweenerFinishedPlaying;
				
				_tweener.Stop();
			}
		}
		
		#endregion
		
		#region Tweener Events
		
		private void OnShowTweenerFinishedPlaying(Tweener tweener)
		{
			tweener.FinishedPlaying -= OnShowTweenerFinishedPlaying;
			OnIconShown();
		}

		private void OnHideTweenerFinishedPlaying(Tweener tweener)
		{
			tweener.FinishedPlaying -= OnHideTweenerFinishedPlaying;
			OnIconHidden();
		}
		
		private void OnRemoveTweenerFinishedPlaying(Tweener tweener)
		{
			tweener.FinishedPlaying -= OnRemoveTweenerFinishedPlaying;
			OnIconRemoved();
		}
		
		#endregion
	}
}

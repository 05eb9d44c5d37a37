/*
 * Base for daily statistics state that is stored under the key in storageKey, tied to the Game
 * storage lifecycle, and that needs no extra setup when a new game state starts.
 */
using IXBERO.Core;
using IXBERO.Storage;
using UnityEngine;

namespace LanvoRix
{
	public abstract class GameStats<T> : DailyAbstractState<T> where T : GameStats<T>
	{
		public string storageKey = "GameStats";

		protected GameStats ()
		{
		}

		protected override void OnNewGameState ()
		{
		}

		#region AbstractState implementation

		protected override string GetStorageKey ()
		{
			return storageKey;
		}

		protected override StorageLifecycle GetLifecycle ()
		{
			return StorageLifecycle.Game;
		}

		#endregion
	}
}

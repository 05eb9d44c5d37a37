/*
 * Abstract base for statistics state stored under storageKey with the Game storage lifecycle.
 * Starting a new game state does nothing here.
 */
using UnityEngine;
using IXBERO.Storage;
using IXBERO.Core;
using LanvoRix;

namespace LanvoRix
{
    public abstract class GameStats : DailyAbstractState<GameStats>
    {
        public string storageKey = "GameStats";

        protected GameStats()
        {
        }

        protected override void OnNewGameState()
        {
        }

        protected override string GetStorageKey()
        {
            return storageKey;
        }

        protected override StorageLifecycle GetLifecycle()
        {
            return StorageLifecycle.Game;
        }
    }
}

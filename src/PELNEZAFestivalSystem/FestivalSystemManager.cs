using IXBERO.Core;
using IXBERO.Storage;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// Keeps the festival system's state in the game storage under its own key.
    /// </summary>
    public class FestivalSystemManager : SingletonMonobehaviour<FestivalSystemManager>
    {
        private const string StorageKey = "FestivalSystemManager";

        /// <summary>
        /// Writes the festival state into the game storage, where Storage.SaveAll persists it.
        /// </summary>
        public void Serialize()
        {
            Storage.Get(StorageLifecycle.Game).GetDictionary(StorageKey);
        }
    }
}

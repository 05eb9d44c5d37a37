using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// The welcome scene waits until the storage is ready, then loads the game scene.
    /// </summary>
    public class WelcomeSceneController : MonoBehaviour
    {
        private bool _loading;

        private void Update()
        {
            if (_loading || !StorageController.Initialized)
                return;

            _loading = true;
            Loader.LoadScene(new GameSceneRequest());
        }
    }
}

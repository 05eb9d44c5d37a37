/*
 * Maps each scene request type to a fixed scene name and loads that scene through Unity's
 * SceneManager, which by default replaces the open scenes.
 */
using UnityEngine.SceneManagement;

namespace PELNEZA
{
    /// <summary>
    /// A request to load one of the game's scenes.
    /// </summary>
    public abstract class SceneRequest
    {
        public abstract string SceneName { get; }
    }

    public class WelcomeSceneRequest : SceneRequest
    {
        public override string SceneName
        {
            get { return "Welcome"; }
        }
    }

    public class GameSceneRequest : SceneRequest
    {
        public override string SceneName
        {
            get { return "Game"; }
        }
    }

    public static class Loader
    {
        public static void LoadScene(SceneRequest request)
        {
            // Loads by name, so the named scene must be included in the build's scene list.
            SceneManager.LoadScene(request.SceneName);
        }
    }
}

// Engine stand-in pieces that the ad code names.
namespace UnityEngine.Assertions
{
    /// <summary>The engine's assertions; the game imports the namespace and calls none.</summary>
    public static class Assert
    {
    }
}

namespace TOCI.ExtensionMethods
{
    public static class IslandExtensions
    {
        /// <summary>
        /// The name of the island's scene, which is the island's name.
        /// </summary>
        public static string GetSceneName(this Island island)
        {
            return island.ToString();
        }
    }
}

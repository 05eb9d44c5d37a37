namespace PELNEZA
{
    /// <summary>
    /// What an object restored from a save is handed through ResolveDependencies.
    /// </summary>
    public interface IDependencies
    {
    }
}

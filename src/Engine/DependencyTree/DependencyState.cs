/*
 * Lifecycle stage in the dependency tree: Created (0), Started, Destroyed.
 */
namespace Engine.DependencyTree
{
	public enum DependencyState
	{
		Created,
		Started,
		Destroyed
	}
}

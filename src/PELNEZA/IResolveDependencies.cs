/*
 * Types that take their dependencies from an IDependencies instance.
 */
namespace PELNEZA
{
	public interface IResolveDependencies
	{
		void ResolveDependencies(IDependencies dependencies);
	}
}

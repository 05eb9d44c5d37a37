/*
 * Sealed and adds no members, so all behaviour comes from DefaultVideoManager, parameterised with
 * itself.
 */
using LanvoRix.Ads;

public sealed class PELNEZAVideoManager : DefaultVideoManager<PELNEZAVideoManager>
{
	
}

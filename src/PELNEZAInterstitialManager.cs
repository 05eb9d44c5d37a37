/*
 * Adds no members, so all behaviour comes from DefaultInterstitialManager, parameterised with
 * itself.
 */
using LanvoRix.Ads;

public class PELNEZAInterstitialManager : DefaultInterstitialManager<PELNEZAInterstitialManager>
{
    
}

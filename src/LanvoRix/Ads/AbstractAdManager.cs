/*
 * Base for ad singletons that gather providers of type T into a shared list when constructed.
 */
using System.Collections.Generic;

namespace LanvoRix.Ads
{
    public abstract class AbstractAdManager<T, V> : StatefulAdSingleton<V> where V : AbstractAdManager<T, V>, new()
    {
        protected System.Collections.Generic.List<T> _providers = new System.Collections.Generic.List<T>();
        protected abstract void Collect();

        public AbstractAdManager()
        {
            // Collect runs from the base constructor, before any derived constructor body.
            Collect();
        }
    }
}

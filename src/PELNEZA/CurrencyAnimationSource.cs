using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Where the currencies earned from a source fly from on the screen: the earning code names its
    /// source, and the animation finds this object by it.
    /// </summary>
    public class CurrencyAnimationSource : MonoBehaviour
    {
        private static readonly Dictionary<object, CurrencyAnimationSource> Sources = new Dictionary<object, CurrencyAnimationSource>();

        private object _source;

        public static CurrencyAnimationSource Find(object source)
        {
            CurrencyAnimationSource found;
            return source != null && Sources.TryGetValue(source, out found) ? found : null;
        }

        public void Init(object source)
        {
            Deinit();
            _source = source;
            Sources[source] = this;
        }

        public void Deinit()
        {
            if (_source != null)
                Sources.Remove(_source);
            _source = null;
        }

        private void OnDestroy()
        {
            Deinit();
        }
    }
}

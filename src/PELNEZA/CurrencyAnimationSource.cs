using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Where the currencies earned from a source fly from on the screen, while it is set up.
    /// </summary>
    public class CurrencyAnimationSource : MonoBehaviour
    {
        public object EarnSource { get; private set; }

        public void Init(object earnSource)
        {
            EarnSource = earnSource;
        }

        public void Deinit()
        {
            EarnSource = null;
        }
    }
}

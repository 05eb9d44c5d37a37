using System.Collections.Generic;

namespace IXBERO.Storage
{
    /// <summary>
    /// An object that is saved as a dictionary of plain values.
    /// </summary>
    public interface IStorable
    {
        void FromStorage(IDictionary<string, object> dict);

        IDictionary<string, object> ToStorage();
    }
}

using System.Collections.Generic;

namespace SolvoTix
{
    /// <summary>
    /// Slovnik, ktery ke klici drzi mnozinu hodnot
    /// </summary>
    public class MultiValueDictionary<TKey, TValue> : Dictionary<TKey, HashSet<TValue>>
    {
        public MultiValueDictionary(IEqualityComparer<TKey> pComparer) : base(pComparer)
        {
        }

        /// <summary>
        /// Prida hodnotu ke klici; the key's set is created on its first value.
        /// </summary>
        public void Add(TKey pKey, TValue pValue)
        {
            HashSet<TValue> values;
            if (!TryGetValue(pKey, out values))
            {
                values = new HashSet<TValue>();
                base.Add(pKey, values);
            }
            values.Add(pValue);
        }
    }
}

// Stand-in for Photon's ExitGames.Client.Photon.Hashtable: a dictionary whose indexer returns null for a missing key; not the real library.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                return TryGetValue(key, out value) ? value : null;
            }
            set
            {
                base[key] = value;
            }
        }
    }
}

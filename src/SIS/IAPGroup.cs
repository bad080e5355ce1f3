/*
 * Serializable group holding an id, a name and a list of IAPObject items.
 */
using System.Collections.Generic;

namespace SIS
{
    [System.Serializable]
    public class IAPGroup
    {

        public string id;
        public string name;

        public List<IAPObject> items = new List<IAPObject>();
    }
}

/*
 * Serializable helper types: an optional override for an identifier, and a currency reward given
 * as a name and an amount.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace SIS
{
    /**
	 * Overrides the identifier on an IAPObject.
	 */
    [System.Serializable]
    public class IAPIdentifier
    {
        public bool overridden;
        public string id;

        /// <summary>
        /// Returns the stored id only while overridden is set; otherwise it returns null, even if
        /// id holds a value.
        /// </summary>
        public string GetIdentifier()
        {
            if (overridden)
            {
                return id;
            }
            else
            {
                return null;
            }
        }
    }

    /**
	 * Currency reward.
	 */
    [System.Serializable]
    public class IAPCurrency
    {
        public string name;
        public int amount;
    }

}

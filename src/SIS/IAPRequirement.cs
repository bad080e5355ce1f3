using UnityEngine;

namespace SIS
{
	/**
	 * Entries needed to unlock shop item.
	 */
	[System.Serializable]
	public class IAPRequirement
	{
		/// <summary>
		/// Serializable data only; nothing here checks entry against target.
		/// </summary>
		public string entry;
		public int target;
		public string labelText;
		public string nextId;
	}
}

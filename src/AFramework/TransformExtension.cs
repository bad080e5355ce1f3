using UnityEngine;

namespace AFramework
{
    public static class TransformExtension
    {
        /// <summary>
        /// Depth-first search of every descendant for an exact name; null when none matches.
        /// </summary>
        public static Transform FindDeepChild(this Transform parent, string name)
        {
            for (int i = 0; i < parent.childCount; ++i)
            {
                Transform child = parent.GetChild(i);
                if (child.name == name)
                {
                    return child;
                }
                Transform found = child.FindDeepChild(name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Like FindDeepChild, but the descendant's name only has to start with the given text.
        /// </summary>
        public static Transform FindDeepChildWithStartName(this Transform parent, string name)
        {
            for (int i = 0; i < parent.childCount; ++i)
            {
                Transform child = parent.GetChild(i);
                if (child.name.StartsWith(name, System.StringComparison.Ordinal))
                {
                    return child;
                }
                Transform found = child.FindDeepChildWithStartName(name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}

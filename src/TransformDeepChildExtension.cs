/*
 * Depth-first search for a descendant by name: it checks direct children with Find first, then
 * recurses into each child in order and returns the first match or null.
 */
using UnityEngine;

public static class TransformDeepChildExtension {

	public static Transform FindDeepChild(this Transform aParent, string aName)
        {
            Transform result = aParent.Find(aName);
            if (result != null)
                return result;
            foreach (Transform child in aParent)
            {
                result = child.FindDeepChild(aName);
                if (result != null)
                    return result;
            }
            return null;
        }
}

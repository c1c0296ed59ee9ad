/*
 * Provides static helpers: a depth-first search of a Transform hierarchy by name or by tag, and an
 * in-place integer clamp.
 */
using UnityEngine;

public static class CustomizeManager
{
    /// <summary>
    /// Tests the node itself before its children and visits the children in order, so the first
    /// match in depth-first order wins. A null root, or no match, yields false and a null
    /// transform.
    /// </summary>
    public static bool FindChildWithName(Transform tfObj, string name, out Transform transform)
    {
        transform = null;

        if (null == tfObj)
        {
            return false;
        }

        if (tfObj.name == name)
        {
            transform = tfObj;
            return true;
        }

        foreach (Transform children in tfObj)
        {
            if (FindChildWithName(children, name, out transform))
            {
                return true;
            }
        }

        transform = null;
        return false;
    }

    /// <summary>
    /// Works the same way as FindChildWithName, but compares each node's tag.
    /// </summary>
    public static bool FindChildWithTag(Transform tfObj, string tag, out Transform transform)
    {
        transform = null;

        if (null == tfObj)
        {
            return false;
        }

        if (tfObj.tag == tag)
        {
            transform = tfObj;
            return true;
        }

        foreach (Transform children in tfObj)
        {
            if(FindChildWithTag(children, tag, out transform))
            {
                return true;
            }
        }

        transform = null;
        return false;
    }

	/// <summary>
	/// Example: for min 0 and max 10, a value of 15 becomes 10, -3 becomes 0 and 7 stays 7.
	/// </summary>
	public static void Clamp( ref int value, int min, int max )
	{
		value = value <= max ? (  value >= min ? value : min) : max;
	}
}

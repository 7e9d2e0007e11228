using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// GameObject helpers.
/// </summary>
public static class GameObjectUtils
{
    /// <summary>
    /// Destroys the object's children at once, so that what is rendered next is alone in it.
    /// </summary>
    public static void DestroyAllChildren(GameObject parent)
    {
        List<Transform> children = parent.transform.Cast<Transform>().ToList();
        foreach (Transform child in children)
        {
            Object.DestroyImmediate(child.gameObject);
        }
    }
}

/*
 * Two helpers: one empties a transform of its children, one treats a null collection as empty.
 */
using System.Collections;
using UnityEngine;

namespace Architecture
{
    public static class Extensions
    {
        public static void DestroyChildren(this Transform transform)
        {
            // Goes from the last index down, so removing a child never shifts one not yet visited.
            for (int i = transform.childCount - 1; i >= 0; i--)
                Object.Destroy(transform.GetChild(i).gameObject);
        }

        public static bool IsNullOrEmpty(this ICollection collection) => collection == null || collection.Count == 0;
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.ZenraNo
{
    public static class Extensions
    {
        /// <summary>
        /// Fills a reference left empty in the inspector: the first T on this object or its
        /// parents, then on its children, then anywhere in the scene. A set reference is kept.
        /// </summary>
        public static void FindAndSetInNotNull<T>(this MonoBehaviour self, ref T component) where T : Behaviour
        {
            if (component)
            {
                return;
            }

            component = self.GetComponentInParent<T>();
            if (!component)
            {
                component = self.GetComponentInChildren<T>();
            }
            if (!component)
            {
                component = (T)UnityEngine.Object.FindObjectOfType(typeof(T));
            }
        }

        /// <summary>
        /// The largest selector value over source, like Enumerable.Max(selector), as a plain loop.
        /// An empty source gives int.MinValue.
        /// </summary>
        public static int UnityMax<TSource>(this IEnumerable<TSource> source, Func<TSource, int> selector)
        {
            int max = int.MinValue;
            foreach (TSource item in source)
            {
                int value = selector(item);
                if (value > max)
                {
                    max = value;
                }
            }
            return max;
        }
    }
}

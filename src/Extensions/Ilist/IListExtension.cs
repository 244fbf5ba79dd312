/*
 * Returns a random element, its index drawn from 0 to Count - 1.
 */
using System.Collections.Generic;

namespace Extensions.Ilist
{
    public static class IListExtension
    {
        public static T GetRandom<T>(this IList<T> list)
        {
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
    }
}

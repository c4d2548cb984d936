/*
 * Provides random helpers built on Unity's global generator. The static constructor seeds that
 * generator from the clock the first time the class is used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Talrario
{
    public class ListUtils
    {
        static ListUtils()
        {
            UnityEngine.Random.InitState((int)DateTime.Now.Ticks);
        }

        public static IList<T> Shuffle<T>(IList<T> list)
        {
            int n = list.Count;
            // Shuffles in place with Fisher–Yates. It walks n down from the end and swaps each
            // slot with a random index in [0, n]. The same list is returned.
            while (n > 1)
            {
                n--;
                int k = UnityEngine.Random.Range(0, n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
            return list;
        }

        public static T PickRandomItem<T>(IList<T> list)
        {
            // The int overload of Range excludes the upper bound, so the index falls in
            // 0..Count-1.
            return ( list[UnityEngine.Random.Range( 0, list.Count)]);
        }
    }
}

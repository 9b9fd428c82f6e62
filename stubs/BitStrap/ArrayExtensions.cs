// BitStrap stand-in: the array extensions the game calls (working replacement).
using System;

namespace BitStrap
{
    public static class ArrayExtensions
    {
        public static bool Any<T>(this T[] array, Predicate<T> predicate)
        {
            foreach (var item in array)
            {
                if (predicate(item))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool All<T>(this T[] array, Predicate<T> predicate)
        {
            foreach (var item in array)
            {
                if (!predicate(item))
                {
                    return false;
                }
            }
            return true;
        }
    }
}

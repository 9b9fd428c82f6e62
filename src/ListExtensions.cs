/*
 * List helpers: SplitList cuts a list into consecutive nSize chunks with the remainder last (65
 * items by 30 gives 30, 30, 5), and GetRandom returns any element but needs a non-empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ListExtensions {

    public static List<List<T>> SplitList<T>(this List<T> locations, int nSize = 30) {
        var list = new List<List<T>>();

        for (int i = 0; i < locations.Count; i += nSize) {
            list.Add(locations.GetRange(i, Mathf.Min(nSize, locations.Count - i)));
        }

        return list;
    }

    public static T GetRandom<T>(this List<T> inputList) {
        return inputList[UnityEngine.Random.Range(0, inputList.Count)];
    }
}

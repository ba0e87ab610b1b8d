using System.Collections.Generic;
using UnityEngine;

public static class RandomExtensions {
    // Random.Range with ints excludes the upper bound, so every element can be picked.
    public static T RandomItem<T>(this IList<T> items) {
        return items[Random.Range(0, items.Count)];
    }
}

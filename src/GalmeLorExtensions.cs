/*
 * Small helpers: an in-place list shuffle, and a way to mark an object active or inactive by
 * moving it to a named layer.
 */
using UnityEngine;

internal static class GalmeLorExtensions {
    /// <summary>
    /// A Fisher–Yates shuffle: n walks down from the end and each slot swaps with a random slot at
    /// or before it. Lists of 0 or 1 items stay as they are, and each call creates a new
    /// System.Random.
    /// </summary>
    public static void Randomize<T>(this System.Collections.Generic.IList<T> list) {
        System.Random rnd = new System.Random();
        int n = list.Count;
        while (n > 1) {
            n--;
            int i = rnd.Next(n + 1);
            T value = list[i];
            list[i] = list[n];
            list[n] = value;
        }
    }

    /// <summary>
    /// Sends the object to the "Obstacles" layer when active and to "Disabled" otherwise; its
    /// active state is not changed here.
    /// </summary>
    public static void SetActiveOnLayer(this GameObject obj, bool active) {
        if (active)
            GalmeLorLibrary.MoveToLayer(obj.transform, LayerMask.NameToLayer("Obstacles"));
        else
            GalmeLorLibrary.MoveToLayer(obj.transform, LayerMask.NameToLayer("Disabled"));
    }
}

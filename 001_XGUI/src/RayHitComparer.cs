/*
 * Sorts boxed RaycastHit values nearest first, for non-generic Array.Sort calls.
 */
using System;

public class RayHitComparer : System.Collections.IComparer
{
    public int Compare(object x, object y)
    {
        return ((UnityEngine.RaycastHit)x).distance.CompareTo(((UnityEngine.RaycastHit)y).distance);
    }
}

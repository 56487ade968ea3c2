/*
 * Base asset for reference groups, holding a short id and a size.
 */
using UnityEngine;

public class XStreamingRefGroup : ScriptableObject {
    public short id;
    public float size;
}

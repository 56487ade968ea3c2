/*
 * Reference group asset that adds an array of meshes.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "XStreamingMeshRefGroup", menuName = "Streaming/MeshRefGroup", order = 1)]
public class XStreamingMeshRefGroup : XStreamingRefGroup {
    public Mesh[] meshes;
}

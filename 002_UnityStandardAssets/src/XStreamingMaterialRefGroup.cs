/*
 * Reference group asset that adds an array of materials.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "XStreamingMaterialRefGroup", menuName = "Streaming/MaterialRefGroup", order = 1)]
public class XStreamingMaterialRefGroup : XStreamingRefGroup {
    public Material[] materials;
}

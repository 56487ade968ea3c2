/*
 * Keeps one static map, shared by all callers, from a combined id string to a bone Transform. Any
 * code can register, look up or drop a bone by that id.
 */
using UnityEngine;
using System.Collections.Generic;

public class EntityHeadBarBones
{

    static Dictionary<string, Transform> totalBones = new Dictionary<string, Transform>();


    public static void AddItem(string combindId, Transform bone)
    {

        // Adding an id that is already present does nothing, so the first bone registered under it
        // stays.
        if (totalBones.ContainsKey(combindId))
        {
            return;
        }

        totalBones.Add(combindId, bone);

    }

    public static void RemoveItem(string combindId)
    {
        totalBones.Remove(combindId);
    }



    public static Transform GetBone(string combindId)
    {
        Transform bone = null;
        // TryGetValue leaves bone null when the id is unknown, so callers must handle a null
        // result.
        totalBones.TryGetValue(combindId, out bone);
        return bone;
    }




}

/*
 * Attaches post-processing layers to camera GameObjects and keeps one handle per object in a
 * static map keyed by instance ID. A handle owns the object's PostProcessLayer and the volumes it
 * added under string keys, and lookups drop entries whose object has been destroyed. A handle
 * created before Init gets its layer initialised with the resources stored at that moment; Init
 * later replaces the resources on every live handle's layer. RemovePostProcessHandle both destroys
 * a handle's components and forgets it.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
public static class PostProcessUtility
{

    public static Dictionary<int, PostProcessHandle> handleMap = new Dictionary<int,PostProcessHandle>();

    public static PostProcessResources postProcessResources;
    public static void Init(PostProcessResources resource){
        if (resource == null)
        {
            return;
        }
        postProcessResources = resource;
        foreach(var kvp in handleMap){
            // Handles whose GameObject was destroyed are skipped here; their entries stay in the
            // map until a later lookup removes them.
            if (kvp.Value == null || !kvp.Value.IsValid())
            {
                continue;
            }
            kvp.Value.layer.m_Resources = resource;
            kvp.Value.layer.Init(resource);
        }
    }

    public static PostProcessHandle ApplyPPVToCamera(this Camera camera){
        if (camera == null)
        {
            return null;
        }
        return ApplyPPVToCamera(camera.gameObject);
    }

    //设置PPV
    public static PostProcessHandle ApplyPPVToCamera(this GameObject gameObject){
        // Reuses an existing live handle, so applying twice to one object keeps a single layer and
        // volume set.
        PostProcessHandle hasHandle = TryGetPostProcessHandle(gameObject);
        if (hasHandle != null)
        {
            return hasHandle;
        }
        hasHandle = new PostProcessHandle(gameObject);
        handleMap.Add(gameObject.GetInstanceID(),hasHandle);
        return hasHandle;
    }

    public static PostProcessHandle TryGetPostProcessHandle(this GameObject gameObject)
    {
        if (gameObject == null)
        {
            return null;
        }
        PostProcessHandle handle = null;
        if (handleMap.TryGetValue(gameObject.GetInstanceID(),out handle))
        {
            //check validty
            if (handle.IsValid())
            {
                return handle;
            }
            // IsValid fails only once the object is destroyed, so the stale entry is removed here
            // and the caller gets null.
            handleMap.Remove(gameObject.GetInstanceID());
            return null;
        }
        return handle;
    }

    public static void RemovePostProcessHandle(this GameObject gameObject){
        PostProcessHandle handle = null;
        if (!handleMap.TryGetValue(gameObject.GetInstanceID(),out handle))
        {
            return;
        }
        // Dispose destroys the volumes and the layer; removing the map entry afterwards makes the
        // next ApplyPPVToCamera build a fresh handle.
        handle.Dispose();
        handleMap.Remove(gameObject.GetInstanceID());
    }

}

public class PostProcessHandle
{
    public Dictionary<string, PostProcessVolume> volumeMap = new Dictionary<string, PostProcessVolume>();
    public PostProcessLayer layer;
    public GameObject gameObject;
    public readonly string keyPrefix = "key_";
    private int selfAddCounter;
    public PostProcessHandle(GameObject target)
    {
        gameObject = target;
        if (gameObject == null)
        {
            return;
        }
        layer = gameObject.GetComponent<PostProcessLayer>();
        if (layer == null)
        {
            layer = gameObject.AddComponent<PostProcessLayer>();
        }
        layer.m_Resources = PostProcessUtility.postProcessResources;
        // Volumes are picked up only from the Default layer until SetVolumeLayer changes the mask;
        // Default is layer 0, giving mask 1.
        layer.volumeLayer = 1 << LayerMask.NameToLayer("Default");
        layer.Init(PostProcessUtility.postProcessResources);
    }

    public void SetVolumeLayer(params string[] layerNames)
    {
        if (layerNames == null)
        {
            return;
        }
        // Unknown names return -1 and are skipped; names for layers 0 and 5 give 1 | 32 = 33, and
        // an empty list gives mask 0, so no volume layer is matched.
        int layermask = 0;
        foreach (string layerName in layerNames)
        {
            int targetLayer = LayerMask.NameToLayer(layerName);
            if (targetLayer != -1)
            {
                layermask |= 1 << targetLayer;
            }
        }
        layer.volumeLayer = layermask;
    }

    public bool TryGetVolume(string key, out PostProcessVolume volume)
    {
        if (key == null)
        {
            volume = null;
            return false;
        }
        return volumeMap.TryGetValue(key, out volume);
    }

    public PostProcessVolume AddVolume(string key,  bool isGlobal = true, int priority = 1)
    {
        PostProcessVolume volume = null;
        if (TryGetVolume(key, out volume))
        {
            return volume;
        }
        string targetKey = key;
        // A null or empty key gets a generated name key_0, key_1 and so on from a per-handle
        // counter, so every such call adds another volume.
        if (string.IsNullOrEmpty(targetKey))
        {
            targetKey = keyPrefix + (selfAddCounter++);
        }
        if (gameObject == null)
        {
            return null;
        }
        // The volume is a component on the same GameObject as the layer.
        volume = gameObject.AddComponent<PostProcessVolume>();
        if (volume == null)
        {
            return null;
        }
        volume.isGlobal = isGlobal;
        volume.priority = priority;
        volumeMap.Add(targetKey, volume);
        return volume;
    }

    public void RemoveVolume(string key)
    {
        PostProcessVolume volume = null;
        if (!TryGetVolume(key, out volume))
        {
            return;
        }
        if (string.IsNullOrEmpty(key))
        {
            return;
        }
        volumeMap.Remove(key);
        // DestroyVolume is asked to destroy the volume's profile but not its GameObject; the
        // component itself is then destroyed immediately.
        RuntimeUtilities.DestroyVolume(volume, true, false);
        GameObject.DestroyImmediate(volume);
    }

    public bool IsValid()
    {
        if (gameObject == null)
        {
            return false;
        }
        // A handle whose layer component was removed repairs itself by fetching or adding one, so
        // it still counts as valid.
        if (layer == null)
        {
            layer = gameObject.GetComponent<PostProcessLayer>();
            if (layer == null)
            {
                layer = gameObject.AddComponent<PostProcessLayer>();
            }
            return true;
        }
        return true;
    }

    public void Dispose()
    {
        foreach (var kvp in volumeMap)
        {
            PostProcessVolume volume = kvp.Value;
            if (volume == null)
            {
                continue;
            }
            RuntimeUtilities.DestroyVolume(volume, true, false);
            GameObject.DestroyImmediate(volume);
        }
        if (layer != null)
        {
            GameObject.DestroyImmediate(layer);
        }
        // The handle is left empty rather than unusable; removing it from PostProcessUtility's map
        // is left to RemovePostProcessHandle.
        volumeMap = new Dictionary<string, PostProcessVolume>();
    }

}

/*
 * Turns off stencil testing on materials so their meshes no longer depend on a stencil mask. Each
 * material gets a _Stencil reference of 0, a Disabled _StencilComp and render queue 2501, and the
 * GameObject overload applies this to every Renderer beneath it.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ModelStencilUtility
{
    public static void RemoveRendererFromStencil(Renderer renderer) {
        int count = renderer.materials.Length;
        for (int i = 0; i < count; i++) {
            var material = renderer.materials[i];
            material.SetInt("_Stencil", 0);
            material.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.Disabled);
            // 2501 is just above 2500, the last queue Unity treats as opaque.
            material.renderQueue = 2501;
        }
    }

    public static void TryRemoveRendererFromStencil(GameObject gobj)
    {
        // Unity's bool conversion also treats a destroyed object as false, so both null and
        // destroyed objects are skipped.
        if (!gobj)
        {
            return;
        }
        var renderers = gobj.GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers)
        {
            RemoveRendererFromStencil(renderer);
        }
    }
}

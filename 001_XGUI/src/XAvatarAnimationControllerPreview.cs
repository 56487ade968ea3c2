/*
 * On Awake, replaces the Animator's override controller with a new AnimatorOverrideController
 * built on one of three static base controllers. The base is chosen by the name prefix of the
 * current override's underlying controller, and clip overrides are carried over by original clip
 * name. The static fields must be set before Awake runs, or Replace is called again later. When
 * the matching field is null, or the name matches no prefix, the Animator is left as it was.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class XAvatarAnimationControllerPreview : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance; a null field turns its branch into a no-op.
    /// </summary>
    public static RuntimeAnimatorController controller = null;
    public static RuntimeAnimatorController common = null;
    public static RuntimeAnimatorController ui = null;

    private class AnimationClipOverrides : List<KeyValuePair<AnimationClip, AnimationClip>>
    {
        public AnimationClipOverrides(int capacity) : base(capacity) { }

        public AnimationClip this[string name]
        {
            get
            {
                // When no key matches, Find returns a default pair, so the getter yields null.
                return this.Find(x => x.Key.name.Equals(name)).Value;
            }
            set
            {
                // Names not present in the list are ignored without error.
                int index = this.FindIndex(x => x.Key.name.Equals(name));
                if (index != -1)
                    this[index] = new KeyValuePair<AnimationClip, AnimationClip>(this[index].Key, value);
            }
        }
    }

    private void Awake()
    {
        Replace();
    }

    public void Replace()
    {
        var animator = this.GetComponent<Animator>();
        if (animator == null || animator.runtimeAnimatorController == null)
            return;
        var asset = animator.runtimeAnimatorController as AnimatorOverrideController;
        // Only an AnimatorOverrideController is rebuilt; a plain controller ends the method here.
        if (!asset)
            return;

        // Prefixes are tested in order Player, Common, UI, so a name such as "GME_Player_A"
        // selects controller.
        string originalName = asset.runtimeAnimatorController.name;
        AnimationClipOverrides overrides = new AnimationClipOverrides(asset.overridesCount);
        // Fills the list with each original clip paired with its current override.
        asset.GetOverrides(overrides);
        AnimationClipOverrides newOverrides = new AnimationClipOverrides(asset.overridesCount);
        if (originalName.StartsWith("GME_Player"))
        {
            if (controller)
            {
                // The new override starts from controller's own clips; old overrides whose
                // original clip name is absent in it are dropped by the indexer.
                var newAsset = new AnimatorOverrideController(controller);
                newAsset.GetOverrides(newOverrides);
                foreach (var pair in overrides)
                {
                    try
                    {
                        // Each failing pair is logged and skipped, so one bad entry does not stop
                        // the rest.
                        newOverrides[pair.Key.name] = pair.Value;
                    }
                    catch (Exception exception)
                    {
                        Debug.LogError(exception);
                    }
                }
                // 1 - new animator
                animator.runtimeAnimatorController = newAsset;

                // 2 - reload
                newAsset.ApplyOverrides(newOverrides);
            }
        }
        else if (originalName.StartsWith("GME_Common"))
        {
            if (common)
            {
                // Same steps as the player branch, using common as the base.
                var newAsset = new AnimatorOverrideController(common);
                newAsset.GetOverrides(newOverrides);
                foreach (var pair in overrides)
                {
                    try
                    {
                        newOverrides[pair.Key.name] = pair.Value;
                    }
                    catch (Exception exception)
                    {
                        Debug.LogError(exception);
                    }
                }
                // 1 - new animator
                animator.runtimeAnimatorController = newAsset;

                // 2 - reload
                newAsset.ApplyOverrides(newOverrides);
            }
        }
        else if (originalName.StartsWith("GME_UI"))
        {
            if (ui)
            {
                // Same steps again, using ui as the base.
                var newAsset = new AnimatorOverrideController(ui);
                newAsset.GetOverrides(newOverrides);
                foreach (var pair in overrides)
                {
                    try
                    {
                        newOverrides[pair.Key.name] = pair.Value;
                    }
                    catch (Exception exception)
                    {
                        Debug.LogError(exception);
                    }
                }
                // 1 - new animator
                animator.runtimeAnimatorController = newAsset;

                // 2 - reload
                newAsset.ApplyOverrides(newOverrides);
            }
        }
    }
}

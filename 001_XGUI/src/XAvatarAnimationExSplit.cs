/*
 * Loads an extra override controller asset named after the Animator's current controller and
 * copies its clip overrides onto that controller. Loading is asynchronous: LoadAnimction starts it
 * and OnComplete applies the result. m_AssetInternalLoader marks a load in progress and
 * m_AnimatorOverrideController a finished one, so repeated calls do not load twice. Clear cancels
 * a pending load and destroys the loaded asset.
 */
using System;
using UnityEngine;
using AssetManagement;
using System.Collections.Generic;

public class XAvatarAnimationExSplit : MonoBehaviour
{
    public Animator mainAnimator => m_MainAnimator ?? (m_MainAnimator = gameObject.GetComponent<Animator>());

    private Animator m_MainAnimator = null;
    private AnimatorOverrideController m_AnimatorOverrideController = null;
    private AssetInternalLoader m_AssetInternalLoader = null;

    private class AnimationClipOverrides : List<KeyValuePair<AnimationClip, AnimationClip>>
    {
        public AnimationClipOverrides(int capacity) : base(capacity) { }

        public AnimationClip this[string name]
        {
            get
            {
                return this.Find(x => x.Key.name.Equals(name)).Value;
            }
            set
            {
                int index = this.FindIndex(x => x.Key.name.Equals(name));
                if (index != -1)
                    this[index] = new KeyValuePair<AnimationClip, AnimationClip>(this[index].Key, value);
            }
        }
    }

    private void Awake()
    {
        LoadAnimction();
    }

    public void LoadAnimction()
    {
        // A finished load ends here; a pending load ends at the loader check below.
        if (m_AnimatorOverrideController)
            return;
        if (mainAnimator == null || !mainAnimator.runtimeAnimatorController)
        {
            XLogger.WARNING_Format("XAvatarAnimationExSplit.LoadAnimction runtimeAnimatorController null");
            return;
        }
        if (m_AssetInternalLoader != null)
            return;
        // Example: a controller named "Hero" looks for "Hero_ex.overrideController"; if it is
        // absent, the method returns silently.
        string assetName = mainAnimator.runtimeAnimatorController.name + "_ex.overrideController";
        if (!AssetUtility.Contains(assetName))
            return;
        m_AssetInternalLoader = AssetUtility.LoadAsset<AnimatorOverrideController>(assetName);
        m_AssetInternalLoader.onComplete += OnComplete;
    }

    private void OnComplete(AssetInternalLoader obj)
    {
        // The loader is cleared first, so after an error m_AnimatorOverrideController stays null
        // and LoadAnimction may try again.
        m_AssetInternalLoader = null;
        if (!string.IsNullOrEmpty(obj.Error))
            return;

        var asset = obj.GetRawObject<AnimatorOverrideController>();
        m_AnimatorOverrideController = asset;
        AnimationClipOverrides overrides = new AnimationClipOverrides(asset.overridesCount);
        asset.GetOverrides(overrides);

        // Loaded pairs are written, keyed by original clip, into the Animator's current override
        // controller; each failing assignment is logged and skipped.
        var animator = mainAnimator.runtimeAnimatorController as AnimatorOverrideController;
        foreach (var pair in overrides)
        {
            try
            {
                // Pairs whose replacement clip tests as null are skipped, which keeps the current
                // clip for that key.
                if (!pair.Value.IsNull())
                {
                    animator[pair.Key] = pair.Value;
                }
            }
            catch(Exception exception)
            {
                Debug.LogError(exception);
            }
        }
    }

    public void Clear()
    {
        if (m_AssetInternalLoader != null)
        {
            // Unsubscribing stops a load that finishes later from being applied.
            m_AssetInternalLoader.onComplete -= OnComplete;
            m_AssetInternalLoader = null;
        }
        if (m_AnimatorOverrideController)
        {
            // Overrides already copied onto the Animator are not reverted here.
            AssetUtility.DestroyAsset(m_AnimatorOverrideController);
            m_AnimatorOverrideController = null;
        }
    }
}

/*
 * Extension methods that switch individual post-processing effects on a volume. Each Display call
 * fetches the effect's settings from the volume's profile, creating the profile and the settings
 * when absent, overrides the needed parameters and enables the effect; each Hide call disables it
 * and can strip it from the profile. Radial blur and grayscale can also return a running tween
 * that animates one parameter.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using DG.Tweening;
public static  class PostProcessVolumeUtility
{

    public static PostProcessProfile TryGetPofile(this PostProcessVolume volume)
    {
        PostProcessProfile profile = volume.profile;
        if (profile == null)
        {
            // A volume with no profile gets a new empty one, assigned back, so the settings calls
            // that follow have a profile to add to.
            profile = new PostProcessProfile();
        }
        volume.profile = profile;
        return profile;
    }

    public static T TryGetSetting<T>(this PostProcessVolume volume)where T : PostProcessEffectSettings
    {
        var profile = TryGetPofile(volume);
        T target = default(T);
        if (profile.TryGetSettings<T>(out target))
        {
            return target;
        }
        // Missing settings are added, so even a Hide call on a fresh volume creates the effect
        // entry before disabling it.
        return profile.AddSettings<T>();
    }


    #region RADIAL_BLUR 
    //径向模糊
    public static Sequence DisplayRadialBlur(this PostProcessVolume volume,float lerp,float time = -1)
    {
        RadialBlur setting = TryGetSetting<RadialBlur>(volume);
        if (setting == null)
        {
            return null;
        }
        setting.enabled.Override(true);
        setting.lerpFactor.Override(lerp);
        setting.leftLerpFactor.Override(0);
        // A non-positive time skips animation: leftLerpFactor jumps straight to lerp and the
        // effect stays on until HideRadialBlur.
        if (time <= 0)
        {
            setting.leftLerpFactor.Override(lerp);
            return null;
        }
        // leftLerpFactor rises from 0 to lerp over time, falls back to 0 over another time, and
        // then the effect is disabled but kept in the profile; lerp 0.5 with time 0.3 runs 0.6
        // seconds in total.
        var seq = DOTween.Sequence().Append(DOTween.To(() => setting.leftLerpFactor.value, x=> setting.leftLerpFactor.Override(x), lerp, time)).Append(DOTween.To(() => setting.leftLerpFactor.value, x => setting.leftLerpFactor.Override(x), 0, time)
                      .OnComplete(() =>{
                          HideRadialBlur(volume);
                      }));
        return seq;
    }

    public static void HideRadialBlur(this PostProcessVolume volume,bool remove = false)
    {
        RadialBlur radialBlurSetting = TryGetSetting<RadialBlur>(volume);
        if (radialBlurSetting == null)
        {
            return;
        }
        radialBlurSetting.enabled.Override(false);
        if (remove)
        {
            // volume.profile is non-null here because TryGetSetting has already assigned one.
            volume.profile.RemoveSettings<RadialBlur>();
        }
    }
    #endregion

    #region GERY_SCALE
    //灰度
    //isGary false 关闭效果 true 打开 
    public static Tweener DisplayGrayscale(this PostProcessVolume volume, bool isGary,float time = 0.8f)
    {
        GrayScale setting = TryGetSetting<GrayScale>(volume);
        if (setting == null)
        {
            return null;
        }
        setting.enabled.Override(isGary);
        // Turning off disables the effect immediately with no tween; turning on restarts blend at
        // 0 and tweens it to 1 over time.
        if (!isGary)
        {
            return null;
        }
        setting.blend.Override(0);
        return DOTween.To(() => setting.blend.value, x => setting.blend.Override(x), 1, time);
    }

    public static void HideGrayscale(this PostProcessVolume volume, bool remove = false)
    {
        GrayScale gray = TryGetSetting<GrayScale>(volume);
        if (gray == null)
        {
            return;
        }
        gray.enabled.Override(false);
        if (remove)
        {
            volume.profile.RemoveSettings<GrayScale>();
        }
    }
    #endregion


    #region BLOOM

    public static void DisplayBloom(this PostProcessVolume volume, float intensity,float threshold)
    {
        Bloom setting = TryGetSetting<Bloom>(volume);
        if (setting == null)
        {
            return;
        }
        setting.enabled.Override(true);
        setting.intensity.Override(intensity);
        setting.threshold.Override(threshold);
    }

    public static void HideBloom(this PostProcessVolume volume, bool remove = false)
    {
        Bloom setting = TryGetSetting<Bloom>(volume);
        if (setting == null)
        {
            return;
        }
        setting.enabled.Override(false);
        if (remove)
        {
            volume.profile.RemoveSettings<Bloom>();
        }
    }
    #endregion


    #region DepthOfField

    //焦距 光圈光斑直径 焦长
    public static void DisplayDepthOfField(this PostProcessVolume volume, float focusDistance, float aperture,float focalLength)
    {
        DepthOfField setting = TryGetSetting<DepthOfField>(volume);
        if (setting == null)
        {
            return;
        }
        setting.enabled.Override(true);
        // Override sets each value and marks it as overridden, so this volume's values take part
        // in blending instead of the defaults.
        setting.focusDistance.Override(focusDistance);
        setting.aperture.Override(aperture);
        setting.focalLength.Override(focalLength);
    }

    public static void HideDepthOfField(this PostProcessVolume volume, bool remove = false)
    {
        DepthOfField setting = TryGetSetting<DepthOfField>(volume);
        if (setting == null)
        {
            return;
        }
        setting.enabled.Override(false);
        if (remove)
        {
            volume.profile.RemoveSettings<DepthOfField>();
        }
    }

    #endregion

}

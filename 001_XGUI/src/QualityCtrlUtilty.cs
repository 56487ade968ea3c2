using System.Collections.Generic;
using PelviZa;
using SelneRo.Fight;


/// <summary>
/// Shows or hides effect children according to the chosen graphics quality.
/// </summary>
public class QualityCtrlUtilty
{
    public static void EffectQualityHandle(UnityEngine.GameObject go, int qualityLevel)
    {
        // The list is pooled and released at the end; an exception in between would leave it
        // unreleased.
        List<UnityEngine.Transform> childTransList = ListPool<UnityEngine.Transform>.Get();
        go.GetComponentsInChildren<UnityEngine.Transform>(childTransList);
        foreach (var childTrans in childTransList)
        {
            int childLayer = childTrans.gameObject.layer;
            // Only children on the particle layers are touched; others keep their active state.
            if (childLayer >= GMEntityDefine.ParticleHighLayer && childLayer <= GMEntityDefine.ParticleLowLayer)
            {
                if (qualityLevel == 2)  //Low
                {
                    // Each level shows its own layer and all layers numbered above it; unknown
                    // levels such as 1 change nothing.
                    childTrans.gameObject.SetActive(childLayer >= GMEntityDefine.ParticleLowLayer);
                }
                else if (qualityLevel == 3) //Medium
                {
                    childTrans.gameObject.SetActive(childLayer >= GMEntityDefine.ParticleMidLayer);
                }
                else if (qualityLevel == 4)  //High
                {
                    childTrans.gameObject.SetActive(childLayer >= GMEntityDefine.ParticleHighLayer);
                }
                else if (qualityLevel == 0) //Off
                {
                    childTrans.gameObject.SetActive(false);
                }
            }
        }
        ListPool<UnityEngine.Transform>.Release(childTransList);
    }

    public static void CGEffectQualityCtrl(UnityEngine.GameObject cgObj)
    {
        var effNode = cgObj.transform.Find("eff");
        // The "effect" node is looked up only when "eff" is missing; with neither, nothing
        // changes.
        if (effNode == null)
            effNode = cgObj.transform.Find("effect");
        if (effNode == null)
            return;

        var effectObj = effNode.gameObject;

        var qualityLevel = (int)QualityManager.currentLevel;
        // true includes inactive children, so a disabled XEffectVisible still gets updated.
        var visible = effectObj.GetComponentInChildren<XEffectVisible>(true);
        if (visible != null)
        {
            visible.entityType = 0;
            visible.UpdateQaulity(qualityLevel);
        }

        var comp = effectObj.GetComponent<ETQualityAgent>();
        if (comp == null)
            comp = effectObj.AddComponent<ETQualityAgent>();
        if (comp != null)
        {
            comp.isCgStory = true; //error for UGUI or other story, cg is ok
            comp.belongType = 0;
            comp.ShowByQuality(qualityLevel, true);
        }
    }

    public static void AvatarEffectQualityCtrl(XAvatar xAvatar,UnityEngine.GameObject targetobj,bool ctrlParticle = true)
    {
        if (targetobj == null)
        {
            return;
        }
        int boneQuality = (int)xAvatar.boneEffQuality;
        // A bone effect quality of 0 is treated as 1.
        if ((int)xAvatar.boneEffQuality == 0)
        {
            boneQuality = 1;
        }
        int entityType = -1;
        if (xAvatar.isUI)               //ui inner 
            entityType = -1;
        else
            entityType = xAvatar.entityType;

        // entityType 1 forces quality 1; types above 1 drop one level, e.g. 3 becomes 2, but never
        // below 1.
        if (entityType == 1)
        {
            boneQuality = 1;
        }
        else if(entityType > 1 && boneQuality > 1)
        {
            boneQuality -= 1;
        }

        if (ctrlParticle)
            targetobj.SetActive(true);

        var visible = targetobj.GetComponentInChildren<XEffectVisible>(true);
        if (visible != null)
        {
            visible.entityType = entityType;
            visible.UpdateAvatarQaulity(boneQuality);
            // With an XEffectVisible present, the agent below always runs, even if ctrlParticle
            // was false.
            ctrlParticle = true;
        }

        if (ctrlParticle)
        {
            var comp = targetobj.GetComponent<ETQualityAgent>();
            // For UI avatars the agent is never added, only used if already present.
            if (comp == null && !xAvatar.isUI) 
                comp = targetobj.AddComponent<ETQualityAgent>();
            if (comp != null)
            {
                comp.belongType = entityType;
                // The agent gets quality one above boneQuality, e.g. 1 becomes 2.
                comp.ShowByQuality(boneQuality + 1, true);
            }
        }
    }

    public static void MyEffectCtrl(UnityEngine.GameObject obj)
    {
        var qualityLevel = (int)QualityManager.currentLevel;
        // Unlike CGEffectQualityCtrl, inactive children are not searched here.
        var visible = obj.GetComponentInChildren<XEffectVisible>();
        if (visible != null)
        {
            visible.entityType = 0;
            visible.UpdateQaulity(qualityLevel);
        }

        var comp = obj.GetComponent<ETQualityAgent>();
        if (comp == null)
            comp = obj.AddComponent<ETQualityAgent>();
        comp.belongType = 0;
        // forceUpdate false, unlike the CG and avatar paths.
        comp.ShowByQuality(qualityLevel, false);
    }

}

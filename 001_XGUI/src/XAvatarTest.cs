/*
 * Builds a test avatar on a new child object, adds parts 0 to 3 to its XAvatar, and shows
 * on-screen buttons. The buttons swap part 1's asset, activate the avatar, set part 0's skeleton,
 * skin, hair, face and animation assets, and cycle part 0's hair.
 */
using UnityEngine;
using PelviZa;

public class XAvatarTest : MonoBehaviour
{
    PelviZa.XAvatar xavatar;

    public string[] bodys = { "n_bh_tpose.prefab", "n_blxr_tpose.prefab", "n_ce_tpose.prefab", "m_1jzq_tpose.prefab" };
    public string[] hairs = { "z_zs_tou_skin.prefab", "z_qs_yysz_tou_skin.prefab", "z_qs_wlsz_tou_skin.prefab"};
    /// <summary>
    /// Cycle positions into bodys and hairs; each is read and then advanced, and wraps to 0 at the
    /// array length.
    /// </summary>
    int bodyIdx, hairidx;

    void Start()
    {
        GameObject go = new GameObject("Avatar");
        go.transform.SetParent(transform);

        xavatar = go.AddComponent<PelviZa.XAvatar>();
        xavatar.AddPart(0);
        xavatar.AddPart(1);
        xavatar.AddPart(2);
        xavatar.AddPart(3);
    }

    void OnGUI()
    {
        if (GUILayout.Button("改变身体", GUILayout.Width(200), GUILayout.Height(100)))
        {
            // With four bodies, clicks use indices 0, 1, 2, 3 and then start again at 0.
            xavatar.GetPart(1).assetName = bodys[bodyIdx++];
            if (bodyIdx >= bodys.Length)
                bodyIdx = 0;
        }

        if (GUILayout.Button("激活", GUILayout.Width(200), GUILayout.Height(100)))
        {
            xavatar.SetActive(true);
        }

        if (GUILayout.Button("设置骨骼与身体", GUILayout.Width(200), GUILayout.Height(100)))
        {
            XAvatarBodyPart part = xavatar.GetPart(0) as XAvatarBodyPart;
            part.assetName = "z_zs_skl.prefab";
            part.bodyAssetName = "z_zs_skin.prefab";
            part.hairAssetName = "z_zs_tou_skin.prefab";
            part.faceAssetName = "z_zs_lian_skin.prefab";
            part.animationAssetName = "Temp_oc.overrideController";
        }

        if (GUILayout.Button("换头", GUILayout.Width(200), GUILayout.Height(100)))
        {
            // Changing only the hair name relies on part 0 being the XAvatarBodyPart that the
            // skeleton button fills in.
            var part = xavatar.GetPart(0) as XAvatarBodyPart;
            part.hairAssetName = hairs[hairidx++];
            if (hairidx >= hairs.Length)
                hairidx = 0;
        }
    }
}

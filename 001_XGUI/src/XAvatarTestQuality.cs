using PelviZa;
using UnityEngine;

public class XAvatarTestQuality : MonoBehaviour
{
    PelviZa.XAvatar xavatar;

    public string[] bodys = { "n_bh_tpose.prefab", "n_blxr_tpose.prefab", "n_ce_tpose.prefab", "m_1jzq_tpose.prefab" };
    public string[] hairs = { "z_zs_tou_skin.prefab", "z_qs_yysz_tou_skin.prefab", "z_qs_wlsz_tou_skin.prefab"};

    int bodyIdx, hairidx;
    bool effectVisible = true;
    /// <summary>
    /// Part index passed to SetPartEffectVisible; -1 is the inspector default.
    /// </summary>
    public int bodyType = -1;
    private bool isexName;

    void Start()
    {
        xavatar = gameObject.GetComponent<PelviZa.XAvatar>();
    }

    void OnGUI()
    {
    }

    void Update()
    {
        // Because of the else-if, U wins when both keys are released in the same frame.
        if (Input.GetKeyUp(KeyCode.U))
        {
            xavatar.skinQuality = PelviZa.XAvatar.SkinQuality.Normal;
        }
        else if (Input.GetKeyUp(KeyCode.I))
        {
            xavatar.skinQuality = PelviZa.XAvatar.SkinQuality.Low;
        }

        if (Input.GetKeyDown(KeyCode.O))
        {
            effectVisible = !effectVisible;
            Debug.Log("---->" + effectVisible);
            xavatar.SetPartEffectVisible(bodyType, effectVisible);
        }

        if (Input.GetKeyDown(KeyCode.K))
        {
            isexName = !isexName;
            string exName = isexName ? "zuijiu" : string.Empty;
            // The part index here comes from the static XAvatar.bodyType, not from this
            // component's bodyType field.
            xavatar.GetPart(PelviZa.XAvatar.bodyType).animationExName = exName;
        }
    }
}

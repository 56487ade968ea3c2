/*
 * Fills three UI containers with rows of sample text, each row using a different outline or shadow
 * setup. AddOutline, AddShadow and AddMix clone a prefab carrying an XTextMeshProUGUI and give
 * each clone its own material copy with random colors. When isNew is true they use prefab1 and the
 * first material of each pair; otherwise they use prefab2 and the second. The AddDefault methods
 * clone prefab3 and use the built-in UI Outline and Shadow components instead. Each container has
 * a counter that places the next row 20 units below the last, and the Clear methods empty a
 * container and reset its counter.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using XGUI;

public class FontTest : MonoBehaviour
{
    /// <summary>
    /// Row counters for the outline, shadow and mixed containers. AddDefault1/2/3 share them with
    /// AddOutline/AddShadow/AddMix, so both kinds of row stack in one column per container.
    /// </summary>
    public int oulineCount = 0;
    public int underlayCount = 0;
    public int mixCount = 0;

    public Transform outlineTrans;
    public Transform shadowTrans;
    public Transform mixrans;
    public GameObject prefab1;
    public GameObject prefab2;
    public GameObject prefab3;



    [SerializeField]
    public Material outline1 = null;
    [SerializeField]
    public Material outline2 = null;
    [SerializeField]
    public Material shadow1 = null;
    [SerializeField]
    public Material shadow2 = null;
    [SerializeField]
    public Material mix1 = null;
    [SerializeField]
    public Material mix2 = null;

    public void AddOutline(bool isNew)
    {
        GameObject go = Instantiate(isNew ? prefab1 : prefab2) as GameObject;
        go.transform.SetParent(outlineTrans);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        // The clone is parented, reset to unit scale and zero position, then moved down by count *
        // 20. The third row (count 2) lands at (0, -40).
        go.GetComponent<RectTransform>().anchoredPosition = Vector2.down * oulineCount * 20;
        oulineCount++;
        // A new Material is built from the template so each row gets its own random outline color
        // without changing the shared asset or the other rows.
        Material ma = new Material(isNew ? outline1 : outline2);
        float uValue = Random.Range(0f, 1f);
        float vValue = Random.Range(0f, 1f);
        float wValue = Random.Range(0f, 1f);
        // Enables TextMeshPro's outline keyword, then sets color and width. _OutlineWidthEX is
        // only written on the isNew material.
        ma.EnableKeyword(ShaderUtilities.Keyword_Outline);
        ma.SetColor("_OutlineColor", new Color(uValue, vValue, wValue));
        ma.SetFloat("_OutlineWidth", 1);
        if (isNew)
        {
            ma.SetFloat("_OutlineWidthEX", 1);
        }
        go.GetComponent<XTextMeshProUGUI>().fontMaterial = ma;
    }

    public void AddShadow(bool isNew)
    {
        GameObject go = Instantiate(isNew ? prefab1 : prefab2) as GameObject;
        go.transform.SetParent(shadowTrans);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.GetComponent<RectTransform>().anchoredPosition = Vector2.down * underlayCount * 20;
        underlayCount++;
        Material ma = new Material(isNew ? shadow1 : shadow2);
        float uValue = Random.Range(0f, 1f);
        float vValue = Random.Range(0f, 1f);
        float wValue = Random.Range(0f, 1f);
        ma.EnableKeyword(ShaderUtilities.Keyword_Underlay);
        ma.SetColor("_UnderlayColor", new Color(uValue, vValue, wValue));
        if (isNew)
        {
            // With int arguments Random.Range excludes the upper bound, so the direction is a
            // whole number from 0 to 319. The width is a float from 0.5 to 1.
            ma.SetFloat("_UnderlayDirection", Random.Range(0, 320));
            ma.SetFloat("_UnderlayWidth", Random.Range(0.5f, 1f));
        }

        go.GetComponent<XTextMeshProUGUI>().fontMaterial = ma;
    }

    public void AddMix(bool isNew)
    {
        GameObject go = Instantiate(isNew ? prefab1 : prefab2) as GameObject;
        go.transform.SetParent(mixrans);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.GetComponent<RectTransform>().anchoredPosition = Vector2.down * mixCount * 20;
        mixCount++;
        // Outline and underlay get separate random colors, and both keywords are enabled on the
        // one material copy.
        Material ma = new Material(isNew ? mix1 : mix2);
        float uValue1 = Random.Range(0f, 1f);
        float vValue1 = Random.Range(0f, 1f);
        float wValue1 = Random.Range(0f, 1f);
        float uValue2 = Random.Range(0f, 1f);
        float vValue2 = Random.Range(0f, 1f);
        float wValue2 = Random.Range(0f, 1f);

        ma.EnableKeyword(ShaderUtilities.Keyword_Underlay);
        ma.EnableKeyword(ShaderUtilities.Keyword_Outline);
        ma.SetColor("_OutlineColor", new Color(uValue1, vValue1, wValue1));
        ma.SetFloat("_OutlineWidth", 1);
        ma.SetColor("_UnderlayColor", new Color(uValue2, vValue2, wValue2));
        if (isNew)
        {
            ma.SetFloat("_OutlineWidthEX", 1);
            ma.SetFloat("_UnderlayDirection", Random.Range(0, 320));
            ma.SetFloat("_UnderlayWidth", Random.Range(0.5f, 1f));
        }

        go.GetComponent<XTextMeshProUGUI>().fontMaterial = ma;
    }

    public void AddDefault1()
    {
        GameObject go = Instantiate(prefab3) as GameObject;
        go.transform.SetParent(outlineTrans);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.GetComponent<RectTransform>().anchoredPosition = Vector2.down * oulineCount * 20;
        oulineCount++;
        // prefab3 rows use UnityEngine.UI effect components instead of a font material. Only
        // effectColor is randomized; other settings keep their defaults.
        Outline ou = go.AddComponent<Outline>();
        float uValue = Random.Range(0f, 1f);
        float vValue = Random.Range(0f, 1f);
        float wValue = Random.Range(0f, 1f);
        ou.effectColor = new Color(uValue, vValue, wValue);
    }

    public void AddDefault2()
    {
        GameObject go = Instantiate(prefab3) as GameObject;
        go.transform.SetParent(shadowTrans);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.GetComponent<RectTransform>().anchoredPosition = Vector2.down * underlayCount * 20;
        underlayCount++;
        Shadow s = go.AddComponent<Shadow>();
        float uValue = Random.Range(0f, 1f);
        float vValue = Random.Range(0f, 1f);
        float wValue = Random.Range(0f, 1f);
        s.effectColor = new Color(uValue, vValue, wValue);
    }

    public void AddDefault3()
    {
        GameObject go = Instantiate(prefab3) as GameObject;
        go.transform.SetParent(mixrans);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.GetComponent<RectTransform>().anchoredPosition = Vector2.down * mixCount * 20;
        mixCount++;
        // Two Shadow components are added, each with its own random color.
        Shadow s = go.AddComponent<Shadow>();
        float uValue1 = Random.Range(0f, 1f);
        float vValue1 = Random.Range(0f, 1f);
        float wValue1 = Random.Range(0f, 1f);
        s.effectColor = new Color(uValue1, vValue1, wValue1);
        Shadow ou = go.AddComponent<Shadow>();
        float uValue2 = Random.Range(0f, 1f);
        float vValue2 = Random.Range(0f, 1f);
        float wValue2 = Random.Range(0f, 1f);
        ou.effectColor = new Color(uValue2, vValue2, wValue2);
    }

    public void Clear1()
    {
        // Children are gathered into a list first because DestroyImmediate removes each child from
        // outlineTrans at once, which would shift indices under a loop over GetChild.
        List<GameObject> gos = new List<GameObject>();
        for (int i = 0; i < outlineTrans.childCount; i++)
        {
            gos.Add(outlineTrans.GetChild(i).gameObject);
        }

        for (int i = 0; i < gos.Count; i++)
        {
            DestroyImmediate(gos[i]);
        }

        // Resetting the counter makes the next added row start again at the top.
        oulineCount = 0;
    }

    public void Clear2()
    {
        List<GameObject> gos = new List<GameObject>();
        for (int i = 0; i < shadowTrans.childCount; i++)
        {
            gos.Add(shadowTrans.GetChild(i).gameObject);
        }

        for (int i = 0; i < gos.Count; i++)
        {
            DestroyImmediate(gos[i]);
        }

        underlayCount = 0;
    }

    public void Clear3()
    {
        List<GameObject> gos = new List<GameObject>();
        for (int i = 0; i < mixrans.childCount; i++)
        {
            gos.Add(mixrans.GetChild(i).gameObject);
        }

        for (int i = 0; i < gos.Count; i++)
        {
            DestroyImmediate(gos[i]);
        }

        mixCount = 0;
    }
}

/*
 * Holds the layer indices of the UI and UIHide layers, looked up by name.
 */
using UnityEngine;

public class XDefine
{
    public static int s_UILayer = LayerMask.NameToLayer("UI");
    public static int s_HideLayer = LayerMask.NameToLayer("UIHide");
}

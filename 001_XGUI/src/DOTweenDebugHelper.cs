/*
 * Finds which tweened UI element sits under a given view. Start caches DOTween's internal
 * active-tween array by reflection. CheckActiveTween then scans that array for a live, enabled
 * Component target whose Transform is the view or one of its descendants, using a depth-limited
 * recursive search. Start must run before CheckActiveTween, because activeTweens stays null until
 * then.
 */
using DG.Tweening;
using System.Reflection;
using UnityEngine;

public class DOTweenDebugHelper : MonoBehaviour
{
    ///<summary>
    /// 当前所有活跃Tween
    ///</summary>
    public Tween[] activeTweens;
    private void Start()
    {
        var field = typeof(DOTween).Assembly
            .GetType("DG.Tweening.Core.TweenManager")
            .GetField("_activeTweens", BindingFlags.Static | BindingFlags.NonPublic);

        // GetValue takes null because the field is static.
        activeTweens = field.GetValue(null) as Tween[];
    }

    public string CheckActiveTween(Transform viewTrans)
    {
        if (viewTrans == null) return "";
        for (int i = 0; i < activeTweens.Length; i++)
        {
            var tween = activeTweens[i];
            if (tween == null) continue;
            if (tween.target == null) continue; // 防止对象已经被销毁
            var comp = tween.target as Component;
            if (comp == null) continue; // 只针对 Component 类型目标
            if (!comp.gameObject.activeSelf) continue; // 忽略未激活的 GameObject
            MonoBehaviour mono = comp as MonoBehaviour;
            if (mono != null && !mono.enabled) continue; // 忽略禁用的脚本
            // Only the first match in array order is returned, so with several tweened children
            // just one name comes back. An empty string means no match or a null viewTrans.
            if (CheckIsChild(viewTrans, comp.transform))
            {
                return comp.transform.name;
            }
        }
        return "";
    }
    public bool CheckIsChild(Transform trans1, Transform trans2)
    {
        // With depth 20, trans1 itself is compared, and so are descendants down to 19 levels below
        // it. Deeper matches report false.
        const int MAX_DEPTH = 20;
        return CheckChildRecursive(trans1, trans2, MAX_DEPTH);
    }

    private bool CheckChildRecursive(Transform trans1, Transform trans2, int depth)
    {
        // 达到最大递归深度，放弃继续向下找
        if (depth <= 0) return false;

        if (trans1 == trans2) return true;

        // 递归查找 trans1 所有直接子节点
        for (int i = 0; i < trans1.childCount; i++)
        {
            // 只将深度减 1，防止意外死循环
            if (CheckChildRecursive(trans1.GetChild(i), trans2, depth - 1))
            {
                return true;
            }
        }

        return false;
    }
}

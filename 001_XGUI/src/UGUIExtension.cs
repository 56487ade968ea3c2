using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Extensions of the UI components.
/// </summary>
public static class UGUIExtension
{
    public static void AddClickEvent(this Button button, UnityAction action)
    {
        button.onClick.AddListener(action);
    }
}

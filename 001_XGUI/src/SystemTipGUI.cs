/*
 * Shows a short one-line tip through a single view that is created on first use. Show builds the
 * view from Resources, keeps it across scene loads and sets its Canvas sorting order to 1100.
 * ShowTip then sets the text and schedules HideTip by name with Invoke.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The built-in tip (Resources view "SystemTipGUI"): one line of text over everything, hidden
/// again after the given time. A new tip replaces the one showing.
/// </summary>
public class SystemTipGUI : MonoBehaviour
{
    public const string ViewPath = "SystemTipGUI";
    private const int SortingOrder = 1100;

    private static SystemTipGUI s_Instance;

    public static void Show(string tip, float duration = 2f)
    {
        if (s_Instance == null)
        {
            GameObject view = Instantiate(Resources.Load<GameObject>(ViewPath));
            view.name = ViewPath;
            DontDestroyOnLoad(view);
            s_Instance = view.TryGetComponent<SystemTipGUI>();
            Canvas canvas = view.GetComponent<Canvas>();
            if (canvas != null)
            {
                canvas.sortingOrder = SortingOrder;
            }
        }
        s_Instance.ShowTip(tip, duration);
    }

    public static void Hide()
    {
        if (s_Instance != null)
        {
            s_Instance.HideTip();
        }
    }

    public static bool isShowing
    {
        get { return s_Instance != null && s_Instance.gameObject.activeSelf; }
    }

    private void ShowTip(string tip, float duration)
    {
        // Cancelling the pending hide lets a new tip run its full time: a 2 s tip shown at 0 s and
        // another shown at 1 s hides at 3 s, not 2 s.
        CancelInvoke();
        transform.Find("Panel/Text").GetComponent<Text>().text = tip ?? string.Empty;
        gameObject.SetActive(true);
        Invoke("HideTip", duration);
    }

    private void HideTip()
    {
        CancelInvoke();
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        if (s_Instance == this)
        {
            // Clears the static reference so the next Show builds a fresh view.
            s_Instance = null;
        }
    }
}

/*
 * Keeps one lazily built loading view that lives across scene loads. Open shows and resets it,
 * SetProgress writes the bar and text, and Close hides it without destroying it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The built-in loading screen (Resources view "DefaultLoaderGUI"): a progress bar and a line of
/// text, shown from Open until Close.
/// </summary>
public class DefaultLoaderGUI : MonoBehaviour
{
    public const string ViewPath = "DefaultLoaderGUI";
    /// <summary>
    /// Lower than the alert window's 1000, so an alert draws above the loading screen.
    /// </summary>
    private const int SortingOrder = 900;

    private static DefaultLoaderGUI s_Instance;

    public static DefaultLoaderGUI Open()
    {
        if (s_Instance == null)
        {
            GameObject view = Instantiate(Resources.Load<GameObject>(ViewPath));
            view.name = ViewPath;
            DontDestroyOnLoad(view);
            s_Instance = view.TryGetComponent<DefaultLoaderGUI>();
            Canvas canvas = view.GetComponent<Canvas>();
            if (canvas != null)
            {
                canvas.sortingOrder = SortingOrder;
            }
        }
        s_Instance.gameObject.SetActive(true);
        // Each Open starts over at 0 with empty text.
        s_Instance.SetValue(0f, string.Empty);
        return s_Instance;
    }

    /// <summary>
    /// Progress 0..1; the text is shown under the bar.
    /// </summary>
    public static void SetProgress(float progress, string text)
    {
        // Before the first Open, or after the view is destroyed, progress updates are dropped.
        if (s_Instance != null)
        {
            s_Instance.SetValue(progress, text);
        }
    }

    public static void Close()
    {
        if (s_Instance != null)
        {
            s_Instance.gameObject.SetActive(false);
        }
    }

    public static bool isOpen
    {
        get { return s_Instance != null && s_Instance.gameObject.activeSelf; }
    }

    private void SetValue(float progress, string text)
    {
        // Clamped, so 1.3 shows as a full bar and -0.2 as an empty one.
        transform.Find("Panel/Progress").GetComponent<Slider>().value = Mathf.Clamp01(progress);
        transform.Find("Panel/Text").GetComponent<Text>().text = text ?? string.Empty;
    }

    private void OnDestroy()
    {
        if (s_Instance == this)
        {
            // Clearing the static lets the next Open build a new view.
            s_Instance = null;
        }
    }
}

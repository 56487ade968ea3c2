using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The built-in alert window (Resources view "DefaultAlertGUI"), used before the game's own UI is
/// up: a title, a message and up to two buttons. Only one alert shows at a time; Open reuses it.
/// A button click reports the button (ButtonOpt.Sure or ButtonOpt.Cancel) to onClick and closes
/// the alert; with ButtonOpt.None it stays until Close.
/// </summary>
public class DefaultAlertGUI : MonoBehaviour
{
    [Flags]
    public enum ButtonOpt
    {
        None = 0,
        Sure = 1,
        Cancel = 2,
        SureAndCancel = Sure | Cancel,
    }

    public const string ViewPath = "DefaultAlertGUI";
    private const int SortingOrder = 1000;

    private static DefaultAlertGUI s_Instance;

    public Action<int> onClick;

    private bool m_IsOpen;

    public bool isOpen
    {
        get { return m_IsOpen; }
    }

    public static DefaultAlertGUI Open(string title, string content, string sureText, string cancelText, ButtonOpt buttons)
    {
        if (s_Instance == null)
        {
            GameObject view = Instantiate(Resources.Load<GameObject>(ViewPath));
            view.name = ViewPath;
            DontDestroyOnLoad(view);
            s_Instance = view.TryGetComponent<DefaultAlertGUI>();
            Transform root = view.transform;
            root.Find("Panel/Sure").GetComponent<Button>().onClick.AddListener(s_Instance.OnSure);
            root.Find("Panel/Cancel").GetComponent<Button>().onClick.AddListener(s_Instance.OnCancel);
            Canvas canvas = view.GetComponent<Canvas>();
            if (canvas != null)
            {
                canvas.sortingOrder = SortingOrder;
            }
        }
        s_Instance.Show(title, content, sureText, cancelText, buttons);
        return s_Instance;
    }

    public static void Close()
    {
        if (s_Instance != null)
        {
            s_Instance.Hide();
        }
    }

    /// <summary>
    /// A coroutine yields it to wait until the alert is closed.
    /// </summary>
    public CustomYieldInstruction Wait()
    {
        return new WaitUntil(() => !m_IsOpen);
    }

    private void Show(string title, string content, string sureText, string cancelText, ButtonOpt buttons)
    {
        onClick = null;
        Transform root = transform;
        SetText(root, "Panel/Title", title);
        SetText(root, "Panel/Content", content);
        SetText(root, "Panel/Sure/Text", sureText);
        SetText(root, "Panel/Cancel/Text", cancelText);
        root.Find("Panel/Sure").gameObject.SetActive((buttons & ButtonOpt.Sure) != 0);
        root.Find("Panel/Cancel").gameObject.SetActive((buttons & ButtonOpt.Cancel) != 0);
        m_IsOpen = true;
        gameObject.SetActive(true);
    }

    private void Hide()
    {
        m_IsOpen = false;
        gameObject.SetActive(false);
    }

    private void OnSure()
    {
        Click(ButtonOpt.Sure);
    }

    private void OnCancel()
    {
        Click(ButtonOpt.Cancel);
    }

    private void Click(ButtonOpt button)
    {
        Action<int> handler = onClick;
        onClick = null;
        Hide();
        if (handler != null)
        {
            handler((int)button);
        }
    }

    private static void SetText(Transform root, string path, string value)
    {
        Transform t = root.Find(path);
        Text text = t != null ? t.GetComponent<Text>() : null;
        if (text != null)
        {
            text.text = value ?? string.Empty;
        }
    }

    private void OnDestroy()
    {
        if (s_Instance == this)
        {
            s_Instance = null;
        }
    }
}

/*
 * Lists device properties. Refresh reflects over every public static parameterless method of
 * UnityEngine.SystemInfo, which includes its property getters, and invokes each one. It writes the
 * names, with the get_ prefix removed, into one text and the values line by line into a second
 * text laid over it. Refresh runs from Start and again on every OnEnable.
 */
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class XProfilerDevice : MonoBehaviour
{
    private Text m_Text;
    private Text m_TextValue;

    private void Start()
    {
        m_Text = transform.Find("Scroll View/Viewport/Content").GetComponent<Text>();
        m_TextValue = transform.Find("Scroll View/Viewport/Content/Text_value").GetComponent<Text>();
        Refresh();
    }

    private void OnEnable()
    {
        Refresh();
    }

    private void Refresh()
    {
        // On first activation OnEnable runs before Start has looked up the texts.
        if (m_Text == null)
        {
            return;
        }

        var systemInfo = typeof(SystemInfo);
        var methodInfos = systemInfo.GetMethods(BindingFlags.Public | BindingFlags.Static);
        var stringBuilder = new StringBuilder();
        var sbValue = new StringBuilder();
        foreach (var methodInfo in methodInfos)
        {
            if (methodInfo.GetParameters().Length == 0)
            {
                var result = systemInfo.InvokeMember(methodInfo.Name,
                    BindingFlags.InvokeMethod, null, null, new object[0]);
                stringBuilder.AppendLine(methodInfo.Name.Replace("get_", ""));
                sbValue.AppendLine(result.ToString());
            }
        }
        m_Text.text = stringBuilder.ToString();
        m_TextValue.text = sbValue.ToString();
    }

}

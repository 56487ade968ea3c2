/*
 * At Start, sets the weather on the XEnvironmentSetting of a GameObject named XScene, if both
 * exist.
 */
using UnityEngine;

public class XSStoryChangeWeather : MonoBehaviour
{

    private XEnvironmentSetting setting;

    public int weatherType;

    void Start()
    {
        GameObject xscene = GameObject.Find("XScene");

        if (xscene != null)
        {
            setting = xscene.GetComponent<XEnvironmentSetting>();

            if (setting != null)
            {
                // The int is cast straight to the enum, so it must equal a WeatherType member's
                // number to name a defined weather.
                setting.weatherType = (XEnvironmentSetting.WeatherType)weatherType;
            }
        }
    }
}

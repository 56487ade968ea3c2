/*
 * On Awake, passes the chosen weather and skylight as integers to ChangeWeather when a game
 * interface is set; None sends -1.
 */
using UnityEngine;



public class XSWeatherSys : MonoBehaviour
{
	public enum Weather
    {
		None = -1,
		Default = 0,
		Wetness = 1,
		Snow = 2,
    }

	public enum Skylight
    {
		None = -1,
		Day = 1,
		Night = 2,
    }

	public Weather weather = Weather.None;

	public Skylight skylight = Skylight.None;

	private void Awake()
	{
		if(null != XSInterface.gameInterface)
        {
			XSInterface.gameInterface.ChangeWeather((int)weather, (int)skylight);
        }
    }

}

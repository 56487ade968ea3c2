using UnityEngine;
using System;

public class FDeltaFPS2 : MonoBehaviour
{
	// Use this for initialization
	public int Fps;
	public Boolean Switch;
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		// Checked every tenth frame, and written only when it differs from Fps.
		if (Time.frameCount % 10 == 0)
		{
			if (Switch == true)
			{
				if (Application.targetFrameRate != Fps)
				{
					Application.targetFrameRate = Fps;
				}
			}
		}
	}
}

/*
 * Applies a resolution scale to the attached camera's render buffers, calling
 * ScalableBufferManager.ResizeBuffers in LateUpdate only when the factor differs from the last one
 * applied.
 */
using System;
using UnityEngine;

public class CameraDynamicResolution : MonoBehaviour
{
	[Range(0.1f, 1.0f)]
	[SerializeField]
	float m_ScaleFactor = 1f;
	float m_OldScaleFactor = 1f;

	Camera m_Camera;

	void Awake()
	{
		m_Camera = GetComponent<Camera>();
		if (m_Camera)
		{
			m_Camera.allowDynamicResolution = true;
		}
	}

	public void SetResolution(float scaleFactor)
    {
		// Out-of-range input is clamped, so 1.5 becomes 1 and -0.2 becomes 0.
		scaleFactor = Mathf.Clamp01(scaleFactor);
		m_ScaleFactor = scaleFactor;
	}

	void LateUpdate()
	{
		if(!m_Camera)
        {
			return;
        }
		if (m_OldScaleFactor != m_ScaleFactor)
		{
			ScalableBufferManager.ResizeBuffers(m_ScaleFactor, m_ScaleFactor);
			m_OldScaleFactor = m_ScaleFactor;
		}
	}
	
}

/*
 * Sets the water rendering quality of the WaterBase and Water components on this object from
 * QualityManager.currentLevel. It applies the setting once in Awake and again on each onChange
 * event, and unsubscribes in OnDestroy.
 */
using UnityEngine;
using SelneRo;

public class WaterQuality : MonoBehaviour
{
	private UnityStandardAssets.Water.WaterBase m_Water;
	private UnityStandardAssets.Water.Water m_Water2;
	public bool isUI = false;

	void Awake()
	{
		m_Water = GetComponent<UnityStandardAssets.Water.WaterBase>();
		m_Water2 = GetComponent<UnityStandardAssets.Water.Water>();

		// isUI is read only here in Awake, so changing it later does not toggle fog.
		if (isUI && m_Water2)
		{
			m_Water2.disableFog = true;
		}
		QualityManager.onChange += OnQualityChange;
		UpdateQuality();
	}

	void OnQualityChange(QualityManager.QualityLevel arg0, QualityManager.QualityLevel arg1)
	{
		UpdateQuality();
	}

	void UpdateQuality()
	{
		// Three tiers by enum order: above Middle gives High and Refractive, above Low but not
		// above Middle gives Medium and Reflective, and anything else gives Low and Simple.
		if (QualityManager.currentLevel > QualityManager.QualityLevel.Middle)
		{
			if (m_Water)
			{
				m_Water.waterQuality = UnityStandardAssets.Water.WaterQuality.High;
			}

			if (m_Water2)
			{
				m_Water2.waterMode = UnityStandardAssets.Water.Water.WaterMode.Refractive;
			}
		}
		else if (QualityManager.currentLevel > QualityManager.QualityLevel.Low)
		{
			if (m_Water)
			{
				m_Water.waterQuality = UnityStandardAssets.Water.WaterQuality.Medium;
			}

			if (m_Water2)
			{
				m_Water2.waterMode = UnityStandardAssets.Water.Water.WaterMode.Reflective;
			}
		}
		else
		{
			if (m_Water)
			{
				m_Water.waterQuality = UnityStandardAssets.Water.WaterQuality.Low;
			}

			if (m_Water2)
			{
				m_Water2.waterMode = UnityStandardAssets.Water.Water.WaterMode.Simple;
			}
		}
	}

	void OnDestroy()
	{
		QualityManager.onChange -= OnQualityChange;
	}
}

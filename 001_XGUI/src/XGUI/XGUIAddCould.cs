/*
 * Plays a cloud transition effect by loading a prefab, playing a start animation on its Animator
 * and later an end animation. ShowCloudEffAnim starts it, loading the prefab in a coroutine on
 * first use and replaying the start clip after that. Update counts scaled time while playing. At
 * m_DurationTime it invokes onProgressDone, and it either hides at once or, with auto-hide off,
 * keeps running until m_DurationTimeEx. Both load failure paths reset the state and still invoke
 * onProgressDone, so a waiting caller is always released.
 */
using System;
using System.Collections;
using UnityEngine;


namespace XGUI
{
	/// <summary>
	/// 界面之间的云雾效果
	/// 允许配置云雾动画资源名称，以及播放动画命名
	/// 考虑到不同表现的动画，动画可能不会经历整个动画过程
	/// </summary>
	/// 
	public class XGUIAddCould : MonoBehaviour
	{
		public Action onProgressDone;
		[SerializeField]
		private string m_effName = "ui_yun_eff3.prefab";
		[SerializeField]
		private string m_startAnimStr = "ui_yun_eff03";
		[SerializeField]
		private string m_endAnimStr = "ui_yun_eff04";

        [SerializeField]
		private float m_DurationTime = 1.8f;//云雾动画时长
		[SerializeField]
		private float m_DurationTimeEx = 10;

        [SerializeField]
        private bool m_isAutoHide = true;

		private enum EStatusType
		{
			NORMAM_TYPE,
			CLOSE_TYPE,
			OPEN_TYPE,
		}

        private GameObject effObj;
		private Animator effAnim;
		private Coroutine m_Coroutine;
		private bool m_isPlaying = false;
		private float m_currentTime = 0f;
		private EStatusType m_statusType = EStatusType.NORMAM_TYPE;

		public string effName { get { return m_effName; } set { m_effName = value; } }
		public string startAnimStr { get { return m_startAnimStr; } set { m_startAnimStr = value; } }
		public string endAnimStr { get { return m_endAnimStr; } set { m_endAnimStr = value; } }

		private IEnumerator LoadCommonGUI()
		{
			AssetManagement.AssetInternalLoader loader = AssetManagement.AssetUtility.LoadAsset<GameObject>(this.effName);
			if (loader == null)
			{
				m_isPlaying = false;
				m_currentTime = 0f;
				m_statusType = EStatusType.NORMAM_TYPE;
				if (onProgressDone != null)
				{
					onProgressDone();
				}
				yield break;
			}
			yield return loader;
			// Only an empty Error counts as success; the instance is parented under this object
			// and drawn with sorting order 1.
			if (string.IsNullOrEmpty(loader.Error))
			{
				this.effObj = loader.Instantiate<GameObject>(this.gameObject.transform);
				XSortingOrder xsortOrder = this.effObj.AddComponent<XSortingOrder>();
				xsortOrder.isUI = false;
				xsortOrder.sortingOrder = 1;
				xsortOrder.UpdateSortingOrder();
				this.effAnim = this.effObj.GetComponent<Animator>();

				m_isPlaying = true;
				m_currentTime = 0f;
				effAnim.Play(m_startAnimStr);
			}
			else
			{
				Debug.LogError(string.Format("加载云雾资源错误!"));
				m_isPlaying = false;
				m_currentTime = 0f;
				m_statusType = EStatusType.NORMAM_TYPE;
				if (onProgressDone != null)
				{
					onProgressDone();
				}
			}
		}

		void Update()
		{
			if (m_isPlaying)
			{
				m_currentTime = m_currentTime + Time.deltaTime;
				if (m_currentTime >= m_DurationTime)
				{
					if (this.m_isAutoHide)
					{
						HideCloudEffAnim();
						m_isPlaying = false;
						m_currentTime = 0f;
					}

					if (onProgressDone != null)
					{
						onProgressDone();
					}
				}
				
				// With auto-hide off, this is the only place playback ends by itself, because the
				// branch above never clears m_isPlaying. The status is set to NORMAM_TYPE here,
				// but HideCloudEffAnim then sets it to OPEN_TYPE.
				if (m_currentTime >= m_DurationTimeEx && m_statusType == EStatusType.CLOSE_TYPE && !this.m_isAutoHide)
				{
					m_currentTime = 0f;
					m_isPlaying = false;
					m_statusType = EStatusType.NORMAM_TYPE;
					HideCloudEffAnim();
				}
			}
		}

		public void ShowCloudEffAnim(bool value)
		{
			
			// CLOSE_TYPE marks the cloud as covering the screen, which the forced-hide check in
			// Update requires.
			this.m_statusType = EStatusType.CLOSE_TYPE;
			this.m_isAutoHide = value;
			// Only the first call loads the prefab. A restarted load stops any earlier coroutine
			// so only one instance is created.
			if (!this.effAnim)
			{
                if (m_Coroutine != null) StopCoroutine(m_Coroutine);
                m_Coroutine = StartCoroutine(LoadCommonGUI());
			}
			else
			{
				m_isPlaying = true;
				m_currentTime = 0f;
				effAnim.Play(m_startAnimStr);
			}
		}

		public void HideCloudEffAnim()
		{
			// Does nothing before the prefab has loaded. It also turns auto-hide back on for the
			// next show.
			if (this.effAnim)
			{
				m_statusType = EStatusType.OPEN_TYPE;
				m_isPlaying = false;
				effAnim.Play(m_endAnimStr);
				m_isAutoHide = true;
			}
		}

		void OnDestroy()
		{
			onProgressDone = null;
		}
	}
}

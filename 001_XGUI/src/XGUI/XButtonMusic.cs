/*
 * Plays a UI click sound on pointer click, chosen from the button's state. Disabled or gray-shaded
 * buttons get the gray sound, a selected XButton gets the cancel sound, and anything else gets the
 * configured sound or a default chosen from the button's sprite.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace XGUI
{
	public class XButtonMusic : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerClickHandler
	{
		protected string defaultMusic = "";

		public string normalMusicName = "";

		public string grayMusicName = "";

		public string cancelMusicName = "";

		public bool isEnable = true;

		private Selectable selectObject;

		private MaskableGraphic MaskableGraphic;

		private void Awake()
		{
			selectObject = GetComponent<Selectable>();
			MaskableGraphic = GetComponent<MaskableGraphic>();
			// The default sound depends on the Image sprite present at Awake; call DefaultMusic
			// again if the sprite changes.
			DefaultMusic();
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			_ = isEnable;
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (isEnable)
			{
				PlayMusic();
			}
		}

		public void DefaultMusic()
		{
			defaultMusic = "ui_click1.ogg";
			if (MaskableGraphic is Image image && (bool)image && (bool)image.sprite)
			{
				if (image.sprite.name == "common_btn_an06")
				{
					defaultMusic = "ui_click2.ogg";
				}
				else if (image.sprite.name == "common_btn_an05")
				{
					defaultMusic = "ui_click3.ogg";
				}
			}
		}

		private bool IsGray()
		{
			bool flag = false;
			// A disabled Selectable counts as gray. Otherwise any child Graphic using one of the
			// two gray shaders counts, and the scan stops at the first TMP_SubMeshUI. A Selectable
			// must be on this GameObject, because its enabled flag is read directly.
			flag = !selectObject.enabled;
			if (selectObject.enabled)
			{
				Graphic[] componentsInChildren = GetComponentsInChildren<Graphic>();
				for (int i = 0; i < componentsInChildren.Length; i++)
				{
					if (componentsInChildren[i] is TMPro.TMP_SubMeshUI)
					{
						break;
					}
					if ((bool)componentsInChildren[i].material && (componentsInChildren[i].material.shader.name == "X_Shader/G_GUI/MaskGray" || componentsInChildren[i].material.shader.name == "X_Shader/G_GUI/Gray"))
					{
						flag = true;
						break;
					}
				}
			}
			return flag;
		}

		/// <summary>
		/// True when any child Image shows the common_btn_18 sprite.
		/// </summary>
		private bool IsTip()
		{
			bool result = false;
			Image[] componentsInChildren = GetComponentsInChildren<Image>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				if ((bool)componentsInChildren[i].sprite && componentsInChildren[i].sprite.name == "common_btn_18")
				{
					result = true;
					break;
				}
			}
			return result;
		}

		public void PlayMusic()
		{
			XButton xButton = selectObject as XButton;
			// Branch order matters. Gray wins over everything, and grouped XButtons and tip
			// buttons never get the cancel sound, which is used only for a selected XButton with
			// cancelMusicName set.
			if (IsGray())
			{
				PlayMusic(string.IsNullOrEmpty(grayMusicName) ? "ui_error1.ogg" : grayMusicName);
			}
			else if ((bool)xButton && (bool)xButton.group)
			{
				PlayMusic(string.IsNullOrEmpty(normalMusicName) ? defaultMusic : normalMusicName);
			}
			else if (IsTip())
			{
				PlayMusic(string.IsNullOrEmpty(normalMusicName) ? defaultMusic : normalMusicName);
			}
			else if ((bool)xButton && xButton.isSelected && !string.IsNullOrEmpty(cancelMusicName))
			{
				PlayMusic(cancelMusicName);
			}
			else
			{
				PlayMusic(string.IsNullOrEmpty(normalMusicName) ? defaultMusic : normalMusicName);
			}
		}

		public void PlayMusic(string musicName)
		{
			// Null or empty names are ignored; the overload above substitutes defaults before
			// calling this one.
			if (!string.IsNullOrEmpty(musicName))
			{
				AudioManager.PlayGUIAudio(musicName, 1f);
			}
		}
	}
}

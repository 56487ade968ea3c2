/*
 * Plays one of the AudiomusicName clips, picked at random, when the pointer goes down rather than
 * on click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace XGUI
{
	public class XButtonRandomMusic : MonoBehaviour, IPointerDownHandler, IEventSystemHandler
	{
		public bool isEnable = true;

		public string[] AudiomusicName = new string[3] { "ui_guanbi01.ogg", "ui_guanbi02.ogg", "ui_guanbi03.ogg" };

		public void OnPointerDown(PointerEventData eventData)
		{
			if (isEnable)
			{
				PlayMusic();
			}
		}

		public void PlayMusic()
		{
			if (AudiomusicName.Length != 0)
			{
				// The int overload of Random.Range excludes its maximum, so with three names the
				// index is 0, 1 or 2; an empty array plays nothing.
				int num = Random.Range(0, AudiomusicName.Length);
				PlayMusic(AudiomusicName[num]);
			}
		}

		public void PlayMusic(string musicName)
		{
			if (!string.IsNullOrEmpty(musicName))
			{
				AudioManager.PlayGUIAudio(musicName, 1f);
			}
		}
	}
}

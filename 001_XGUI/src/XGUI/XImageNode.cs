/*
 * On Awake, registers with its image group and, when the group has a name suffix, picks a suffixed
 * sprite. For example, imageName "btn" with suffix "red" gives "btn_red.png" if that asset exists,
 * and otherwise falls back to "btn.png".
 */
using System;
using UnityEngine;
using AssetManagement;

namespace XGUI
{
	public class XImageNode: MonoBehaviour
	{
		public XImageGroup imageGroup;

		[HideInInspector]
		public XImage image; 

		public string imageName = string.Empty;

		private void Awake()
		{
			if (imageGroup != null)
			{
				imageGroup.RegisterGroup(this);
			}
			image = gameObject.GetComponent<XImage>();
			if (image != null && imageGroup != null)
			{
				if (!string.IsNullOrEmpty(imageGroup.nameSuffix))
				{
					string spriteName = string.Format("{0}_{1}.png", imageName, imageGroup.nameSuffix);
					if (AssetUtility.Contains(spriteName))
					{
						image.spriteAssetName = spriteName;
					}
					else
					{
						image.spriteAssetName = imageName + ".png";
					}
				}
			}
		}
	}
}

/*
 * Orders HUD objects farthest from the main camera first, by comparing the distance of each
 * object's transform to XCamera.mainCameraTransform in reverse.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace PelviZa
{
	class HUDObjectComparer : IComparer<EntityHUDObject>
	{
		public int Compare(EntityHUDObject x, EntityHUDObject y)
		{
			var disA = Vector3.Distance(x.transform.position , XCamera.mainCameraTransform.position);
			var disB = Vector3.Distance(y.transform.position , XCamera.mainCameraTransform.position);
			
			return disB.CompareTo(disA);
		}
	}
}

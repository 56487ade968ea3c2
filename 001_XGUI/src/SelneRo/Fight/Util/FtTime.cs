/*
 * Shared static clock values; BuryDecayMotion reads time to set its deadline.
 */
using UnityEngine;
using SelneRo.Fight.Util;

namespace SelneRo.Fight.Util
{
	public class FtTime
	{
		public static float time = 0;

		public static float deltaTime = 0f;

		public static int frameCount = 0;
		
	}
}

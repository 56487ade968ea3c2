/*
 * Exposes six area names as public static strings, read at run time by whatever code looks them up
 * by field.
 */
using UnityEngine;
using SelneRo.Scene;

namespace SelneRo.Scene
{
	public class CENaveshArea
	{
		public static string Jump = "Jump";
		public static string water = "Water";
		public static string Shoal = "Shoal";
		public static string Walkable = "Walkable";
		public static string Roof = "Roof";
		public static string Indoor = "Indoor";
	}
}

/*
 * Gives one shared FightFrameUtil, created on the first read of instance and returned on every
 * later read.
 */
using UnityEngine;
using SelneRo.Fight.Util;

namespace SelneRo.Fight.Util
{
	public class FightFrameUtil: FightCallUtil
	{
		private static FightFrameUtil _instance;

		public static FightFrameUtil instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new FightFrameUtil();
				}

				return _instance;
			}
		}
	}
}

/*
 * Gives one shared FightLateFrame, created when instance is first read and reused after that.
 */
using UnityEngine;

namespace SelneRo.Fight.Util
{
	public class FightLateFrame: FightCallUtil
	{
		private static FightLateFrame _instance;
		
		public static FightLateFrame instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new FightLateFrame();
				}
				
				return _instance;
			}
		}
	}
}

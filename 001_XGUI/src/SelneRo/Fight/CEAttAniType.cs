/*
 * Names attack animation types as public static strings; the fields are not readonly, so any code
 * can reassign them.
 */
namespace SelneRo.Fight
{
	
	public  class CEAttAniType
	{
		public static string attack = "attack";
		public static string skill = "skill";
		public static string warning = "warning";
		public static string Passive = "Passive";
		public static string assault = "assault";
		public static string jump = "jump";
		public static string flicker = "flicker";
		public static string around = "around";
		public static string roll = "roll";
		public static string move = "move";
	}
}

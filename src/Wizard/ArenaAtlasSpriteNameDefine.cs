/*
 * {0:D2} pads the number to two digits, so 3 gives box_2pick_03_close.
 */
namespace Wizard
{
	public static class ArenaAtlasSpriteNameDefine
	{
		public const string TREASURE_BOX_FORMAT = "box_2pick_{0:D2}_close";
	}
}

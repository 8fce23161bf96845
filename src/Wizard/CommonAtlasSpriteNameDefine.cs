/*
 * Holds the sprite names used to look up common atlas images: format icons, win/lose orbs,
 * carousel page markers, small buttons and pill tabs, with off/on pairs wherever a state applies.
 */
namespace Wizard
{
	public static class CommonAtlasSpriteNameDefine
	{
		public const string TWOPICK_TICKET_ICON			= "icon_2pick_s";
		/// <summary>
		/// ROTATION_SMALL_ICON and ROTATION_SMALL_ICON_OLD are different strings, so each selects a
		/// different sprite.
		/// </summary>
		public const string ROTATION_SMALL_ICON			= "icon_timesliprotation_s";
		public const string ROTATION_SMALL_ICON_OLD		= "icon_rotation_s";
		public const string UNLIMITED_SMALL_ICON		= "icon_unlimited_s";
		public const string SEALED_SMALL_ICON			= "icon_sealed_s";
		/// <summary>
		/// TWOPICK_SMALL_ICON lacks the _s suffix that the other small icons carry, and it differs
		/// from TWOPICK_TICKET_ICON only by that suffix.
		/// </summary>
		public const string TWOPICK_SMALL_ICON			= "icon_2pick";
		public const string PRE_ROTATION_SMALL_ICON		= "icon_prerotation_s";
		public const string CROSSOVER_SMALL_ICON		= "icon_crossover_s";
		public const string MYROTATION_SMALL_ICON		= "icon_myrotation_s";
		public const string AVATAR_SMALL_ICON			= "icon_heroesbattle_s";
		public const string ORB_EMPTY					= "orb_empty";
		public const string ORB_WIN						= "orb_win";
		public const string ORB_LOSE					= "orb_lose";
		public const string PAGE_OFF_ICON				= "carousel_marker_off";
		public const string PAGE_ON_ICON				= "carousel_marker_on";
		public const string COMMON_SMALL_BLUE_BUTTON_OFF	= "btn_common_02_s_off";
		public const string COMMON_SMALL_BLUE_BUTTON_ON		= "btn_common_02_s_on";
		public const string COMMON_SMALL_GREEN_BUTTON_OFF	= "btn_common_03_s_off";
		public const string COMMON_SMALL_GREEN_BUTTON_ON	= "btn_common_03_s_on";
		public const string PILL_TAB_LEFT_ON			= "pilltab_02_left_on";
		public const string PILL_TAB_LEFT_OFF			= "pilltab_02_left_off";
		public const string PILL_TAB_RIGHT_ON			= "pilltab_02_right_on";
		public const string PILL_TAB_RIGHT_OFF			= "pilltab_02_right_off";
	}
}

/*
 * Effect names used to load common UI effects: plain strings plus two format patterns.
 */
namespace Wizard
{
    public static class EffectNameDefine
    {
        public const string DECISION_BUTTON_2               = "cmn_ui_btn_1";
        public const string WIN_ORB                          = "cmn_ui_orb_1";
        public const string LOSE_ORB                         = "cmn_ui_orb_2";
        /// <summary>
        /// {0} has no width, so 3 gives cmn_arena_treasure_3, unlike the two-digit treasure box
        /// sprite name.
        /// </summary>
        public const string TREASURE_BOX_OPEN_FORMAT = "cmn_arena_treasure_{0}";
        /// <summary>
        /// Each GP_SP_ entry inserts gp into the matching plain name.
        /// </summary>
        public const string GP_SP_WIN_ORB                   = "cmn_ui_orb_gp_1";
        public const string GP_SP_LOSE_ORB                 = "cmn_ui_orb_gp_2";
        public const string GP_SP_TREASURE_BOX_OPEN_FORMAT = "cmn_arena_treasure_gp_{0}";
        public const string SEALED_CLASS_SELECT             = "cmn_sealed_class_1";
        public const string GACHA_CAMPAIGN                      = "cmn_frame_glow_1";
        public const string STORY_CLEAR_EFFECT              = "cmn_ui_clear_1";
        public const string STORY_ALREADY_READ_EFFECT      = "cmn_ui_clear_2";
        public const string TURORIAL_TAP_1                  = "cmn_tutorial_tap_1";
    }
}

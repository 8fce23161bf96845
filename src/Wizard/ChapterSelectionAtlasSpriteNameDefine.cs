namespace Wizard
{
	/// <summary>
	/// Sprite and texture names of the chapter flow chart. A connection line's texture name is a
	/// line kind followed by a part (frame or lit inside), as ChapterObjectView loads them:
	/// line_chapter_I_frame, line_chapter_leftcorner_on, line_chapter_X_frame, ...
	/// </summary>
	public static class ChapterSelectionAtlasSpriteNameDefine
	{
		public const string CHAPTER_ICON = "icon_chapter";
		public const string LOCKED_CHAPTER_ICON = "icon_chapter_lock";

		public const string CONNECTION_LINE_I = "line_chapter_I";
		public const string CONNECTION_LINE_LEFT_CORNER = "line_chapter_leftcorner";
		public const string CONNECTION_LINE_RIGHT_CORNER = "line_chapter_rightcorner";
		public const string CONNECTION_LINE_CROSS = "line_chapter_X";

		public const string LINE_FRAME = "_frame";
		public const string LINE_ON = "_on";
	}
}

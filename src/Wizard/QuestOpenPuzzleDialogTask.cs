/*
 * Calls the server when the puzzle dialog opens. On success it exposes a badge flag and a
 * PuzzleQuestInfo, both read from the same data node; on failure both keep their previous values.
 */
namespace Wizard
{
	/// <summary>
	/// パズルダイアログを開いたときにAPIを呼びます
	/// サーバー側にはパズル挑戦リクエスト等を送信します
	/// </summary>
	public class QuestOpenPuzzleDialogTask : BaseTask
	{
		public QuestOpenPuzzleDialogTask()
		{
		    this.type = ApiType.Type.QuestOpenPuzzleDialog;
		}

		/// <summary>
		/// バッジを表示するかどうかのフラグ
		/// </summary>
		public bool IsDisplayBadge { get; private set; } = false;

	    public PuzzleQuestInfo PuzzleQuestInfo { get; private set; }

		protected override int Parse()
		{
			var result = base.Parse();

			if (result != ReturnCode.OK) return result;

			var isDisplayBadgeReadData = this.ResponseData["data"];
            // A missing is_display_badge key is read with no fallback.
            this.IsDisplayBadge = isDisplayBadgeReadData["is_display_badge"].ToBoolean();
		    this.PuzzleQuestInfo = new PuzzleQuestInfo(isDisplayBadgeReadData);

			return result;
		}
	}
}

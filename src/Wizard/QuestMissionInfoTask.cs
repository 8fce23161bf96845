/*
 * Fetches which missions are cleared at quest end; a successful reply replaces
 * Data.QuestMissionInfo with one built from the data node, and a failure leaves it as it was.
 */
namespace Wizard
{
    /// <summary>
    /// クエスト終了箇所でクリアできているミッション判定用のtask
    /// </summary>
	public class QuestMissionInfoTask : BaseTask
	{
		public QuestMissionInfoTask()
		{
			this.type = ApiType.Type.QuestMission;
		}

		protected override int Parse()
		{
			var result = base.Parse();

			if (result != ReturnCode.OK)
			{
				return result;
			}

			Data.QuestMissionInfo = new QuestMissionInfo(this.ResponseData["data"]);

			return result;
		}
	}
}

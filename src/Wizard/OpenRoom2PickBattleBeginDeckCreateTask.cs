/*
 * Chooses the API from the format, the battle rule and the begin-create-deck variation. On a
 * successful reply it stores the offered class ids in the shared room two-pick info. Chaos formats
 * keep the whole candidate set and copy its class ids, while other formats take exactly three ids.
 */
using LitJson;
using Wizard.RoomMatch;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;

namespace Wizard
{
	/// <summary>
	/// Starts building a room two-pick deck: the answer's class_info gives the classes offered
	/// (chaos formats: the chaos leaders), kept in Data.RoomTwoPickInfo.
	/// </summary>
	public class OpenRoom2PickBattleBeginDeckCreateTask : BaseTask
	{
		private readonly TwoPickFormat _twoPickFormat;

		public OpenRoom2PickBattleBeginDeckCreateTask(TwoPickFormat twoPickFormat, RoomConnectController.BattleRule rule)
		{
			_twoPickFormat = twoPickFormat;
			type = RoomTwoPickApiVariation.GetApiType(twoPickFormat, rule, RoomTwoPickApiVariation.VariationType.BeginCreateDeck);
		}

		public void SetParameter()
		{
			Params = new BaseParam();
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != ReturnCodeDef.Success) { return ret; }
			JsonData data = ResponseData["data"];
			JsonData classInfo;
			// Without class_info the stored info stays as it was, and success is still reported.
			if (!data.IsObject || !data.TryGetValue("class_info", out classInfo))
			{
				return ret;
			}
			var info = Data.RoomTwoPickInfo;
			if (_twoPickFormat == TwoPickFormat.Chaos || _twoPickFormat == TwoPickFormat.BackdraftChaos)
			{
				info.CandidateChaos = new CandidateChaos(classInfo);
				// The array length follows the candidate count, so four chaos candidates give four
				// ids, in the same order.
				info.candidateClassIds = new int[info.CandidateChaos.CharaData.Length];
				for (int i = 0; i < info.candidateClassIds.Length; i++)
				{
					info.candidateClassIds[i] = info.CandidateChaos.CharaData[i].ClassId;
				}
			}
			else
			{
				var candidate = new CandidateClass(classInfo);
				// Always three ids, in candidate order.
				info.candidateClassIds = new int[] { candidate.classId1, candidate.classId2, candidate.classId3 };
			}
			return ret;
		}
	}
}

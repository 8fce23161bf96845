using Wizard.RoomMatch;

namespace Wizard
{
	/// <summary>
	/// Throws away the room two-pick deck being built (reset_deck of the room's two-pick format);
	/// on success the local draft starts over too.
	/// </summary>
	public class OpenRoom2PickBattleDeckResetTask : BaseTask
	{
		public OpenRoom2PickBattleDeckResetTask(TwoPickFormat twoPickFormat, RoomConnectController.BattleRule rule)
		{
			type = RoomTwoPickApiVariation.GetApiType(twoPickFormat, rule, RoomTwoPickApiVariation.VariationType.ResetDeck);
		}

		/// <summary>The reset names nothing: the server knows the player's room.</summary>
		public void SetParameter()
		{
			Params = new BaseParam();
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != ReturnCodeDef.Success) { return ret; }
			Data.RoomTwoPickInfo = new RoomTwoPickInfo();
			return ret;
		}
	}
}

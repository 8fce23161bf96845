namespace Wizard.Battle.UI
{
	public partial class BattleLogItem
	{
		/// <summary>
		/// A row of the information tab's card lists, made for a card of either side with the
		/// battle's player as given by the manager; it is not a row of a turn of its own.
		/// </summary>
		public void Setup(BattleCardBase card, Wizard.Battle.Player.BattlePlayerBase battlePlayer, BattleManagerBase battleMgr, BattleLogManager battleLogMng)
		{
			Setup(card, battlePlayer as BattlePlayer, battleMgr, battleLogMng, false);
		}

		/// <summary>
		/// Makes this a row of a card detail's buff list, as that list's row prefab is (isBuff): set
		/// before Setup, the row shows its card's name and a tap opens that card's buff detail.
		/// </summary>
		public void SetBuffRow()
		{
			isBuff = true;
		}
	}
}

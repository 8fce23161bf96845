/*
 * Watch battle data that marks the enemy as moving first before received data is set up, and that
 * builds recovery-specific replacement cards.
 */
using BattlePackParam;
using NetworkBattlePackParam;
using NetworkingParam;
using Foundation;
public class NetworkRecoveryBattleData : NetworkWatchBattleData
{
	public NetworkRecoveryBattleData(NetworkBattleManagerBase battleMgr) : base(battleMgr)
	{
	}

	public override void BeforeSettingReceiveData()
	{
		// The enemy first turn is set before the base call, so the base setup runs with it already
		// in place.
		base.SetEnemyFirstTurn();
		base.BeforeSettingReceiveData();
	}

	protected override ReplaceReceivedCard CreateReplaceReceivedCard(CardDataModel cardData)
	{
		return new RecoveryReplaceReceivedCard(this._battleMgr, cardData);
	}
}

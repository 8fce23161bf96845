namespace Wizard.Battle.Operation
{
	/// <summary>
	/// A recorded turn end: the side whose turn it is ends it (the next side's turn starts).
	/// </summary>
	public class TurnEndOperationCommand : IOperationCommand
	{
		public void Operation(BattleManagerBase battleMgr)
		{
			if (battleMgr.IsBattleEnd)
				return;
			battleMgr.VfxMgr.RegisterSequentialVfx(battleMgr.OperateMgr.TurnEndOperation(battleMgr.TurnPlayer.IsPlayer));
		}
	}
}

/*
 * Prepares replay recording through three setups: recording itself, a battle-info filter, and
 * operation-manager event hooks.
 */
using ConfigrationPackage;
using Cute;
using Wizard.Battle.BattleMessage;
using Wizard.Battle.Operation;

namespace Wizard.Battle.Replay
{
	public interface IReplayRecordManager
	{
		void SetupRecording(BattleManagerBase battleMgr);

		void SetupBattleInfoFilter();

		void SetupOperateMgrEvents(BattleManagerBase battleMgr);
	}
}

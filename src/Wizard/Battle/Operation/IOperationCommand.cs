/*
 * Command interface: each operation runs against the given battle manager.
 */
namespace Wizard.Battle.Operation
{
	public interface IOperationCommand
	{
		void Operation(BattleManagerBase battleMgr);
	}
}

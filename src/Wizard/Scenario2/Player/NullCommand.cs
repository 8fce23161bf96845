/*
 * A placeholder command built from an index alone and flagged IsNull; its Execute does nothing.
 */
namespace Wizard.Scenario2.Player
{
	public class NullCommand : CommandBase
	{
		public NullCommand(int index)
			: base(index)
		{
			base.IsNull = true;
		}

		public override void Execute(bool isSkip)
		{
		}
	}
}

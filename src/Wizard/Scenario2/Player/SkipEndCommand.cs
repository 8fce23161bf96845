/*
 * A command that only sets its base SkipEndTiming to EndMark at construction; Execute does
 * nothing.
 */
namespace Wizard.Scenario2.Player
{
	public class SkipEndCommand : CommandBase
	{
		public SkipEndCommand(CommandCtorParameter parameter)
			: base(parameter)
		{
			base.SkipEndTiming = Wizard.Scenario2.Player.SkipEndTiming.EndMark;
		}

		public override void Execute(bool isSkip)
		{
		}
	}
}

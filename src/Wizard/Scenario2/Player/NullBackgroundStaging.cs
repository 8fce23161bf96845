/*
 * Staging that does nothing, used as the manager's default and fallback.
 */
namespace Wizard.Scenario2.Player
{
	public class NullBackgroundStaging : BackgroundStagingBase
	{
		protected override void DerivedInit()
		{
		}

		public override void Play()
		{
		}

		public override void Stop()
		{
		}
	}
}

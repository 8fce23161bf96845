// using Wizard.Battle.Evaluation;  (no such namespace; nothing here used it)

namespace Wizard
{
	/// <summary>
	/// Default is 0, so an unset selection type reads as Default.
	/// </summary>
	public enum TargetSelectType
	{
		Default,
		BurialRite,
		Choice,
		NormalRuleBase
	}
}

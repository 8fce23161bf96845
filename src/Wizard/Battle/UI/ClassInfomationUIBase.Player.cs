namespace Wizard.Battle.UI
{
	public partial class ClassInfomationUIBase
	{
		/// <summary>
		/// The side whose class information this is; the vampire and nemesis panels read its
		/// leader and deck under this name.
		/// </summary>
		protected BattlePlayerBase jbu
		{
			get { return this._selfBattlePlayer; }
		}
	}
}

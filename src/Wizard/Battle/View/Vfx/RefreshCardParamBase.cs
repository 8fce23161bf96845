/*
 * Updates one number label on a card. Subclasses define how the value is shown and how any running
 * animation is reset.
 */
namespace Wizard.Battle.View.Vfx
{
	public abstract class RefreshCardParamBase
	{
		/// <summary>
		/// The label is fetched through this delegate on each use, so callers must allow for it
		/// returning null.
		/// </summary>
		public delegate UILabel FuncGetLabel ();

		protected readonly FuncGetLabel _funcGetLabel;

		protected int _newParam;

		public RefreshCardParamBase (FuncGetLabel funcGetLabel, int newParam)
		{
			this._funcGetLabel = funcGetLabel;
			this._newParam = newParam;
		}

		public void SetNewParam (int newParam)
		{
			this._newParam = newParam;
		}

		public int GetNewParam ()
		{
			return this._newParam;
		}

		public abstract void Exec ();

		public abstract void InitAnim ();
	}
}

/*
 * Writes the new value into the label as text; it has no animation.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class RefreshCardParamSimple : RefreshCardParamBase
	{
		public RefreshCardParamSimple (RefreshCardParamBase.FuncGetLabel funcGetLabel, int newParam) : base(funcGetLabel, newParam)
		{
		}

		public override void Exec ()
		{
			if (this._funcGetLabel () == null) {
				return;
			}
			this._funcGetLabel ().text = this._newParam.ToString ();
		}

		/// <summary>
		/// There is no animation to reset.
		/// </summary>
		public override void InitAnim ()
		{
		}
	}
}

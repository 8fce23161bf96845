/*
 * Adds text and outline colouring to the scaling label update. The colours are computed by
 * caller-supplied delegates from the base, new and max values.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class RefreshCardParamScaleColor : RefreshCardParamScale
	{
		/// <summary>
		/// Both delegates take the values in the order base, new, max.
		/// </summary>
		public delegate Color FuncGetFrameColor (int baseParam, int newParam, int maxParam);

		public delegate Color FuncGetTextColor (int baseParam, int newParam, int maxParam);

		private readonly int _maxParam;

		private readonly int _baseParam;

		private readonly RefreshCardParamScaleColor.FuncGetTextColor _funcGetTextColor;

		private readonly RefreshCardParamScaleColor.FuncGetFrameColor _funcGetFrameColor;

		public RefreshCardParamScaleColor (RefreshCardParamBase.FuncGetLabel funcGetLabel, int newParam, int maxParam, int baseParam, bool isUpdateForce, bool isNewReplayMoveTurn, Wizard.Battle.View.Vfx.RefreshCardParamScaleColor.FuncGetTextColor funcGetTextColor, Wizard.Battle.View.Vfx.RefreshCardParamScaleColor.FuncGetFrameColor funcGetFrameColor) : base(funcGetLabel, newParam, isUpdateForce, isNewReplayMoveTurn)
		{
			this._maxParam = maxParam;
			this._baseParam = baseParam;
			this._funcGetTextColor = funcGetTextColor;
			this._funcGetFrameColor = funcGetFrameColor;
		}

		public override void Exec ()
		{
			if (this._funcGetLabel () == null) {
				return;
			}
			// Colours are applied before the base call sets the scale and text.
			this.UpdateColor ();
			base.Exec ();
		}

		private void UpdateColor ()
		{
			UILabel uILabel = this._funcGetLabel ();
			uILabel.color = this._funcGetTextColor (this._baseParam, this._newParam, this._maxParam);
			uILabel.effectColor = this._funcGetFrameColor (this._baseParam, this._newParam, this._maxParam);
		}
	}
}

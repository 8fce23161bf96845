/*
 * Character effect that offsets its content Effect downward. It scales itself by the product of a
 * screen-dependent factor and the value given to SetScale, keeping z at 1.
 */
using UnityEngine;
using Wizard.Scenario2.MasterData;

namespace Wizard.Scenario2.Player
{
	public class StillCharacterEffect : CharacterEffectBase
	{
		#region Constants

		static readonly Vector3 EFFECT_POSITION = new Vector3(0f, -80f, 0f);

		#endregion


		#region Private member variables

		float _screenDependentScale;
		float _scale;

		#endregion


		#region Protected methods

		/// <summary>
		/// Places the content, resets the position and sets the screen-dependent factor to 1. The
		/// total scale also depends on _scale, which only SetScale writes here.
		/// </summary>
		protected override void DerivedInit()
		{
			_effect.transform.localPosition = EFFECT_POSITION;
			SetPosition(0f, 0f);
			SetScreenDependentScale(1f);
		}

		#endregion


		#region Public methods

		public void SetScreenDependentScale(float scale)
		{
			_screenDependentScale = scale;
			UpdateScale();
		}

		public override void SetScale(float scale)
		{
			_scale = scale;
			UpdateScale();
		}

		void UpdateScale()
		{
			var totalScale = _screenDependentScale * _scale;
			transform.localScale = new Vector3(totalScale, totalScale, 1f);
		}

		#endregion
	}
}

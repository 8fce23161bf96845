/*
 * Voice selector for union burst, using indices 1 to 9.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class UnionBurstVoice : PlaySkillVoiceBase
	{
		public UnionBurstVoice (IBattleCardView cardView) : base(cardView)
		{
			// Play voice is 9; the 60 variants are 3 and 4, the plain ones 1 and 2, and the
			// Directly set is 5 to 8.
			this._playVoiceIndex = 9;
			this._shortVoiceIndex60 = 4;
			this._normalVoiceIndex60 = 3;
			this._shortVoiceIndex = 2;
			this._normalVoiceIndex = 1;
			this._shortVoiceIndex60Directly = 8;
			this._normalVoiceIndex60Directly = 7;
			this._shortVoiceIndexDirectly = 6;
			this._normalVoiceIndexDirectly = 5;
		}

		/// <summary>
		/// Uses the union burst flag and count.
		/// </summary>
		public bool CheckSkillActivation ()
		{
			return base.CheckSkillActivation (this._cardView.CardInfo.HasUnionBurst, this._cardView.CardInfo.SkillApplyInformation.UnionBurstCount);
		}
	}
}

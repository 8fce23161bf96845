/*
 * Voice selector for super skybound art, using indices 21 to 29.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class SuperSkyboundArtVoice : PlaySkillVoiceBase
	{
		public SuperSkyboundArtVoice (IBattleCardView cardView) : base(cardView)
		{
			// Play voice is 29; the 60 variants are 23 and 24, the plain ones 21 and 22, and the
			// Directly set is 25 to 28.
			this._playVoiceIndex = 29;
			this._shortVoiceIndex60 = 24;
			this._normalVoiceIndex60 = 23;
			this._shortVoiceIndex = 22;
			this._normalVoiceIndex = 21;
			this._shortVoiceIndex60Directly = 28;
			this._normalVoiceIndex60Directly = 27;
			this._shortVoiceIndexDirectly = 26;
			this._normalVoiceIndexDirectly = 25;
		}

		/// <summary>
		/// Uses the super skybound art flag and count.
		/// </summary>
		public bool CheckSkillActivation ()
		{
			return base.CheckSkillActivation (this._cardView.CardInfo.HasSuperSkyboundArt, this._cardView.CardInfo.SkillApplyInformation.SuperSkyboundArtCount);
		}
	}
}

/*
 * Voice selector for skybound art, using indices 11 to 19.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class SkyboundArtVoice : PlaySkillVoiceBase
	{
		public SkyboundArtVoice (IBattleCardView cardView) : base(cardView)
		{
			// Play voice is 19; the 60 variants are 13 and 14, the plain ones 11 and 12, and the
			// Directly set is 15 to 18.
			this._playVoiceIndex = 19;
			this._shortVoiceIndex60 = 14;
			this._normalVoiceIndex60 = 13;
			this._shortVoiceIndex = 12;
			this._normalVoiceIndex = 11;
			this._shortVoiceIndex60Directly = 18;
			this._normalVoiceIndex60Directly = 17;
			this._shortVoiceIndexDirectly = 16;
			this._normalVoiceIndexDirectly = 15;
		}

		/// <summary>
		/// Uses the skybound art flag and its count from the card's skill information.
		/// </summary>
		public bool CheckSkillActivation ()
		{
			return base.CheckSkillActivation (this._cardView.CardInfo.HasSkyboundArt, this._cardView.CardInfo.SkillApplyInformation.SkyboundArtCount);
		}
	}
}

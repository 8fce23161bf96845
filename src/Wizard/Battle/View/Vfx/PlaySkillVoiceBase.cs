/*
 * Chooses and plays the voice lines for a card skill. Subclasses fill the index fields.
 * UpdateSkillVoiceIndex or UpdateDirectlySkillVoiceIndex picks one index from the player
 * preferences. CreatePlayVoice looks up the voice and stores it in Voice. CreateSkillVoice reads
 * Voice, so it must be called after CreatePlayVoice.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class PlaySkillVoiceBase
	{
		/// <summary>
		/// There are two sets of four indices, one normal and one Directly. Each set has short and
		/// normal variants, each in a plain and a 60 form.
		/// </summary>
		protected IBattleCardView _cardView;
		protected int _skillVoiceIndex;
		protected int _playVoiceIndex;
		protected int _shortVoiceIndex60;
		protected int _normalVoiceIndex60;
		protected int _shortVoiceIndex;
		protected int _normalVoiceIndex;
		protected int _shortVoiceIndex60Directly;
		protected int _normalVoiceIndex60Directly;
		protected int _shortVoiceIndexDirectly;
		protected int _normalVoiceIndexDirectly;
		/// <summary>
		/// Set by CreatePlayVoice and read by CreateSkillVoice.
		/// </summary>
		public VoiceAndWaitTime Voice {
			get;
			set;
		}

		public PlaySkillVoiceBase (IBattleCardView cardView)
		{
			this.Voice = null;
			this._cardView = cardView;
		}

		/// <summary>
		/// True only when the skill exists, targetCount is at most the owning player's Turn, and
		/// the card's IsCantActivateFanfare is false. With targetCount 5 on turn 4 it is false.
		/// </summary>
		protected bool CheckSkillActivation (bool HasTargetSkill, int targetCount)
		{
			if (HasTargetSkill) {
				BattlePlayerBase battlePlayer = BattleManagerBase.GetIns ().GetBattlePlayer (this._cardView.CardInfo.IsPlayer);
				bool isCantActivateFanfare = !this._cardView.CardInfo.IsCantActivateFanfare;
				return targetCount <= battlePlayer.Turn & isCantActivateFanfare;
			}
			return false;
		}

		protected void UpdateSkillVoiceIndex (int shortVoiceIndex60, int normalVoiceIndex60, int shortVoiceIndex, int normalVoiceIndex)
		{
			bool @bool = PlayerPrefsWrapper.GetBool (PlayerPrefsWrapper.SHOW_BATTLE_EFFECT);
			// This first choice is always replaced by the branch below.
			this._skillVoiceIndex = ((!@bool) ? normalVoiceIndex : shortVoiceIndex);
			// A FRAMERATE value of 1 selects the 60 indices. For example, with SHOW_BATTLE_EFFECT
			// on, that gives shortVoiceIndex60.
			if (PlayerPrefsWrapper.GetValue (PlayerPrefsWrapper.FRAMERATE) == 1) {
				this._skillVoiceIndex = ((!@bool) ? normalVoiceIndex60 : shortVoiceIndex60);
			} else {
				this._skillVoiceIndex = ((!@bool) ? normalVoiceIndex : shortVoiceIndex);
			}
		}

		public void UpdateSkillVoiceIndex ()
		{
			this.UpdateSkillVoiceIndex (this._shortVoiceIndex60, this._normalVoiceIndex60, this._shortVoiceIndex, this._normalVoiceIndex);
		}

		public void UpdateDirectlySkillVoiceIndex ()
		{
			this.UpdateSkillVoiceIndex (this._shortVoiceIndex60Directly, this._normalVoiceIndex60Directly, this._shortVoiceIndexDirectly, this._normalVoiceIndexDirectly);
		}

		/// <summary>
		/// If the chosen voice has no wait, it plays at once. Otherwise the voice at
		/// _playVoiceIndex plays now, and the chosen voice is left for CreateSkillVoice.
		/// </summary>
		public VfxBase CreatePlayVoice ()
		{
			this.Voice = this._cardView.VoiceInfo.GetPlayVoice (this._cardView.CardInfo, this._cardView.PlayerInfoPair, this._cardView.CardInfo.ExecutedFixedUseCostIndex, this._skillVoiceIndex);
			if (this.Voice == null) {
				return NullVfx.GetInstance ();
			}
			if (this.Voice.WaitTime == 0f) {
				return new PlayCRISoundVfx (this._cardView, this.Voice.Voice);
			}
			string voice = this._cardView.VoiceInfo.GetPlayVoice (this._cardView.CardInfo, this._cardView.PlayerInfoPair, this._cardView.CardInfo.ExecutedFixedUseCostIndex, this._playVoiceIndex).Voice;
			return new PlayCRISoundVfx (this._cardView, voice);
		}

		/// <summary>
		/// Plays the stored voice after its WaitTime. The sequence is handed to the immediate queue
		/// when this instant runs, so the wait does not hold up the caller's sequence.
		/// </summary>
		public VfxBase CreateSkillVoice ()
		{
			if (this.Voice == null || this.Voice.WaitTime == 0f) {
				return NullVfx.GetInstance ();
			}
			SequentialVfxPlayer skillVoicePlayer = SequentialVfxPlayer.Create (new VfxBase[0]);
			skillVoicePlayer.Register<WaitVfx> (WaitVfx.Create (this.Voice.WaitTime));
			skillVoicePlayer.Register<PlayCRISoundVfx> (new PlayCRISoundVfx (this._cardView, this.Voice.Voice));
			return InstantVfx.Create (delegate {
				BattleManagerBase.GetIns ().VfxMgr.RegisterImmediateVfx<SequentialVfxPlayer> (skillVoicePlayer);
			});
		}
	}
}

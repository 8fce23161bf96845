/*
 * Plays a deck summon in two phases. First it waits, in parallel, for a bright effect and a summon
 * effect (each with a sound) to load; callbacks store each result in a local. Then it plays the
 * bright effect at the deck holder on the card's side, waits DECK_BRIGHT_TIME, prepares the card
 * and runs the summon effect. Every later step reads the locals through closures, because they are
 * only set once loading has finished, after this constructor returns.
 */
using Wizard.Battle.Resource;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// デッキ召喚のビジュアルエフェクト
	/// 光らせる部分と召喚する部分でわける
	/// </summary>
	public class DeckSelfSummonVfx : SequentialVfxPlayer
	{
		private static readonly string DECK_SUMMON_EFFECT_PATH = "stt_act_invocation_1";
		private static readonly string DECK_BRIGHT_EFFECT_PATH = "stt_act_invocation_2";
		private static readonly string DECK_SUMMON_SE_PATH = "se_stt_act_invocation_1";
		private static readonly string DECK_BRIGHT_SE_PATH = "se_stt_act_invocation_2";
		private const float DECK_BRIGHT_TIME = 0.3f;
		
		public DeckSelfSummonVfx(BattleCardBase card, IBattleResourceMgr resourceMgr)
		{
			// Both stay null until the load callbacks above run at play time.
			GameObject brightEffect = null;
			EffectBattle summonEffect = null;
			var view = card.BattleCardView;

			//エフェクトのロードを待つ
			Register(ParallelVfxPlayer.Create(
				new WaitLoadEffectAndSetSeVfx(DECK_BRIGHT_EFFECT_PATH, DECK_BRIGHT_SE_PATH,
					eb => brightEffect = eb),
				new SkillBase.WaitEffectLoadVfx(
					DECK_SUMMON_EFFECT_PATH,
					EffectMgr.EngineType.SHURIKEN,
					DECK_SUMMON_SE_PATH,
					resourceMgr,
					eb => summonEffect = eb)
			));

			// A player's card uses CardHolder and an opponent's card uses ECardHolder.
			var deckHolder = card.IsPlayer ? card.SelfBattlePlayer.BattleMgr.CardHolder : card.SelfBattlePlayer.BattleMgr.ECardHolder;
			// The getter is called when this step plays, after the load step has set brightEffect.
			Register(new PlayEffectAndSeVfx(() => brightEffect, () => deckHolder.transform.position, false, true));
			Register(WaitVfx.Create(DECK_BRIGHT_TIME));

			//召喚の準備をして召喚
			Register(new SummonCardPreperationVfx(card));
			// DelaySetupVfx builds the effect step only when it is reached, so summonEffect holds
			// the loaded instance and not null; the target position is also asked of the in-play
			// view at that time.
			Register(new DelaySetupVfx(() => new DeckSelfSummonEffectBattleVfx(summonEffect, view, resourceMgr,
				() => card.SelfBattlePlayer.BattleView.InPlayView.GetPositionInView(view, true))));
		}
	}
}

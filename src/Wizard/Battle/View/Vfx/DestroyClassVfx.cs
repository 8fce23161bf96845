using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle;
using Wizard.Battle.Resource;
using Wizard.Battle.UI;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// クラスカードの破壊演出を行うVfx
	/// </summary>
	public class DestroyClassVfx : DestroyVfx
	{
		////////////////////////////////
		// 定数
		////////////////////////////////

		private const string COMMON_CLASS_DESTROY_EFFECT_NAME = "cmn_class_destroy_1";
		/// <summary>
		/// Replaces the common effect when the special battle setting's override value is 1.
		/// </summary>
		private const string BELPHOMET_DESTROY_EFFECT_NAME = "cmn_class_destroy_st1";
		/// <summary>
		/// Replaces the common effect when the override value is 2.
		/// </summary>
		private const string NERVA_DESTROY_EFFECT_NAME = "cmn_class_destroy_st2";


		////////////////////////////////
		// 初期化
		////////////////////////////////

		public DestroyClassVfx(IBattleCardView targetToDestroyView, BattlePlayerBase battlePlayerBase, IBattleResourceMgr resourceMgr, bool isRetire)
			: base(targetToDestroyView, resourceMgr)
		{
			// In a puzzle battle, the player's own class being defeated without a retire returns
			// here. Nothing is registered, not even the immediate UI hiding below.
			if (BattleManagerBase.GetIns().IsPuzzleMgr && !isRetire && targetToDestroyView.PlayerInfoPair.ReadOnlySelf.IsPlayer)
			{
				//パズルバトルは味方のクラスが撃破されても終了しない
				return;
			}

			// These are the defaults. Only an enemy class with a special battle setting can change
			// them.
			var destroyEffectName = COMMON_CLASS_DESTROY_EFFECT_NAME;
			var destroySeType = Se.TYPE.SYS_BREAK_LEADER;

			DataMgr.SpecialBattleSetting special = GameMgr.GetIns().GetDataMgr().SpecialBattleSettingInfo;
			// For an enemy class, the override value picks the effect and SE: 1 selects the ST1
			// pair, 2 selects the ST2 pair, and any other value keeps the common pair.
			if (!battlePlayerBase.IsPlayer && special != null)
			{
				// 敵クラスの場合
				int classDestroyEffectOverride = GameMgr.GetIns().GetDataMgr().SpecialBattleSettingInfo.ClassDestroyEffectOverride;
				if (classDestroyEffectOverride == 1)
				{
					// クラス破壊エフェクトを差し替える
					destroyEffectName = BELPHOMET_DESTROY_EFFECT_NAME;
					destroySeType = Se.TYPE.SYS_BREAK_LEADER_ST1;
				}
				else if (classDestroyEffectOverride == 2)
				{
					// クラス破壊エフェクトを差し替える
					destroyEffectName = NERVA_DESTROY_EFFECT_NAME;
					destroySeType = Se.TYPE.SYS_BREAK_LEADER_ST2;
				}
			}

			var soundMgr = GameMgr.GetIns().GetSoundMgr();

			// With a single name, the SE name is the effect name with "se_" in front, for example
			// "se_cmn_class_destroy_1".
			var destroyEffectPaths = new DestroyVfx.FileNamePair(destroyEffectName);

			// A retire plays WIN and a defeat plays LOSE. An enemy class in a story battle
			// overrides either choice with STORY_LOSE.
			var emotionType = isRetire ? ClassCharaPrm.EmotionType.WIN : ClassCharaPrm.EmotionType.LOSE;
			if (!battlePlayerBase.IsPlayer && GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.Story)
			{
				//ストーリー敵クラスの場合、ストーリーでの専用敗北感情モーションを流す
				emotionType = ClassCharaPrm.EmotionType.STORY_LOSE;
			}

			// Holds the class's emotion motion, or a plain wait, and becomes the first step of the
			// skip sequence built below.
			var mainClassEmotionAndEffectVfx = ParallelVfxPlayer.Create();
			var playerInfo = battlePlayerBase.BattleMgr.BattlePlayer;
			var enemyInfo = battlePlayerBase.BattleMgr.BattleEnemy;
			// This goes to the VfxMgr's immediate queue rather than to this sequence. It hides the
			// turn-end and menu buttons and clears the operation view. A NewReplayBattleMgr hides
			// its move-turn buttons and returns, so the NetworkReplayBattleMgr check is reached
			// only for other managers.
			battlePlayerBase.BattleMgr.VfxMgr.RegisterImmediateVfx(InstantVfx.Create(() =>
				{
					playerInfo.PlayerBattleView.HideTurnEndButton();
					playerInfo.BattleMgr.MenuButtonObject.gameObject.SetActive(false);
					playerInfo.BattleMgr.OperateMgr.AllClearBattleView();

					var replayBattle = battlePlayerBase.BattleMgr as NewReplayBattleMgr;
					if (replayBattle != null)
					{
						replayBattle.SetActiveMoveTurnButton(false);
						return;
					}
					var networkReplay = battlePlayerBase.BattleMgr as NetworkReplayBattleMgr;
					if (networkReplay != null)
					{
						networkReplay.SetActiveReplayButton(false); 
					}
				}
			));
			//1.双方クラスが死んでいた場合
			if (playerInfo.Class.IsDead && enemyInfo.Class.IsDead)
			{
				//自分のターンなら感情モーションを流す
				if (battlePlayerBase.IsSelfTurn)
				{
					// When both classes are dead, only the side whose turn it is plays the
					// 2-second emotion.
					mainClassEmotionAndEffectVfx.Register(battlePlayerBase.Emotion.PlayEmotion(emotionType, 2f));
				}
				//相手のターンなら2秒待機する
				else
				{
					// The side whose turn it is not waits 2 seconds instead, so the first step
					// still takes time.
					mainClassEmotionAndEffectVfx.Register(WaitVfx.Create(2f));
				}
			}
			// 2.相打ち以外
			else
			{
				// In an ordinary defeat or retire, the emotion always plays, whatever the turn.
				mainClassEmotionAndEffectVfx.Register(battlePlayerBase.Emotion.PlayEmotion(emotionType, 2f));
			}

			// Receives the destroy effect's main part, or stays empty when the effect is skipped.
			var loadEffectAndClassBreakSeVfx = SequentialVfxPlayer.Create(); // ========= 演出中 ===========
			// Nerva here means that an enemy class skips its own effect, SE and shake, and gets
			// the Nerva skill sequence instead. Any value other than None also keeps an enemy
			// class visible.
			var skipStorySpecialBatlleResult = GameMgr.GetIns().GetDataMgr().SkipStorySpecialBattleResult;
			// 非nullチェック
			if(targetToDestroyView.GameObject != null && targetToDestroyView.Transform != null){
				// 3.Nervaの破壊演出(VFX)は、ここで呼ばれないようにする
				if (battlePlayerBase.IsPlayer || skipStorySpecialBatlleResult != DataMgr.SpecialBattleResultType.Nerva)
				{
					// This is reached only when the view's GameObject and Transform exist. It is
					// also skipped for an enemy class when the skip result is Nerva.
					var destroyEffectVfx = new LoadAndPlayEffectVfx(destroyEffectPaths.ObjectFileName, destroyEffectPaths.SeFileName, targetToDestroyView.Transform, 0f);
					RegisterToLoadingVfx(destroyEffectVfx.LoadingVfx);
					loadEffectAndClassBreakSeVfx.Register(destroyEffectVfx.MainVfx);
				}
			}

			// Runs in parallel with the emotion step: a 1-second wait first, then the effect, the
			// hand unfocus and the sounds together.
			var classDestructionProcess = SequentialVfxPlayer.Create(); // ========= 演出終了 ===========
			classDestructionProcess.Register(WaitVfx.Create(1f));	//演出直後の画面隠れを防ぐため、1秒演出完了を遅らせる

			classDestructionProcess.Register(
				ParallelVfxPlayer.Create(
					loadEffectAndClassBreakSeVfx,
					battlePlayerBase.BattleView.HandView.HandUnfocus(),	//カード拡大を消す
					InstantVfx.Create(() =>
					{
						// 3.Nervaの破壊演出(SE)は、ここで呼ばれないようにする
						if (battlePlayerBase.IsPlayer || skipStorySpecialBatlleResult != DataMgr.SpecialBattleResultType.Nerva)
						{
							// The break SE follows the same Nerva rule as the effect, but the
							// battle BGM is stopped in every case.
							soundMgr.PlaySe(destroySeType);
						}

						// バトルBGMをストップする。
						soundMgr.StopBGM(null, 1);
					})));

			//振動演出
			if (battlePlayerBase.IsPlayer || skipStorySpecialBatlleResult != DataMgr.SpecialBattleResultType.Nerva)
			{
				// Skipped for an enemy class under the Nerva result, so that side never shakes.
				classDestructionProcess.Register(
					InstantVfx.Create(() =>
					{
						// Ten tweens stagger the start by 0.1 seconds each, and their amount grows
						// by 0.005 per step. For example, i=0 starts at once with amount 0, and
						// i=9 starts at 0.9 seconds with amount 0.045, so the shake swells over
						// about one second.
						for (var i = 0; i < 10; i++)
						{
							// iTween.ShakePosition takes its settings through iTween.Hash, as
							// alternating key and value pairs.
							iTween.ShakePosition(targetToDestroyView.GameObject, iTween.Hash("amount", Vector3.one * (i * 0.005f), "time", 0.1f, "delay", i * 0.1f));
						}
					}));
			}

			//PLAYER側 または スキップ演出指定がない場合
			if (!(!battlePlayerBase.IsPlayer && skipStorySpecialBatlleResult != DataMgr.SpecialBattleResultType.None))
			{
				// Reached when this is the player's class or the skip result is None. In that case
				// the class is hidden after 1 second, the camera and field shake, and the sequence
				// waits 2 seconds before ShakeComplete.
				classDestructionProcess.Register(WaitVfx.Create(1f));
				// クラスを非表示にする
				classDestructionProcess.Register(
					InstantVfx.Create(() =>
					{
						targetToDestroyView.GameObject.SetActive(false);
					}));

				classDestructionProcess.Register(targetToDestroyView.m_BattleCamera.ShakeCamera(Vector3.one * 0.2f));

				classDestructionProcess.Register(
					InstantVfx.Create(() =>
					{
						targetToDestroyView.m_BackGround.StartFieldShake();
					}));
				classDestructionProcess.Register(WaitVfx.Create(2));

				classDestructionProcess.Register(
					targetToDestroyView.m_BattleCamera.ShakeComplete()
				);
			}

			//破壊されるクラスのあたり判定を消す
			var turnOffHitTestAndSeVfx = InstantVfx.Create(() =>
			{
				// Disables the class card's collider in the first parallel step, so it cannot be
				// hit while the rest plays.
				targetToDestroyView.GameObject.GetComponent<CardTemplate>().Collider.enabled = false;
			});

			// =============== Skip. Replayと演出統合のための演出スキップ. ===============
			var skipStorySpecialBattle = SequentialVfxPlayer.Create(mainClassEmotionAndEffectVfx);

			// The Nerva skill is appended after the emotion only when the destroyed view's own
			// side is not the player. This check uses the view's PlayerInfoPair, not
			// battlePlayerBase.
			if (skipStorySpecialBatlleResult == DataMgr.SpecialBattleResultType.Nerva && !targetToDestroyView.PlayerInfoPair.ReadOnlySelf.IsPlayer)
			{
				skipStorySpecialBattle.Register(LifeZeroActivateNervaSkill());
			}

			// The main step ends when the longest of the three parallel branches ends.
			RegisterToMainVfx(
				ParallelVfxPlayer.Create(
					skipStorySpecialBattle,
					classDestructionProcess,
					turnOffHitTestAndSeVfx
				));
		}

		/// <summary>
		/// Builds the Nerva sequence: every card on both fields is banished in parallel, and then
		/// four fixed token cards are summoned for the enemy and shown by a pick Vfx. The calls in
		/// this method run as soon as it is called, from the constructor. Only the Vfx they return
		/// wait for playback.
		/// </summary>
		public VfxBase LifeZeroActivateNervaSkill()
		{
			// ボタンが押せるのでロックする
			BattleLogManager.GetInstance().DisableButton();

			var battleManager = BattleManagerBase.GetIns();
			var enemy = battleManager.BattleEnemy;
			var player = battleManager.BattlePlayer;

			var sequence = SequentialVfxPlayer.Create();

			// The list takes the enemy's field cards first, then the player's.
			var battleCardPair = new List<BattleCardBase>();
			battleCardPair.AddRange(enemy.InPlayCards);
			battleCardPair.AddRange(player.InPlayCards);


			// プレイヤーとNPCそれぞれの場のカードを追放する
			var deletePairCardVfx = ParallelVfxPlayer.Create();

			// For each field card, the skill-loss Vfx and the banish Vfx are both registered in
			// one parallel group. The card is also flagged as destroyed by a skill when this runs.
			for (var i = 0; i < battleCardPair.Count; i++)
			{
				var o = battleCardPair[i];

				// 能力の消失
				deletePairCardVfx.Register(o.LoseSkill(null, null));
				o.FlagCardAsDestroyedBySkill();
				deletePairCardVfx.Register(o.SelfBattlePlayer.CardManagement(o, new SkillProcessor(),
					BattlePlayerBase.CARD_MANAGEMENT.BANISH, false));
			}
			sequence.Register(deletePairCardVfx);


			// トークン召喚
			var noneyes = new List<int>() {
				900841170,
				900841180,
				900041180,
				900041170,
			};

			var summonInfo = new SkillBaseSummon.SummonedCardsList();

			// Each id creates a new card on the enemy side with CreateNextIndexCard, and that card
			// is added to the summon list.
			for (var i = 0; i < noneyes.Count; i++)
			{
				summonInfo.AddCardToSummonedCards(
					enemy.CreateNextIndexCard(noneyes[i]));
			}

			// Describes a token summon for the enemy side, using the list built above.
			var summonPower = new BattlePlayerBase.SummonInfo(
				enemy.IsPlayer,
				summonInfo,
				SkillBaseSummon.SUMMON_TYPE.TOKEN,
				false,
				false
			);

			// The result is cast with as to VfxWithLoadingSequential, so that it can be merged
			// with its loading part below.
			var sumonEffect = enemy.CardManagement(
				null,
				new SkillProcessor(),
				BattlePlayerBase.CARD_MANAGEMENT.SUMMON,
				false,
				null,
				null,
				null,
				summonPower) as VfxWithLoadingSequential;

			var pick =  new StartPickMultiCardVfx(summonInfo, battleManager.BattleResourceMgr, enemy.IsPlayer, true, false, false);

			// The pick Vfx is registered into the merged main sequence before the summon and its
			// loading.
			var mergeSummonAndPick = VfxWithLoadingSequential.Create();
			mergeSummonAndPick.RegisterToMainVfx(pick);
			mergeSummonAndPick.RegisterVfxWithLoading(sumonEffect);

			sequence.Register(mergeSummonAndPick);

			// The sequence plays in order: the parallel banish of both fields, then the merged
			// summon and pick.
			return sequence;
		}
	}
}

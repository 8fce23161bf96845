/*
 * Declares the enums and one constant that the AI code uses to name turn timings, barrier kinds,
 * card classes, damage sources, emote triggers, operation kinds, play tags, policies and removal
 * kinds. None of these types holds behavior; each only names values that other code stores or
 * switches on. Most members rely on implicit numbering, so a member's integer value is its
 * position counted from the first member or from an explicit zero. Where None is first it is also
 * the default value; where it is last, default(T) is the first member instead.
 */
using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// Implicitly numbered from 0: AllyTurnEnd is 0 and None is 6, so a default-initialized field
	/// of this type reads as AllyTurnEnd, not None.
	/// </summary>
	public enum AIAttachedTagRemoveTiming
	{
		AllyTurnEnd,
		OpponentTurnEnd,
		NextTurnEnd,
		AllyTurnStart,
		OpponentTurnStart,	//	相手ターンスタート
		Leave,
		None,
	}

	public static class AIBarrierGlobal			//	Barrier＝バリア
	{
		/// <summary>
		/// A const is copied into each caller at compile time, so changing this value takes effect
		/// only in code rebuilt against it.
		/// </summary>
		public const int CLIPPING_RANGE_MAX = 9999;
	}

	/// <summary>
	/// None is pinned to 0 and the rest count up in order, so AllyTurnEnd is 1 and
	/// OpponentTurnStart is 6; default(AIBarrierStopTiming) is None.
	/// </summary>
	public enum AIBarrierStopTiming
	{
		None = 0,
		AllyTurnEnd,					//	自分のターン終了時
		OpponentTurnEnd,				//	敵のターン終了時
		WhenLeaveStop,					//	退場したら
		AfterDamage,					//	ダメージ後
		AllyTurnStart,					//	自分のターンスタート時
		OpponentTurnStart,				//	相手のターンスタート時
	}

	/// <summary>
	/// None is 0 and the default; DamageCut, DamageClipping, DamageClippingLifeLowerLimit and
	/// Shield take 1 to 4 in declaration order.
	/// </summary>
	public enum AIBarrierType
	{
		None = 0,
		DamageCut,                      // ダメージ軽減
		DamageClipping,                 // ダメージ上限値
		DamageClippingLifeLowerLimit,	// 体力下限値つきダメージ上限値
		Shield,							// 防護膜
	}

	/// <summary>
	/// ALL is 0, ELF 1, and so on up to NEMESIS at 8; inserting a member shifts every later value
	/// by one.
	/// </summary>
	public enum AICategory
	{
		ALL = 0,
		ELF,
		ROYAL,
		WITCH,
		DRAGON,
		NECROMANCE,
		VAMPIRE,
		BISHOP,
		NEMESIS,
	}

	/// <summary>
	/// All is 0 and also the default; Attack, Skill and Spell are 1, 2 and 3.
	/// </summary>
	public enum AIDamageType
	{
		All = 0,	//	全部
		Attack,		//	攻撃
		Skill,		//	技能
		Spell,		//	呪文
	}

	/// <summary>
	/// No explicit values: ON_FIRST_TURN is 0 and ON_PLAYER_LEADER_DAMAGED is 16, so any value kept
	/// as an integer depends on this exact order.
	/// </summary>
	public enum AIEmoteCmdType
	{
		ON_FIRST_TURN,			//	最初のターンに
		ON_ITERATION_START,
		ON_ALLY_TURN_START,		//	自分ターンスタート時に
		ON_OPPONENT_TURN_START,	//	相手ターンスタート時に
		ON_ALLY_TURN_END,		//	自分ターンエンド時に
		ON_OPPONENT_TURN_END,	//	相手ターンエンド時に
		ON_ALLY_ATTACK,			//	自分攻撃時に
		ON_OPPONENT_ATTACK,		//	相手の攻撃時に
		ON_ALLY_EVOLUTION,		//	自分の進化時に
		ON_RECEIVE,				//	何か受信したら
		ON_CARD_DESTROY,		//	カード脱落時に
		ON_CARD_PLAY_ALLY,		//	自分のカード使用時に
		ON_CARD_PLAY_OPPONENT,	//	相手のカード使用時に
		ON_DEBUG_SEARCH_ID,		//	デバッグ時の検索：ID
		ON_DEBUG_SEARCH_CATEGORY,//デバッグ時の検索：カテゴリー
		ON_LEADER_DAMAGED,		//	リーダーがダメージを受けた時に
		ON_PLAYER_LEADER_DAMAGED,//	プレイヤーがダメージを受けた時に
	}

	/// <summary>
	/// ATTACK is pinned to 0, TURNSTART is 5 and UNKNOWN is 6, so a default value reads as ATTACK
	/// rather than UNKNOWN.
	/// </summary>
	public enum AIOperationType
	{
		ATTACK = 0,		//	攻撃
		EVOLVE,			//	進化
		PLAY,			//	召喚
		FUSION,			//	フュージョン
		TURNEND,		//	ターン終了
		TURNSTART,		//	ターン開始
		UNKNOWN,		//	未知
	}

	/// <summary>
	/// PlayBonus is pinned to 0 and each later member counts up by one in declaration order, with
	/// None placed last, so default(AIPlayTagType) is PlayBonus. Adding a member anywhere renumbers
	/// every member after it, None included, which changes the meaning of any of these values kept
	/// as integers.
	/// </summary>
	public enum AIPlayTagType
	{
		PlayBonus = 0,
		PlayBonusRate,
		FanfareBonus,
		IgnoreFanfareBonus,
		IgnoreBreak,
		/// <summary>
		/// PlayptnBonus is 5 here but 4 in AIPolicyType: the two enums share some names but not
		/// numbers, so converting one to the other through int lands on a different member.
		/// </summary>
		PlayptnBonus,
		Priority,
		PlayoutDamageBonus,
		AllyPlayoutDamageBonus,
		PlayoutNextTurn,
		CostBonus,
		PlayLimit,
		PlayPlus,
		Target,
		IgnoreTarget,
		/// <summary>
		/// Likewise 15 here against 7 for AIPolicyType.AllyPlayBonus.
		/// </summary>
		AllyPlayBonus,
		EnemyPlayBonus,
		FanfareToken,
		PlayToken,
		AddCardToPlayoutPlayPtn,
		PlayDraw,
		HandBonus,
		NoInstantAttack,
		PlaySkip,
		PlaySkipWithEvo,
		PlaySkipIfEvo,
		BreakBeforePlay,
		PlaySkipWithAction,
		PlaySkipWithActionIfEvo,
		EvoBonus,
		MemberEvoBonus,
		EnemyEvoBonus,
		EvoHandPlus,
		NoNormalEvo,
		EvoEvo,
		EvoDamage,
		EvoHandBuff,
		ClashBonus,
		AttackBonus,
		ClashDestroy,
		ClashHeal,
		ClashToken,
		ClashBanish,
		ClashSpellboost,
		AfterClashHeal,
		AttackBuff,
		AttackHandBuff,
		AttackDestroy,
		AttackBanish,
		AttackHeal,
		AttackDiscard,
		AttackAttackableCount,
		AttackQuick,
		AttackRemoveTag,
		AttackSetStatus,
		AfterAttackEvo,
		AfterAttackDraw,
		AfterAttackBanish,
		SummonBuff,
		BreakBuff,
		BreakSetLeaderMaxLife,
		SummonEvo,
		SummonRush,
		SummonQuick,
		SummonDamage,
		SummonBanish,
		SummonRecoverPp,
		SummonHeal,
		SummonDestroy,
		SummonBanAttack,
		OtherSummonDamage,
		OtherSummonRush,
		OtherSummonGuard,
		OtherSummonQuick,
		OtherSummonKiller,
		OtherSummonDrain,
		OtherSummonBanish,
		OtherSummonHeal,
		OtherSummonBuff,
		OtherSummonEvo,
		OtherSummonDamageCut,
		OtherSummonDamageClip,
		OtherSummonSubtractCountdown,
		OtherSummonAddCemetery,
		OtherSummonUntouchable,
		OtherSummonDestory,
		OtherSummonDraw,
		PlayoutAttackBonus,
		TurnEndDestroy,
		TurnEndBanish,
		TurnEndDamage,
		TurnEndHeal,
		TurnEndSetLeaderMaxLife,
		TurnEndDiscard,
		TurnEndBuff,
		TurnEndSubtractCountdown,
		TurnEndToken,
		TurnEndBounce,
		TurnEndAddDeck,
		TurnEndEvo,
		TurnEndDraw,
		TurnEndShield,
		TurnEndDamageClip,
		TurnEndDamageCut,
		TurnEndGuard,
		TurnEndBanAttack,
		ReincarnationSimulation,
		PlayDestroy,
		PlayDamage,
		PlayHeal,
		FanfareHeal,
		PlayBanish,
		FanfareBanish,
		PlayBounce,
		PlaySubtractCountdown,
		FanfareSubtractCountdown,
		AllyClashDamage,
		CantBeAttacked,
		AttackableClass,
		ClashBuff,
		PlayptnBaseStatsRate,
		LastwordToken,
		AttackByLife,
		AttackToken,
		PuppetAttack,
		NoSkipAttack,
		EvoToken,
		HealDamage,
		HealBuff,
		HealToken,
		HealHeal,
		HealEvo,
		TurnEndMetamorphose,
		LastwordBuff,
		FirstEvo,
		LeaveHeal,
		LeaveDamage,
		LeaveBanish,
		GiveSkill,
		BreakHeal,
		BuffDamage,
		BuffDestroy,
		BuffShield,
		BounceDamage,
		FanfareDamage,
		PlayBuff,
		FanfareBuff,
		FanfareDestroy,
		FanfareBounce,
		FanfareRecoverAttackableCount,
		FanfareSneak,
		PlaySneak,
		FanfareQuick,
		PlayQuick,
		FanfareRush,
		PlayRush,
		FanfareGuard,
		PlayGuard,
		FanfareDrain,
		PlayDrain,
		FanfareKiller,
		PlayKiller,
		FanfareHandBuff,
		PlayHandBuff,
		FanfareUntouchable,
		PlayUntouchable,
		FanfareForceTargeting,
		ResonanceDamage,
		ResonanceHeal,
		ResonanceKiller,
		BuffToken,
		PlaySelect,
		FanfareSelect,
		PlayHandSelect,
		FanfareHandSelect,
		PlayRemoveSkill,
		FanfareRemoveSkill,
		PlayReanimate,
		FanfareReanimate,
		PlayMetamorphose,
		FanfareMetamorphose,
		PlayHandMetamorphose,
		FanfareHandMetamorphose,
		PlaySetMaxStatus,
		FanfareSetMaxStatus,
		PlaySetLeaderMaxLife,
		FanfareBonusInSimulation,
		PlayBonusInSimulation,
		DamagedBonus,
		DamagedBuff,
		DamagedDamage,
		DamagedToken,
		DamagedHeal,
		DamagedCantUnderAttack,
		OtherDamagedDamage,
		OtherDamagedHeal,
		OtherDamagedSetLeaderMaxLife,
		OtherDamagedSubtractCountdown,
		OtherDamagedBanish,
		LastwordDestroy,
		BreakDamage,
		LastwordDamage,
		LastwordHeal,
		LastwordMetamorphose,
		LastwordBanish,
		LastwordDraw,
		LastwordAddDeck,
		LastwordSetStatus,
		AttackDamage,
		AttackEvo,
		AttackBreakDamage,
		AttackBreakEvo,
		AttackBreakRecoverPp,
		AttackBreakAttackTwice,
		AfterAttackHeal,
		ClashDamage,
		AfterClashDamage,
		BreakFirst,
		BreakLast,
		BreakRecoverAttackableCount,
		ClashKiller,
		AttackKiller,
		EvolvedAttackable,
		EvolvedAttackableCount,
		EvolvedSkill,
		EvoDestroy,
		EvoBuff,
		EvoHeal,
		EvoBanish,
		EvoSubtractCountdown,
		EvoRecoverPp,
		EvoSetLeaderMaxLife,
		EvoDiscard,
		EvoMetamorphose,
		EvoHandMetamorphose,
		EvoBounce,
		EvoRush,
		EvoQuick,
		EvoGuard,
		EvoKiller,
		EvoDrain,
		EvoAttackableCount,
		EvoChangeCost,
		EvoHandSelect,
		EvoShield,
		EvoDamageCut,
		EvoReanimate,
		EvoAddDeck,
		ClashRemoveSkill,
		ClashRemoveTag,
		AttackRemoveSkill,
		CantAttack,
		ForceAttackUnit,
		OtherAttackBuff,
		OtherAttackDamage,
		OtherAttackHeal,
		OtherAttackToken,
		OtherAttackAttachTag,
		OtherAttackRemoveTag,
		OtherEvoBuff,
		OtherEvoDamage,
		OtherEvoBanish,
		OtherEvoSubtractCountdown,
		OtherEvoEvo,
		OtherEvoToken,
		OtherEvoShield,
		SelfAndOtherEvoDamage,
		SelfAndOtherEvoAttachTag,
		SelfAndOtherEvoShield,
		SelfAndOtherEvoDestroy,
		SelfAndOtherEvoBounce,
		SelfAndOtherEvoToken,
		SelfAndOtherEvoDraw,
		SelfAndOtherEvoAddCemetery,
		SelfAndOtherEvoHeal,
		SelfAndOtherEvoTokenDraw,
		BattleBonus,
		BattleBonusRate,
		HandPlus,
		Break,
		OtherBreakBonus,
		OtherBanishBonus,
		OtherLeaveBonus,
		MemberBattleBonus,
		MemberBattleBonusRate,
		EnemyBattleBonus,
		EnemyBattleBonusRate,
		BounceBonus,
		BanishBonus,
		RemoveSkill,
		OneMoreLastword,
		BreakDestroy,
		ModifyHeal,
		LeaveBonus,
		ForceBerserk,
		BanishAttachTag,
		OtherBanishToken,
		OtherBanishAddCemetery,
		MulliganKeep,
		MulliganChange,
		Necromance,
		EarthRite,
		BurialRite,
		Enhance,
		Accelerate,
		Crystalize,
		ChoiceTransform,
		LastwordReanimate,
		ReanimateBonus,
		ReanimateEvo,
		PlayRecoverPP,
		FanfareRecoverPp,
		BuffRecoverPP,
		BreakRecoverPp,
		CondChoice,
		EvoChoice,
		PlayChoice,
		FanfareChoice,
		ChoiceBrave,
		#region AttachTag
		/// <summary>
		/// AttachTag_Start and AttachTag_End are markers, not tags: the kinds between them occupy
		/// one contiguous run of values, so a value v lies in the run when v &gt; AttachTag_Start
		/// and v &lt; AttachTag_End. A new attach-tag kind has to go between the markers to fall
		/// inside that run.
		/// </summary>
		AttachTag_Start,
		AttackAttachTag,			//攻撃タグ
		LastwordAttachTag,			//ラストワードタグ
		EvoAttachTag,				//進化タグ
		SummonAttachTag,
		OtherSummonAttachTag,
		BreakAttachTag,				//ブレイク発動時
		NecromanceAttachTag,		//ネクロマンス発動時
		TurnStartAttachTag,			//ターン開始タグ
		TurnEndAttachTag,			//ターン終了タグ
		HealAttachTag,				//回復タグ
		FusionAttachTag,			//フュージョン発動時
		PlayAttachTag,				//召喚タグ
		OtherPlayAttachTag,
		FanfareAttachTag,			//ファンファーレタグ
		ChangeInplayAttachTag,
		FanfareAttachStyle,
		/// <summary>
		/// Members after this marker lie outside the run even when their names mention tags, for
		/// example TurnEndRemoveTag and LeaveAttachTag.
		/// </summary>
		AttachTag_End,
		#endregion
		TurnEndRemoveTag,
		PlayCopyTag,
		FanfareCopyTag,
		LeaveToken,
		EvoTokenDraw,				//進化時にトークン入手
		PlayTokenDraw,				//召喚時にトークン入手
		FanfareTokenDraw,			//ファンファーレ時にトークン入手
		PlaySummonHandCard,
		FanfareSummonHandCard,
		PlayDiscard,
		FanfareDiscard,
		DiscardedBonus,
		DiscardedToken,
		DiscardDamage,
		DiscardHeal,
		AllyDiscardBonus,
		EmoteOnPlay,
		EmoteOnEvo,
		EmoteOnAtk,
		EmoteOnDestroy,
		ForceEmoteOnDestroy,
		EmoteOnTurnEnd,
		PlagueCity,
		Fusion,
		FusionBonus,
		FusionDraw,
		BuffRush,
		BuffHeal,
		BuffBuff,
		BuffEvo,
		BuffDraw,
		GetOn,
		GetOnBanish,
		GetOnDamage,
		GetOnEvo,
		GetOffMetamorphose,
		GetOffEvo,
		RallyCountPlus,				//集結数加算
		PlayActivateCount,			//召喚した時にカウント
		AttackActivateCount,		//攻撃した時にカウント
		BreakActivateCount,			//ブレイク発動時にカウント
		BanishActivateCount,
		DamagedActivateCount,
		BuffActivateCounnt,
		TurnEndActivateCount,		//ターン終了時にカウント
		HealActivateCount,
		NecromanceActivateCount,	//ネクロマンス発動時にカウント
		EvoActivateCount,			//進化した時にカウント
		SummonActivateCount,		//召喚時にカウント
		SetAITribe,
		FanfareSpellboost,
		PlaySpellboost,
		FanfareAddCemetery,
		PlayAddCemetery,
		NecromanceAddCemetery,
		NecromanceDamage,
		NecromanceHeal,
		PlayBanAttack,
		FanfareBanAttack,
		PlayIgnoreGuard,
		FanfareIgnoreGuard,
		GenerateTag,
		PlayChangeClass,
		FanfareChangeClass,
		PlayChangeTribe,
		FanfareChangeTribe,
		PlayChangeCost,
		FanfareChangeCost,
		RemoveByDestroy,
		PlayNotBeAttacked,
		FanfareNotBeAttacked,
		PlayAttackableCount,
		FanfareAttackableCount,
		Stack,
		BreakAddStack,
		EvoAddStack,
		ChangeInplayImmediateRemoveByBanish,
		ChangeInplayImmediateRemoveByDestroy,
		ChangeInplayCannotPlay,
		ChangeInplayCannotAttack,
		ChangeInplayImmediateShield,
		ChangeInplayImmediateDamageCut,
		ChangeInplayImmediateDamageClip,
		ChangeInplayImmediateLifeLowerLimit,
		ChangeInplayImmediateDamageModifier,
		ChangeInplayImmediateUntouchable,
		ChangeInplayImmediateIndestructible,
		ChangePpTotalBuff,
		EvoSetStatus,
		PlayModifyConsumeEp,
		FanfareModifyConsumeEp,
		PlayEvo,
		FanfareEvo,
		OtherPlayEvo,
		OtherEnhanceEvo,
		OtherPlayDamage,
		OtherPlayRecoverPp,
		OtherPlayDestroy,
		OtherPlayBuff,
		OtherPlayToken,
		OtherPlayRemoveTag,
		OtherPlayBounce,
		OtherPlayQuick,
		OtherLeaveDamage,
		OtherLeaveToken,
		AttackSubtractCountdown,
		EvolveToOther,
		LastwordEvo,
		LastwordRemoveSkill,
		LastwordAddCemetery,
		LastwordDamageClip,
		LastwordShield,
		TurnStartSubtractCountdown,
		TurnStartDamageCut,
		TurnStartShield,
		TurnStartDamage,
		PlayShield,
		FanfareShield,
		AttackShield,
		ClashShield,
		PlayDamageCut,
		FanfareDamageCut,
		PlayDamageClip,
		FanfareDamageClip,
		AttackDamageClip,
		ClashDamageClip,
		BuffBonus,
		FanfareRemoveGuard,
		ForceImmediateAttack,
		FusionMetamorphose,
		LastwordSubtractCountdown,
		LeaveAttachTag,
		PlayAddDeck,
		FanfareAddDeck,
		AttackAddDeck,
		/// <summary>
		/// As the last member, None's integer value equals the number of members above it and moves
		/// up whenever one is added, so it has no fixed number.
		/// </summary>
		None,
	}

	/// <summary>
	/// None is 0 and the default; the rest take 1 upward in order, ending with GameStartAttachTag
	/// at 20.
	/// </summary>
	public enum AIPolicyType
	{
		None = 0,
		EpValue,
		ModUnitRate,
		UnitBonus,					//	ユニットボーナス
		PlayptnBonus,
		PlayBreak,
		BarrierBonus,
		AllyPlayBonus,
		AllyPlayBonusRate,
		DisableLethalCheck,
		DelayTurnEndTime,
		SetReferenceId,
		SetReferenceTribe,
		EmoOnTurnEnd,
		EmoOnTurnStart,
		EmoOnLeaderDamaged,
		PlayerEmoOnTurnEnd,
		PlayerEmoOnTurnStart,
		PlayerEmoOnLeaderDamaged,
		MoveFirstBonus,
		GameStartAttachTag,
	}

	/// <summary>
	/// None is 0 and the default; Damage through Metamorphose take 1 to 5 in declaration order.
	/// </summary>
	public enum AIRemovalType
	{
		None = 0,
		Damage,
		Destroy,
		Banish,
		Bounce,
		Metamorphose
	}
}

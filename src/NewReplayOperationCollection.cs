/*
 * Replays one recorded battle step. An instance is bound to a single ReplayReceiveData, together
 * with the manager, battle data and both replay sides taken at construction, and each public
 * method turns one kind of recorded operation into visual effects. Most methods pick the player or
 * enemy side from the record, usually by isSelf. They then resolve cards from indices or from
 * names whose first character marks the side, and have the side or the manager build an effect,
 * which goes to RegisterSequentialVfx. Between SkillVfxStart and SkillVfxEnd,
 * RegisterSequentialVfx collects effects into the top of the manager's skill effect stack instead
 * of its sequential queue, so those two calls must be paired. Some methods, such as
 * TurnEndFinishOperation and ChangeMaxAttackableCountOperation, change state directly instead of
 * queuing an effect, so their changes land when the method runs.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;

public class NewReplayOperationCollection
{
	/// <summary>
	/// The one recorded step that every operation method reads. It is fixed at construction, so
	/// handling another record takes another instance.
	/// </summary>
	private readonly NetworkBattleReceiver.ReplayReceiveData _receivedData;
	private readonly NewReplayBattleMgr _networkReplayBattleMgr;
	private readonly  NetworkBattleData _networkBattleData;
	/// <summary>
	/// The two side objects are taken from the manager at construction and cast to their replay
	/// types; nearly every operation branches between them.
	/// </summary>
	private readonly ReplayBattlePlayer ReplayBattlePlayer;
	private readonly ReplayBattleEnemy ReplayBattleEnemy;

	public NewReplayOperationCollection(NetworkReplayBattleMgr networkReplayBattleMgr, NetworkBattleReceiver.ReplayReceiveData receiveData, NetworkBattleData networkBattleData)
	{
		_receivedData = receiveData;
		// The constructor requires the manager to be a NewReplayBattleMgr. With any other type the
		// as-cast yields null, and reading BattlePlayer on the next line throws a
		// NullReferenceException.
		_networkReplayBattleMgr = networkReplayBattleMgr as NewReplayBattleMgr;
		_networkBattleData = networkBattleData;
		ReplayBattlePlayer = _networkReplayBattleMgr.BattlePlayer as ReplayBattlePlayer;
		ReplayBattleEnemy = _networkReplayBattleMgr.BattleEnemy as ReplayBattleEnemy;
	}

	/// <summary>
	/// Every operation queues its effect through here, so this one method decides whether an effect
	/// plays in the main sequence or becomes part of the skill currently being shown.
	/// </summary>
	private void RegisterSequentialVfx(VfxBase operationVfx)
	{
		// While a skill is being shown, effects are collected into the innermost container on
		// SkillVfxStack rather than the main queue; SkillVfxEnd later folds that container into
		// its parent or into the main queue.
		if (_networkReplayBattleMgr.IsDuringSkillProcess)
		{
			// Effects that support loading use the container's loading registration; every other
			// effect is added to the container's main effect.
			if (operationVfx is VfxWithLoading vfxBase)
			{
				_networkReplayBattleMgr.SkillVfxStack.Peek().RegisterVfxWithLoading(vfxBase);
			}
			else
			{
				_networkReplayBattleMgr.SkillVfxStack.Peek().RegisterToMainVfx(operationVfx);
			}
		}
		else
		{
			_networkReplayBattleMgr.VfxMgr.RegisterSequentialVfx(operationVfx);
		}
	}

	public void DealOperation()
	{
		// Skill description values are refreshed from the player's cards and the received card
		// info before the deal effect is built.
		_networkReplayBattleMgr.SetSkillDescriptionValueList(ReplayBattlePlayer.AllCards.ToList(), _receivedData.CardInfoList);
		_networkReplayBattleMgr.OperateReceive.OnReceiveDeal(_receivedData.selfIdxList, _receivedData.oppoIdxList);
		// A fixed 0.2 second pause is queued after the deal effect.
		RegisterSequentialVfx(WaitVfx.Create(0.2f));
	}

	/// <summary>
	/// Builds and queues this record's mulligan effect and returns nothing; SecondMulliganOperation
	/// does the same and also builds the end-of-mulligan effect.
	/// </summary>
	public void SwapOperation(Func<List<int>, VfxBase> OnReceiveOpponentMulligan, Func<List<int>, VfxBase> OnReceivePlayerMulligan)
	{
		OperateMulligan(OnReceiveOpponentMulligan, OnReceivePlayerMulligan);
	}

	public VfxBase SecondMulliganOperation(Func<List<int>, VfxBase> OnReceiveOpponentMulligan, Func<List<int>, VfxBase> OnReceivePlayerMulligan, Func<VfxBase> OnEndMulligan)
	{
		OperateMulligan(OnReceiveOpponentMulligan, OnReceivePlayerMulligan);
		// The end-of-mulligan effect is handed back, to be queued after the first turn's draw (NewReplayOperateReceive).
		return OnEndMulligan.GetAllFuncVfxResults();
	}

	/// <summary>
	/// Shared by both mulligan operations. Only the side named by isSelf is handled per record.
	/// </summary>
	private void OperateMulligan(Func<List<int>, VfxBase> OnReceiveOpponentMulligan, Func<List<int>, VfxBase> OnReceivePlayerMulligan)
	{
		// Descriptions are refreshed only for a record of the player's own side, and then only
		// from ReplayBattlePlayer's cards.
		if (_receivedData.isSelf)
		{
			_networkReplayBattleMgr.SetSkillDescriptionValueList(ReplayBattlePlayer.AllCards.ToList(), _receivedData.CardInfoList);
		}

		// A side whose mulligan is already over, or whose index list is null or empty, contributes
		// NullVfx, so a harmless empty effect is still queued.
		RegisterSequentialVfx(_receivedData.isSelf
				? OperatePlayerMulligan(_receivedData, OnReceivePlayerMulligan)
				: OperateOppoMulligan(_receivedData, OnReceiveOpponentMulligan));
	}

	/// <summary>
	/// Plays the player's card exchange at most once per battle data. The first record with a
	/// non-empty selfIdxList sets isPlayerMulliganEnd and returns the callback's effect; a record
	/// with a null or empty list returns NullVfx without setting the flag, so a later record can
	/// still play the exchange.
	/// </summary>
	private VfxBase OperatePlayerMulligan(NetworkBattleReceiver.ReplayReceiveData receiveData, Func<List<int>, VfxBase> OnReceivePlayerMulligan)
	{
		if (_networkBattleData.isPlayerMulliganEnd)
		{
			return NullVfx.GetInstance();
		}

		if (receiveData.selfIdxList != null && receiveData.selfIdxList.Count >= 1)
		{
			// Example: selfIdxList [0, 2] sets the flag and hands [0, 2] to the callback; a later
			// record with [1] then stops at the first check and gets NullVfx.
			_networkBattleData.isPlayerMulliganEnd = true;
			return OnReceivePlayerMulligan.GetAllFuncVfxResults(receiveData.selfIdxList);
		}
		return NullVfx.GetInstance();
	}

	/// <summary>
	/// Mirrors OperatePlayerMulligan for the opponent, keyed on oppoIdxList and isOppoMulliganEnd.
	/// Because it is virtual, a subclass can change how the opponent's exchange is shown.
	/// </summary>
	protected virtual VfxBase OperateOppoMulligan(NetworkBattleReceiver.ReplayReceiveData receiveData, Func<List<int>, VfxBase> OnReceiveOpponentMulligan)
	{
		if (_networkBattleData.isOppoMulliganEnd)
		{
			return NullVfx.GetInstance();
		}

		if (receiveData.oppoIdxList != null && receiveData.oppoIdxList.Count >= 1)
		{
			_networkBattleData.isOppoMulliganEnd = true;
			return OnReceiveOpponentMulligan.GetAllFuncVfxResults(receiveData.oppoIdxList);
		}
		return NullVfx.GetInstance();
	}

	public void TurnStartOperation()
	{
		// Only the acting side's StartTurnControl is called, with the white message for the player
		// and the red one for the enemy.
		RegisterSequentialVfx(_receivedData.isSelf ? ReplayBattlePlayer.StartTurnControl(Global.CURRENT_TURN_WHITE_MSG) : ReplayBattleEnemy.StartTurnControl(Global.CURRENT_TURN_RED_MSG));
	}

	public void TurnStartFinishOperation()
	{
		RegisterSequentialVfx(_receivedData.isSelf ? ReplayBattlePlayer.TurnStartFinish() : ReplayBattleEnemy.TurnStartFinish());
	}

	public void TurnEndOperation()
	{
		// The manager builds the turn end effect itself, so this operation does not look at
		// isSelf.
		RegisterSequentialVfx(_networkReplayBattleMgr.TurnEnd());
	}

	/// <summary>
	/// Clears IsSelfTurn directly and queues nothing, so the flag changes at processing time.
	/// PlayHandCardOperation, PlayChoiceBraveCardOperation, UpdateInplayInfo and
	/// UpdateAttackableEffect read ReplayBattlePlayer.IsSelfTurn, so their results depend on
	/// whether this has run.
	/// </summary>
	public void TurnEndFinishOperation()
	{
		if (_receivedData.isSelf)
		{
			ReplayBattlePlayer.IsSelfTurn = false;
		}
		else
		{
			ReplayBattleEnemy.IsSelfTurn = false;
		}
	}

	public void AddPpTotalOperation()
	{
		// Only the player's AddPpTotal receives BySkill; the enemy's overload is called without
		// it.
		RegisterSequentialVfx(_receivedData.isSelf
				? ReplayBattlePlayer.AddPpTotal(GetOwnerCard(_receivedData.OwnerCardName), _receivedData.AddPpTotalCount, _receivedData.Pp, _receivedData.BySkill)
				: ReplayBattleEnemy.AddPpTotal(GetOwnerCard(_receivedData.OwnerCardName), _receivedData.AddPpTotalCount, _receivedData.Pp));
	}

	public void AddPpOperation()
	{
		// The PP, BP and EP operations share one pattern: isSelf picks the side, GetOwnerCard
		// resolves the card behind the change (null when no name is given), and the side builds
		// the effect.
		RegisterSequentialVfx(_receivedData.isSelf
				? ReplayBattlePlayer.AddPp(GetOwnerCard(_receivedData.OwnerCardName), _receivedData.Pp)
				: ReplayBattleEnemy.AddPp(GetOwnerCard(_receivedData.OwnerCardName), _receivedData.Pp));
	}

	public void AddBpOperation()
	{
		RegisterSequentialVfx(_receivedData.isSelf
				? ReplayBattlePlayer.AddBp(GetOwnerCard(_receivedData.OwnerCardName), _receivedData.Bp)
				: ReplayBattleEnemy.AddBp(GetOwnerCard(_receivedData.OwnerCardName), _receivedData.Bp));
	}

	public void AddEpOperation()
	{
		RegisterSequentialVfx(_receivedData.isSelf
				? ReplayBattlePlayer.AddEp(GetOwnerCard(_receivedData.OwnerCardName), _receivedData.Ep, _receivedData.EffectInfo)
				: ReplayBattleEnemy.AddEp(GetOwnerCard(_receivedData.OwnerCardName), _receivedData.Ep, _receivedData.EffectInfo));
	}

	public void SetEpOperation()
	{
		RegisterSequentialVfx(_receivedData.isSelf
				? ReplayBattlePlayer.SetEp(GetOwnerCard(_receivedData.OwnerCardName), _receivedData.Ep, _receivedData.EffectInfo)
				: ReplayBattleEnemy.SetEp(GetOwnerCard(_receivedData.OwnerCardName), _receivedData.Ep, _receivedData.EffectInfo));
	}

	public void DrawCardOperation()
	{
		// The player's draw refreshes each card in place; the enemy's draw reveals cards only when
		// IsOpenDrawSkill is set.
		if (_receivedData.isSelf)
		{
			var cardList = new List<BattleCardBase>();
			var deckCardEffectVfxSeq = ParallelVfxPlayer.Create();
			for (int i = 0; i < _receivedData.CardInfoList.Count; i++)
			{
				// Each received CardInfo.Index is looked up in the player's deck, and the card's
				// modifiers are reset from that info before its cost is read.
				var drawCard = _networkReplayBattleMgr.GetBattleCardIdx(ReplayBattlePlayer.DeckCardList, _receivedData.CardInfoList[i].Index);
				_networkReplayBattleMgr.ClearAndUpdateParameterModifier(drawCard, _receivedData.CardInfoList[i]);
				// beforeCost is read after the modifier update and declared inside the loop, so
				// each deferred cost refresh captures its own card's refreshed cost.
				var beforeCost = drawCard.Cost;
				// Wrapping the cost view update in InstantVfx defers it until the effect queue
				// reaches it, rather than changing the view while the record is processed.
				deckCardEffectVfxSeq.Register(InstantVfx.Create(() => drawCard.BattleCardView.UpdateCost(drawCard.BattleCardView.GetUseCostList(beforeCost, true), true, false, true, false)));
				cardList.Add(drawCard);
			}
			// All cost refreshes play together in one parallel group queued ahead of the draw
			// effect, and the hand information update follows the draw.
			RegisterSequentialVfx(deckCardEffectVfxSeq);
			RegisterSequentialVfx(ReplayBattlePlayer.DrawCard(cardList, _receivedData.CardInfoList, _receivedData.IsOpenDrawSkill));
			RegisterSequentialVfx(_networkReplayBattleMgr.UpdateHandInfo(
											ReplayBattlePlayer.HandCardList,
											ReplayBattleEnemy.HandCardList,
											_receivedData.CardInfoList,
											ReplayBattlePlayer.AllCardsWithSkillIngredient,
											ReplayBattleEnemy.AllCardsWithSkillIngredient, false
										));
		}
		else
		{
			var cardList = new List<BattleCardBase>();

			// With IsOpenDrawSkill, each enemy deck card is replaced from its received info, and
			// for each card a parameter view refresh is queued ahead of that card's replacement
			// effect.
			if (_receivedData.IsOpenDrawSkill)
			{
				var sequential = SequentialVfxPlayer.Create();
				for (var i = 0; i < _receivedData.CardInfoList.Count; i++)
				{
					var card = _networkReplayBattleMgr.GetBattleCardIdx(ReplayBattleEnemy.DeckCardList, _receivedData.CardInfoList[i].Index);
					var (oppoCard, oppoCardVfx) = _networkReplayBattleMgr.ReplaceReceivedCard(card, _receivedData.CardInfoList[i], ReplayBattleEnemy, false, false);
					// Here the cost shown comes from the received info rather than from the card
					// object.
					var beforeCost = _receivedData.CardInfoList[i].Cost;
					sequential.Register(InstantVfx.Create(() => oppoCard.BattleCardView.UpdateParameterView(oppoCard.Atk, oppoCard.Life, beforeCost, oppoCard.BaseParameter.CardName, oppoCard.IsInplay, false, false)));
					cardList.Add(oppoCard);
					sequential.Register(oppoCardVfx);
				}
				RegisterSequentialVfx(sequential);
			}
			else
			{
				// Without the open-draw skill the enemy cards are only looked up by index, not
				// replaced, so the draw gets the deck cards as they are.
				cardList = _receivedData.CardInfoList.Select(i => _networkReplayBattleMgr.GetBattleCardIdx(ReplayBattleEnemy.DeckCardList, i.Index)).ToList();
			}

			// Unlike the player's DrawCard, the enemy's also receives IsOpen.
			RegisterSequentialVfx(ReplayBattleEnemy.DrawCard(cardList, _receivedData.CardInfoList, _receivedData.IsOpen, _receivedData.IsOpenDrawSkill));
		}
	}

	public void TokenDrawCardOperation()
	{
		if (_receivedData.isSelf)
		{
			// Targets arrive as indices into the side's AllCardsWithSkillIngredient. Only the
			// player's branch follows the token draw with a hand information update.
			var targetList = _receivedData.TargetIndexList.Select(i => _networkReplayBattleMgr.GetBattleCardIdx(ReplayBattlePlayer.AllCardsWithSkillIngredient, i)).ToList();
			RegisterSequentialVfx(ReplayBattlePlayer.TokenDrawCard(GetOwnerCard(_receivedData.OwnerCardName), _receivedData.CardInfoList, targetList, _receivedData.IsOpen, _receivedData.IsReserved, _receivedData.EffectInfo));
			RegisterSequentialVfx(_networkReplayBattleMgr.UpdateHandInfo(
											ReplayBattlePlayer.HandCardList,
											ReplayBattleEnemy.HandCardList,
											_receivedData.CardInfoList,
											ReplayBattlePlayer.AllCardsWithSkillIngredient,
											ReplayBattleEnemy.AllCardsWithSkillIngredient, false
										));
		}
		else
		{
			var targetList = _receivedData.TargetIndexList.Select(i => _networkReplayBattleMgr.GetBattleCardIdx(ReplayBattleEnemy.AllCardsWithSkillIngredient, i)).ToList();
			RegisterSequentialVfx(ReplayBattleEnemy.TokenDrawCard(GetOwnerCard(_receivedData.OwnerCardName), _receivedData.CardInfoList, targetList, _receivedData.IsOpen, _receivedData.IsReserved, _receivedData.EffectInfo));
		}
	}

	public void CreateReservedCardOperation()
	{
		if (_receivedData.isSelf)
		{
			// The owner card can belong to either side, because GetOwnerCard decides by the name's
			// first character and not by isSelf.
			RegisterSequentialVfx(ReplayBattlePlayer.CreateReservedCard(GetOwnerCard(_receivedData.OwnerCardName), _receivedData.CardInfoList));
		}
		else
		{
			RegisterSequentialVfx(ReplayBattleEnemy.CreateReservedCard(GetOwnerCard(_receivedData.OwnerCardName), _receivedData.CardInfoList));
		}
	}

	public void PlayHandCardOperation()
	{
		// The side is chosen by ReplayBattlePlayer.IsSelfTurn rather than isSelf, so the result
		// depends on that flag being current when this record is processed.
		if (ReplayBattlePlayer.IsSelfTurn)
		{
			var playCard = NetworkBattleGenericTool.GetIndexToCardBase(_networkReplayBattleMgr, ReplayBattlePlayer, _receivedData.CardInfo.Index);
			// For the player, the card's skill description, executed fixed-cost index and union
			// burst or skybound art modifier are refreshed from CardInfo before the play effect is
			// built.
			_networkReplayBattleMgr.UpdateSkillDescriptionValueList(playCard, _receivedData.CardInfo);
			_networkReplayBattleMgr.UpdateExecutedFixedUseCostIndex(playCard, _receivedData.CardInfo);
			_networkReplayBattleMgr.UpdateUnionBurstAndSkyboundArtModifier(playCard, _receivedData.CardInfo);
			RegisterSequentialVfx(ReplayBattlePlayer.PlayCard(
											playCard,
											_receivedData.Cost,
											_receivedData.TransformCardId,
											_receivedData.TransformType,
											_receivedData.CardInfo));
		}
		else
		{
			var card = NetworkBattleGenericTool.GetIndexToCardBase(_networkReplayBattleMgr, ReplayBattleEnemy, _receivedData.CardInfo.Index);
			// The enemy card is replaced with its received data when TransformCardId is -1 or the
			// transform type is Accelerate or Crystallize. For any other transform the card is
			// played as looked up, and no replacement effect is queued.
			if (_receivedData.TransformCardId == -1 || _receivedData.TransformType == BattleCardBase.TransformType.Accelerate || _receivedData.TransformType == BattleCardBase.TransformType.Crystallize)
			{
				var (replaceCard, replaceVfx) = _networkReplayBattleMgr.ReplaceReceivedCard(card, _receivedData.CardInfo, ReplayBattleEnemy, false, false);
				card = replaceCard;	
				// The replacement effect is queued ahead of the play effect, so the replaced card
				// is shown before it is played.
				RegisterSequentialVfx(replaceVfx);
			}
			RegisterSequentialVfx(ReplayBattleEnemy.PlayCard(
											card,
											_receivedData.Cost,
											_receivedData.TransformCardId,
											_receivedData.TransformType,
											_receivedData.CardInfo));
		}
	}

	public void PlayChoiceBraveCardOperation()
	{
		// The side is chosen by ReplayBattlePlayer.IsSelfTurn. No card is looked up here; the side
		// works from Cost, TransformCardId and CardInfo alone.
		if (ReplayBattlePlayer.IsSelfTurn)
		{
			RegisterSequentialVfx(ReplayBattlePlayer.PlayChoiceBraveCard(
											_receivedData.Cost,
											_receivedData.TransformCardId,
											_receivedData.CardInfo));
		}
		else
		{
			RegisterSequentialVfx(ReplayBattleEnemy.PlayChoiceBraveCard(
											_receivedData.Cost,
											_receivedData.TransformCardId,
											_receivedData.CardInfo));
		}
	}

	public void ShowWhenPlayEffectOperation()
	{
		// The card is found by CardIndex on the isSelf side, and only its view is passed to the
		// manager along with the effect type and IsInvoked.
		BattleCardBase card = _receivedData.isSelf ? NetworkBattleGenericTool.GetIndexToCardBase(_networkReplayBattleMgr, ReplayBattlePlayer, _receivedData.CardIndex) : NetworkBattleGenericTool.GetIndexToCardBase(_networkReplayBattleMgr, ReplayBattleEnemy, _receivedData.CardIndex);
		RegisterSequentialVfx(_networkReplayBattleMgr.CreateWhenPlayEffect(
										_receivedData.WhenPlayEffectType,
										card.BattleCardView,
										_receivedData.IsInvoked));
	}

	public void SummonTokenOperation()
	{
		if (_receivedData.isSelf)
		{
			RegisterSequentialVfx(ReplayBattlePlayer.SummonToken(
											GetOwnerCard(_receivedData.OwnerCardName),
											_receivedData.CardInfoList,
											_receivedData.EffectInfo,
											_receivedData.IsOwnerEffect,
											_receivedData.IsIgnoreVoice,
											_receivedData.IsRandomVoice,
											_receivedData.IsEvoVoice));
		}
		else
		{
			RegisterSequentialVfx(ReplayBattleEnemy.SummonToken(
											GetOwnerCard(_receivedData.OwnerCardName),
											_receivedData.CardInfoList,
											_receivedData.EffectInfo,
											_receivedData.IsOwnerEffect,
											_receivedData.IsIgnoreVoice,
											_receivedData.IsRandomVoice,
											_receivedData.IsEvoVoice));
		}
	}

	public void SummonCardOperation()
	{
		// The player's summoned cards are refreshed in place from the received info. The enemy's
		// cards are replaced with their received data, and the replacement effects are queued one
		// after another ahead of the summon effect.
		if (_receivedData.isSelf)
		{
			var cardList = new List<BattleCardBase>();
			for (int i = 0; i < _receivedData.CardInfoList.Count; i++)
			{
				var card = _networkReplayBattleMgr.GetBattleCardIdx(ReplayBattlePlayer.AllCards.ToList(), _receivedData.CardInfoList[i].Index);
				_networkReplayBattleMgr.UpdateParameterModifierAndCostView(card, _receivedData.CardInfoList[i]);
				cardList.Add(card);
			}
			RegisterSequentialVfx(ReplayBattlePlayer.SummonCard(
											GetOwnerCard(_receivedData.OwnerCardName),
											cardList,
											_receivedData.IsDeckSelf,
											_receivedData.IsBurialRite,
											_receivedData.EffectInfo,
											_receivedData.IsIgnoreVoice,
											_receivedData.CardInfoList));
		}
		else
		{
			var sequential = SequentialVfxPlayer.Create();
			var cardList = new List<BattleCardBase>();
			for (int i = 0; i < _receivedData.CardInfoList.Count; i++)
			{
				var card = _networkReplayBattleMgr.GetBattleCardIdx(ReplayBattleEnemy.AllCards.ToList(), _receivedData.CardInfoList[i].Index);
				var (oppoCard, oppoCardVfx) = _networkReplayBattleMgr.ReplaceReceivedCard(card, _receivedData.CardInfoList[i], ReplayBattleEnemy, false, false);
				cardList.Add(oppoCard);
				sequential.Register(oppoCardVfx);
			}
			RegisterSequentialVfx(sequential);
			RegisterSequentialVfx(ReplayBattleEnemy.SummonCard(
											GetOwnerCard(_receivedData.OwnerCardName),
											cardList,
											_receivedData.IsDeckSelf,
											_receivedData.IsBurialRite,
											_receivedData.EffectInfo,
											_receivedData.IsIgnoreVoice,
											_receivedData.CardInfoList));
		}
	}

	public void AttackStartOperation()
	{
		if (_receivedData.isSelf)
		{
			// The attacker is taken from the acting side and the target from the other side, using
			// the first entry of TargetIndexList, which must therefore hold at least one index.
			var attacker = NetworkBattleGenericTool.GetIndexToCardBase(_networkReplayBattleMgr, ReplayBattlePlayer, _receivedData.CardIndex);
			var target = NetworkBattleGenericTool.GetIndexToCardBase(_networkReplayBattleMgr, ReplayBattleEnemy, _receivedData.TargetIndexList[0]);

			RegisterSequentialVfx(ReplayBattlePlayer.AttackStart(
											attacker,
											target));
		}
		else
		{
			var attacker = NetworkBattleGenericTool.GetIndexToCardBase(_networkReplayBattleMgr, ReplayBattleEnemy, _receivedData.CardIndex);
			var target = NetworkBattleGenericTool.GetIndexToCardBase(_networkReplayBattleMgr, ReplayBattlePlayer, _receivedData.TargetIndexList[0]);

			RegisterSequentialVfx(ReplayBattleEnemy.AttackStart(
											attacker,
											target));
		}
	}

	public void AttackOperation()
	{
		// Destroyed and banished cards are resolved by name before branching, and each name picks
		// its own side. Only the first entries of DealDamageList and HealList are used, so both
		// lists need at least one element.
		List<BattleCardBase> destroyCardList = GetCardListFromCardNameList(_receivedData.DestroyCardNameList);
		List<BattleCardBase> banishCardList = GetCardListFromCardNameList(_receivedData.BanishCardNameList);
		if (_receivedData.isSelf)
		{
			var attacker = NetworkBattleGenericTool.GetIndexToCardBase(_networkReplayBattleMgr, ReplayBattlePlayer, _receivedData.CardIndex);
			var target = NetworkBattleGenericTool.GetIndexToCardBase(_networkReplayBattleMgr, ReplayBattleEnemy, _receivedData.TargetIndexList[0]);

			RegisterSequentialVfx(ReplayBattlePlayer.Attack(
											attacker,
											target,
											_receivedData.DealDamageList[0],
											_receivedData.ReceiveDamage,
											destroyCardList,
											_receivedData.DestroyTypeList,
											banishCardList,
											_receivedData.HealList[0],
											_receivedData.CardInfo,
											_receivedData.SideLogSkillInfoList,
											_receivedData.IsAttackerDead,
											_receivedData.IsTargetDead));
		}
		else
		{
			var attacker = NetworkBattleGenericTool.GetIndexToCardBase(_networkReplayBattleMgr, ReplayBattleEnemy, _receivedData.CardIndex);
			var target = NetworkBattleGenericTool.GetIndexToCardBase(_networkReplayBattleMgr, ReplayBattlePlayer, _receivedData.TargetIndexList[0]);

			RegisterSequentialVfx(ReplayBattleEnemy.Attack(
										attacker,
										target,
										_receivedData.DealDamageList[0],
										_receivedData.ReceiveDamage,
										destroyCardList,
										_receivedData.DestroyTypeList,
										banishCardList,
										_receivedData.HealList[0],
										_receivedData.CardInfo,
										_receivedData.SideLogSkillInfoList,
										_receivedData.IsAttackerDead,
										_receivedData.IsTargetDead));
		}
	}

	public void CostChangeOperation()
	{
		// The affected cards come from names, so a single cost change record can touch cards of
		// both sides.
		RegisterSequentialVfx(_networkReplayBattleMgr.CostChange(
										GetOwnerCard(_receivedData.OwnerCardName),
										GetCardListFromCardNameList(_receivedData.CardNameList),
										_receivedData.AddCostList,
										_receivedData.SetCostList,
										_receivedData.IsCostUpList,
										_receivedData.IsHalf,
										_receivedData.IsSpellCharge,
										_receivedData.IsOpenCard,
										_receivedData.EffectInfo));
	}

	public void RemoveCostChangeOperation()
	{
		RegisterSequentialVfx(_networkReplayBattleMgr.RemoveCostChange(
										GetCardListFromCardNameList(_receivedData.CardNameList),
										_receivedData.RemoveCostChangeList,
										_receivedData.IsSpellCharge,
										_receivedData.IsAdd));
	}

	public void PowerUpOperation()
	{
		// Besides the affected cards, the cards listed as destroyed and banished are resolved,
		// along with an optional card whose death voice plays (null when no name is given).
		List<BattleCardBase> destroyCardList = GetCardListFromCardNameList(_receivedData.DestroyCardNameList);
		List<BattleCardBase> banishCardList = GetCardListFromCardNameList(_receivedData.BanishCardNameList);
		BattleCardBase playVoiceOnDeathCard = GetPlayVoiceOnDeathCard(_receivedData.PlayVoiceOnDeathCard);
		RegisterSequentialVfx(_networkReplayBattleMgr.PowerUp(
										GetOwnerCard(_receivedData.OwnerCardName),
										GetCardListFromCardNameList(_receivedData.CardNameList),
										_receivedData.Attack,
										_receivedData.Life,
										_receivedData.MultiplyAttack,
										_receivedData.MultiplyLife,
										_receivedData.MaxLife,
										destroyCardList,
										_receivedData.DestroyTypeList,
										banishCardList,
										_receivedData.EffectInfo,
										playVoiceOnDeathCard,
										_receivedData.SideLogSkillInfoList));
	}

	public void GainPowerDownOperation()
	{
		List<BattleCardBase> destroyCardList = GetCardListFromCardNameList(_receivedData.DestroyCardNameList);
		List<BattleCardBase> banishCardList = GetCardListFromCardNameList(_receivedData.BanishCardNameList);
		BattleCardBase playVoiceOnDeathCard = GetPlayVoiceOnDeathCard(_receivedData.PlayVoiceOnDeathCard);
		// Follows PowerUpOperation's pattern, but without the multiplier values.
		RegisterSequentialVfx(_networkReplayBattleMgr.GainPowerDown(
										GetOwnerCard(_receivedData.OwnerCardName),
										GetCardListFromCardNameList(_receivedData.CardNameList),
										_receivedData.Attack,
										_receivedData.Life,
										_receivedData.MaxLife,
										destroyCardList,
										_receivedData.DestroyTypeList,
										banishCardList,
										_receivedData.EffectInfo,
										playVoiceOnDeathCard,
										_receivedData.SideLogSkillInfoList));
	}

	public void SetPowerDownOperation()
	{
		List<BattleCardBase> destroyCardList = GetCardListFromCardNameList(_receivedData.DestroyCardNameList);
		List<BattleCardBase> banishCardList = GetCardListFromCardNameList(_receivedData.BanishCardNameList);
		BattleCardBase playVoiceOnDeathCard = GetPlayVoiceOnDeathCard(_receivedData.PlayVoiceOnDeathCard);
		RegisterSequentialVfx(_networkReplayBattleMgr.SetPowerDown(
										GetOwnerCard(_receivedData.OwnerCardName),
										GetCardListFromCardNameList(_receivedData.CardNameList),
										_receivedData.Attack,
										_receivedData.Life,
										_receivedData.MaxLife,
										destroyCardList,
										_receivedData.DestroyTypeList,
										banishCardList,
										_receivedData.EffectInfo,
										playVoiceOnDeathCard,
										_receivedData.SideLogSkillInfoList));
	}

	public void DepriveBuffOperation()
	{
		RegisterSequentialVfx(_networkReplayBattleMgr.DepriveBuff(
										GetCardListFromCardNameList(_receivedData.CardNameList),
										_receivedData.DepriveOffenseBuffList,
										_receivedData.DepriveLifeBuffList));
	}

	public void SpellChargeOperation()
	{
		RegisterSequentialVfx(_networkReplayBattleMgr.SpellCharge(
										GetOwnerCard(_receivedData.OwnerCardName),
										GetCardListFromCardNameList(_receivedData.CardNameList),
										_receivedData.AddSpellChargeList,
										_receivedData.EffectInfo));
	}

	/// <summary>
	/// Unlike the other name lookups, this one searches AllCardsWithCemeteryAndBanish, so the named
	/// card may already be in the cemetery or banished. A null or empty name yields null.
	/// </summary>
	private BattleCardBase GetPlayVoiceOnDeathCard(string card)
	{
		if (string.IsNullOrEmpty(card))
			return null;

		var sideCards = IsPlayerCardName(card) ? ReplayBattlePlayer.AllCardsWithCemeteryAndBanish : ReplayBattleEnemy.AllCardsWithCemeteryAndBanish;
		return _networkReplayBattleMgr.GetBattleCardIdx(sideCards.ToList(), Convert.ToInt32(card.Substring(1)));
	}

	/// <summary>カードの名前リストからカードのリストを作って返します</summary>
	/// <param name="cardNameList">カードの名前リスト</param>
	/// <returns>名前リストを元に作ったカードのリスト</returns>
	private List<BattleCardBase> GetCardListFromCardNameList(List<string> cardNameList)
	{
		// Keeps the input order and returns one entry per name, duplicates included. An empty list
		// gives an empty result; a null list is not accepted. Each name is split as in
		// GetOwnerCard.
		var newList = new List<BattleCardBase>();
		for (int i = 0; i < cardNameList.Count; i++)
		{
			var sideCards = IsPlayerCardName(cardNameList[i]) ? ReplayBattlePlayer.AllCardsWithSkillIngredient : ReplayBattleEnemy.AllCardsWithSkillIngredient;
			newList.Add(_networkReplayBattleMgr.GetBattleCardIdx(sideCards, Convert.ToInt32(cardNameList[i].Substring(1))));
		}
		return newList;
	}

	/// <summary>
	/// 保有者カードを取得
	/// </summary>
	private BattleCardBase GetOwnerCard(string cardName)
	{
		// The first character picks the side and the rest is the index, parsed with
		// Convert.ToInt32. For example, "p12" is player card 12, and any other first character
		// followed by 5 means enemy card 5. A suffix that is not a number throws FormatException.
		if (string.IsNullOrEmpty(cardName))
		{
			return null;
		}
		var sideCards = IsPlayerCardName(cardName) ? ReplayBattlePlayer.AllCardsWithSkillIngredient : ReplayBattleEnemy.AllCardsWithSkillIngredient;
		return _networkReplayBattleMgr.GetBattleCardIdx(sideCards, Convert.ToInt32(cardName.Substring(1)));
	}

	/// <summary>文字列の先頭のみを取得して"p"と一致するか判定する</summary>
	/// <param name="name">判定対象</param>
	/// <returns>cardNameListの先頭がpであるか(ture:自分のカード、false:相手のカード)</returns>
	private bool IsPlayerCardName(string name)
	{
		// Compares only the first character, case-sensitively. An empty string makes Substring
		// throw ArgumentOutOfRangeException, which is why GetOwnerCard and GetPlayVoiceOnDeathCard
		// check for null or empty first.
		return name.Substring(0,1) == "p";
	}

	public void DamageOperation()
	{
		List<BattleCardBase> destroyCardList = GetCardListFromCardNameList(_receivedData.DestroyCardNameList);
		List<BattleCardBase> banishCardList = GetCardListFromCardNameList(_receivedData.BanishCardNameList);
		BattleCardBase playVoiceOnDeathCard = GetPlayVoiceOnDeathCard(_receivedData.PlayVoiceOnDeathCard);
		// The whole DealDamageList is passed here, unlike AttackOperation, which uses only its
		// first entry. EffectTargetCardNameList is resolved into its own list, separate from
		// CardNameList.
		RegisterSequentialVfx(_networkReplayBattleMgr.Damage(
										GetOwnerCard(_receivedData.OwnerCardName),
										GetCardListFromCardNameList(_receivedData.CardNameList),
										_receivedData.DealDamageList,
										destroyCardList,
										_receivedData.DestroyTypeList,
										banishCardList,
										_receivedData.EffectInfo,
										_receivedData.IsReflectionDamage,
										playVoiceOnDeathCard,
										_receivedData.SideLogSkillInfoList, GetCardListFromCardNameList(_receivedData.EffectTargetCardNameList)));
	}

	public void HealOperation()
	{
		// The whole HealList is passed along with the named cards, unlike AttackOperation, which
		// uses only the first heal.
		RegisterSequentialVfx(_networkReplayBattleMgr.Heal(
										GetOwnerCard(_receivedData.OwnerCardName),
										GetCardListFromCardNameList(_receivedData.CardNameList),
										_receivedData.HealList,
										_receivedData.EffectInfo));
	}

	public void DiscardOperation()
	{
		RegisterSequentialVfx(_networkReplayBattleMgr.Discard(GetCardListFromCardNameList(_receivedData.CardNameList)));
	}

	public void DestroyOrBanishOperation()
	{
		BattleCardBase playVoiceOnDeathCard = GetPlayVoiceOnDeathCard(_receivedData.PlayVoiceOnDeathCard);
		var banishCardList = new List<BattleCardBase>();

		// With IsOpen, the banished cards come from the deck by CardInfoList indices, not from
		// BanishCardNameList. If CardInfoList is null, the banish list stays empty.
		if (_receivedData.IsOpen)
		{
			if (_receivedData.CardInfoList != null)
			{
				var cardList = new List<BattleCardBase>();
				if (_receivedData.isSelf)
				{
					for (int i = 0; i < _receivedData.CardInfoList.Count; i++)
					{
						var card = _networkReplayBattleMgr.GetBattleCardIdx(ReplayBattlePlayer.DeckCardList, _receivedData.CardInfoList[i].Index);
						// Player deck cards are refreshed in place from the received info.
						_networkReplayBattleMgr.ClearAndUpdateParameterModifier(card, _receivedData.CardInfoList[i]);
						cardList.Add(card);
					}
				}
				else
				{
					// Enemy deck cards are replaced with their received data, and all replacement
					// effects play together, queued ahead of the destroy or banish effect.
					var sequential = ParallelVfxPlayer.Create();
					for (var i = 0; i < _receivedData.CardInfoList.Count; i++)
					{
						var card = _networkReplayBattleMgr.GetBattleCardIdx(ReplayBattleEnemy.DeckCardList, _receivedData.CardInfoList[i].Index);
						var (oppoCard, oppoCardVfx) = _networkReplayBattleMgr.ReplaceReceivedCard(card, _receivedData.CardInfoList[i], ReplayBattleEnemy, false, false);
						cardList.Add(oppoCard);
						sequential.Register(oppoCardVfx);
					}
					RegisterSequentialVfx(sequential);
				}
				banishCardList = cardList;
			}
		}
		else
		{
			// Without IsOpen, banished cards are resolved by name, as in the other operations.
			banishCardList = GetCardListFromCardNameList(_receivedData.BanishCardNameList);
		}

		RegisterSequentialVfx(_networkReplayBattleMgr.DestroyOrBanish(
															GetOwnerCard(_receivedData.OwnerCardName),
															GetCardListFromCardNameList(_receivedData.DestroyCardNameList),
															_receivedData.DestroyTypeList,
															banishCardList,
															GetCardListFromCardNameList(_receivedData.IndestructibleCardNameList),
															_receivedData.EffectInfo,
															playVoiceOnDeathCard,
															_receivedData.IsBurialRite,
															_receivedData.IsOpen,
															_receivedData.SideLogSkillInfoList));
	}

	public void EvolveOperation()
	{
		// The side comes from CardInfo.IsSelf rather than isSelf, and the evolving card is looked
		// up among that side's class and in-play cards. Only the player's call also receives
		// CardInfoList, and IsNotConsumeEp is inverted into the flag passed on.
		if (_receivedData.CardInfo.IsSelf)
		{
			RegisterSequentialVfx(ReplayBattlePlayer.Evolve(
											_networkReplayBattleMgr.GetBattleCardIdx(ReplayBattlePlayer.ClassAndInPlayCardList, _receivedData.CardInfo.Index),
											!_receivedData.IsNotConsumeEp,
											_receivedData.TransformCardId,
											_receivedData.CardInfo,
											_receivedData.CardInfoList));
		}
		else
		{
			RegisterSequentialVfx(ReplayBattleEnemy.Evolve(
											_networkReplayBattleMgr.GetBattleCardIdx(ReplayBattleEnemy.ClassAndInPlayCardList, _receivedData.CardInfo.Index),
											!_receivedData.IsNotConsumeEp,
											_receivedData.TransformCardId,
											_receivedData.CardInfo));
		}
	}

	public void SkillEvolveOperation()
	{
		// Both branches call the same manager method; they differ only in which side's class and
		// in-play list is searched.
		if (_receivedData.isSelf)
		{
			RegisterSequentialVfx(_networkReplayBattleMgr.SkillEvolve(
												GetOwnerCard(_receivedData.OwnerCardName),
												ReplayBattlePlayer.ClassAndInPlayCardList,
												_receivedData.CardInfoList,
												_receivedData.EffectInfo,
												_receivedData.EvolveMeWhenAttackIndex));
		}
		else
		{
			RegisterSequentialVfx(_networkReplayBattleMgr.SkillEvolve(
												GetOwnerCard(_receivedData.OwnerCardName),
												ReplayBattleEnemy.ClassAndInPlayCardList,
												_receivedData.CardInfoList,
												_receivedData.EffectInfo,
												_receivedData.EvolveMeWhenAttackIndex));
		}
	}

	public void ReturnOperation()
	{
		var playVoiceOnDeathCard = GetPlayVoiceOnDeathCard(_receivedData.PlayVoiceOnDeathCard);

		// The return effect is queued first, and the hand information update follows only when the
		// record carries CardInfoList.
		RegisterSequentialVfx(_networkReplayBattleMgr.Return(
			GetCardListFromCardNameList(_receivedData.CardNameList),
			GetCardListFromCardNameList(_receivedData.BanishCardNameList),
			GetCardListFromCardNameList(_receivedData.DestroyCardNameList),
			_receivedData.DestroyTypeList,
			_receivedData.SideLogSkillInfoList,
			playVoiceOnDeathCard));
		
		if (_receivedData.CardInfoList != null)
		{
			RegisterSequentialVfx(_networkReplayBattleMgr.UpdateHandInfo(
				ReplayBattlePlayer.HandCardList,
				ReplayBattleEnemy.HandCardList,
				_receivedData.CardInfoList,
				ReplayBattlePlayer.AllCardsWithSkillIngredient,
				ReplayBattleEnemy.AllCardsWithSkillIngredient, false));
		}
	}

	/// <summary>選択開始</summary>
	public void StartSelectOperation()
	{
		// Every selection and choice operation runs on the player side. For evolve or choice-brave
		// selections the source card is looked up among class and in-play cards, otherwise in the
		// hand.
		if (_receivedData.IsEvolve || _receivedData.IsChoiceBraveData)
		{
			RegisterSequentialVfx(ReplayBattlePlayer.StartSelect(
											_networkReplayBattleMgr.GetBattleCardIdx(ReplayBattlePlayer.ClassAndInPlayCardList, _receivedData.CardIndex),
											GetCardListFromCardNameList(_receivedData.CardNameList),
											_receivedData.IsEvolve,
											_receivedData.CardInfo,
											_receivedData.IsChoiceBraveData));
		}
		else
		{
			RegisterSequentialVfx(ReplayBattlePlayer.StartSelect(
											_networkReplayBattleMgr.GetBattleCardIdx(ReplayBattlePlayer.HandCardList, _receivedData.CardIndex),
											GetCardListFromCardNameList(_receivedData.CardNameList),
											_receivedData.IsEvolve,
											_receivedData.CardInfo, false));
		}
	}

	/// <summary>選択</summary>
	public void SelectOperation()
	{
		// The selected card can be on either side: its name's first character picks that side's
		// AllCards, and the rest is its index.
		var targetCardLists = IsPlayerCardName(_receivedData.SelectCard)
				? ReplayBattlePlayer.AllCards
				: ReplayBattleEnemy.AllCards;

		var selectCard = _networkReplayBattleMgr.GetBattleCardIdx(targetCardLists.ToList(), Convert.ToInt32(_receivedData.SelectCard.Substring(1)));
		if (_receivedData.IsEvolve || _receivedData.IsChoiceBraveData)
		{
			RegisterSequentialVfx(ReplayBattlePlayer.Select(_networkReplayBattleMgr.GetBattleCardIdx(ReplayBattlePlayer.ClassAndInPlayCardList, _receivedData.CardIndex),
											selectCard,
											GetCardListFromCardNameList(_receivedData.CardNameList),
											_receivedData.IsEvolve,
											_receivedData.CardInfo,
											_receivedData.IsBurialRite));
		}
		else
		{
			RegisterSequentialVfx(ReplayBattlePlayer.Select(_networkReplayBattleMgr.GetBattleCardIdx(ReplayBattlePlayer.HandCardList, _receivedData.CardIndex),
											selectCard,
											GetCardListFromCardNameList(_receivedData.CardNameList),
											_receivedData.IsEvolve,
											_receivedData.CardInfo,
											_receivedData.IsBurialRite));
		}
	}

	/// <summary>選択終了</summary>
	public void CompleteSelectOperation()
	{
		// Only the first name in CardNameList is passed as the chosen card, so the list must hold
		// at least one name.
		RegisterSequentialVfx(ReplayBattlePlayer.CompleteSelect(
										_networkReplayBattleMgr.GetBattleCardIdx(_receivedData.IsEvolve || _receivedData.IsChoiceBraveData ? ReplayBattlePlayer.ClassAndInPlayCardList : ReplayBattlePlayer.HandCardList, _receivedData.CardIndex),
										GetCardListFromCardNameList(_receivedData.CardNameList)[0],
										_receivedData.IsEvolve,
										_receivedData.IsBurialRite,
										_receivedData.IsChoiceBraveData));
	}

	/// <summary>選択キャンセル</summary>
	public void CancelSelectOperation()
	{
		if (_receivedData.IsEvolve || _receivedData.IsChoiceBraveData)
		{
			RegisterSequentialVfx(ReplayBattlePlayer.CancelSelect(_networkReplayBattleMgr.GetBattleCardIdx(ReplayBattlePlayer.ClassAndInPlayCardList, _receivedData.CardIndex), _receivedData.IsEvolve, _receivedData.IsChoiceBraveData, false));
		}
		else
		{
			RegisterSequentialVfx(ReplayBattlePlayer.CancelSelect(_networkReplayBattleMgr.GetBattleCardIdx(ReplayBattlePlayer.HandCardList, _receivedData.CardIndex), _receivedData.IsEvolve, _receivedData.IsChoiceBraveData, false));
		}
	}

	public void StartChoiceOperation()
	{
		if (_receivedData.IsEvolve || _receivedData.IsChoiceBraveData)
		{
			RegisterSequentialVfx(ReplayBattlePlayer.StartChoice(_networkReplayBattleMgr.GetBattleCardIdx(ReplayBattlePlayer.ClassAndInPlayCardList, _receivedData.CardIndex), _receivedData.CardInfoList, _receivedData.IsEvolve));
		}
		else
		{
			RegisterSequentialVfx(ReplayBattlePlayer.StartChoice(_networkReplayBattleMgr.GetBattleCardIdx(ReplayBattlePlayer.HandCardList, _receivedData.CardIndex), _receivedData.CardInfoList, _receivedData.IsEvolve));
		}
	}

	public void CompleteChoiceOperation()
	{
		// The chosen option from TargetIndexList is applied before the choice is completed, and
		// the two effects are queued in that order.
		RegisterSequentialVfx(ReplayBattlePlayer.SelectChoice(_receivedData.TargetIndexList, _receivedData.IsTransformSelect));
		RegisterSequentialVfx(ReplayBattlePlayer.CompleteChoice(_networkReplayBattleMgr.GetBattleCardIdx(_receivedData.IsEvolve || _receivedData.IsChoiceBraveData ? ReplayBattlePlayer.ClassAndInPlayCardList : ReplayBattlePlayer.HandCardList, _receivedData.CardIndex), _receivedData.IsTransformSelect, _receivedData.IsEvolve, _receivedData.IsChoiceBraveData));
	}

	public void CancelChoiceOperation()
	{
		if (_receivedData.IsEvolve || _receivedData.IsChoiceBraveData)
		{
			RegisterSequentialVfx(ReplayBattlePlayer.CancelChoice(_networkReplayBattleMgr.GetBattleCardIdx(ReplayBattlePlayer.ClassAndInPlayCardList, _receivedData.CardIndex), _receivedData.IsEvolve, false));
		}
		else
		{
			RegisterSequentialVfx(ReplayBattlePlayer.CancelChoice(_networkReplayBattleMgr.GetBattleCardIdx(ReplayBattlePlayer.HandCardList, _receivedData.CardIndex), _receivedData.IsEvolve, false));
		}
	}

	/// <summary>融合開始</summary>
	public void StartFusionOperation()
	{
		// Fusion materials arrive as player hand indices in TargetIndexList, and the fusing card
		// as CardIndex in the same hand.
		var fusedList = _receivedData.TargetIndexList.Select(i => _networkReplayBattleMgr.GetBattleCardIdx(ReplayBattlePlayer.HandCardList, i)).ToList();

		RegisterSequentialVfx(ReplayBattlePlayer.StartFusion(
										_networkReplayBattleMgr.GetBattleCardIdx(ReplayBattlePlayer.HandCardList, _receivedData.CardIndex),
										fusedList,
										_receivedData.CardInfo));
	}

	public void SelectFusionOperation()
	{
		RegisterSequentialVfx(ReplayBattlePlayer.SelectFusion(_receivedData.CardIndex, _receivedData.IsActive, _receivedData.MaxSelectCount, _receivedData.CanFusionMetamorphose));
		// A half-second pause follows each fusion selection step.
		RegisterSequentialVfx(WaitVfx.Create(0.5f));
	}

	/// <summary>融合終了</summary>
	public void CompleteFusionOperation()
	{
		// For the player, the base card and the materials are looked up in the hand by their
		// CardInfo indices. For the enemy, the base card and every material are first replaced
		// from their received info, passing true as the fourth ReplaceReceivedCard argument,
		// unlike the other operations.
		if (_receivedData.isSelf)
		{
			var fusedList = _receivedData.CardInfoList.Select(i => _networkReplayBattleMgr.GetBattleCardIdx(ReplayBattlePlayer.HandCardList, i.Index)).ToList();
			RegisterSequentialVfx(ReplayBattlePlayer.CompleteFusion(
											_networkReplayBattleMgr.GetBattleCardIdx(ReplayBattlePlayer.HandCardList, _receivedData.CardInfo.Index),
											fusedList,
											_receivedData.CardInfo,
											_receivedData.IsFusionMetamorphose,
											_receivedData.FusionMetamorphoseCardId,
											_receivedData.SideLogSkillInfoList));
		}
		else
		{
			var parallelEffectVfx = SequentialVfxPlayer.Create();
			var baseCard = _networkReplayBattleMgr.GetBattleCardIdx(ReplayBattleEnemy.HandCardList, _receivedData.CardInfo.Index);
			var (oppoFusionTargetCard, fusionCardVfx) = _networkReplayBattleMgr.ReplaceReceivedCard(baseCard, _receivedData.CardInfo, ReplayBattleEnemy, true, false);
			baseCard = oppoFusionTargetCard;
			// The parameter view is refreshed immediately, not through an effect, using the cost
			// from the received CardInfo; the same happens for each material below.
			baseCard.BattleCardView.UpdateParameterView(baseCard.Atk, baseCard.Life, _receivedData.CardInfo.Cost, baseCard.BaseParameter.CardName, baseCard.IsInplay, false, false);
			parallelEffectVfx.Register(fusionCardVfx);

			var fusedList = new List<BattleCardBase>();
			for (int i = 0; i < _receivedData.CardInfoList.Count; i++)
			{
				var f = _networkReplayBattleMgr.GetBattleCardIdx(ReplayBattleEnemy.HandCardList, _receivedData.CardInfoList[i].Index);
				var (fusedCard, fusedVfx) = _networkReplayBattleMgr.ReplaceReceivedCard(f, _receivedData.CardInfoList[i], ReplayBattleEnemy, true, false);
				fusedCard.BattleCardView.UpdateParameterView(fusedCard.Atk, fusedCard.Life, _receivedData.CardInfoList[i].Cost, fusedCard.BaseParameter.CardName, fusedCard.IsInplay, false, false);
				fusedList.Add(fusedCard);
				parallelEffectVfx.Register(fusedVfx);
			}

			// The replacement effects play one after another, queued ahead of the fusion effect.
			RegisterSequentialVfx(parallelEffectVfx);
			RegisterSequentialVfx(ReplayBattleEnemy.CompleteFusion(
											baseCard,
											fusedList,
											_receivedData.CardInfo,
											_receivedData.IsFusionMetamorphose,
											_receivedData.FusionMetamorphoseCardId,
											_receivedData.SideLogSkillInfoList));
		}
	}

	/// <summary>融合キャンセル</summary>
	public void CancelFusionOperation()
	{
		RegisterSequentialVfx(ReplayBattlePlayer.CancelFusion(_networkReplayBattleMgr.GetBattleCardIdx(ReplayBattlePlayer.HandCardList, _receivedData.CardIndex), false));
	}

	public void ChantCountChangeOperation()
	{
		RegisterSequentialVfx(_networkReplayBattleMgr.ChantCountChange(
										GetOwnerCard(_receivedData.OwnerCardName),
										GetCardListFromCardNameList(_receivedData.CardNameList),
										_receivedData.ChangeCount,
										_receivedData.EffectInfo));
	}

	public void ChangeWhiteRitualStackOperation()
	{
		// Only the first named card is used, and First() throws InvalidOperationException when
		// CardNameList is empty.
		RegisterSequentialVfx(_networkReplayBattleMgr.ChangeWhiteRitualStack(
										GetCardListFromCardNameList(_receivedData.CardNameList).First(),
										_receivedData.ChangeCount,
										_receivedData.IsDestroy, _receivedData.CardInfo));
	}

	public void Necromance()
	{
		RegisterSequentialVfx(_networkReplayBattleMgr.Necromance(GetOwnerCard(_receivedData.OwnerCardName), _receivedData.IsFusionNecromance));
	}

	/// <summary>
	/// Queues no effect. Each named card gets a new SetAttackCountInfo, built from null and
	/// ChangeCount, appended to its attackCountinfo, so repeated records keep adding entries.
	/// </summary>
	public void ChangeMaxAttackableCountOperation()
	{
		var targetCards = GetCardListFromCardNameList(_receivedData.CardNameList);
		for (int i = 0; i < targetCards.Count(); i++)
		{
			targetCards.ElementAt(i).attackCountinfo.Add(new BattleCardBase.SetAttackCountInfo(null, _receivedData.ChangeCount));
		}
	}

	public void UpdateDeckOperation()
	{
		if (_receivedData.isSelf)
		{
			RegisterSequentialVfx(ReplayBattlePlayer.UpdateDeck(
										GetOwnerCard(_receivedData.OwnerCardName),
										_receivedData.CardInfoList,
										_receivedData.IsChange,
										_receivedData.IsOpen,
										_receivedData.EffectInfo));
		}
		else
		{
			RegisterSequentialVfx(ReplayBattleEnemy.UpdateDeck(
										GetOwnerCard(_receivedData.OwnerCardName),
										_receivedData.CardInfoList,
										_receivedData.IsChange,
										_receivedData.IsOpen,
										_receivedData.EffectInfo));
		}
	}

	/// <summary>
	/// Hands the deck cards at CardIndexList[0] and CardIndexList[1] on the acting side to the
	/// manager's IndexChange. Nothing is queued, and the list needs at least two entries.
	/// </summary>
	public void IndexChangeOperation()
	{
		if (_receivedData.isSelf)
		{
			_networkReplayBattleMgr.IndexChange(
										ReplayBattlePlayer,
										_networkReplayBattleMgr.GetBattleCardIdx(ReplayBattlePlayer.DeckCardList, _receivedData.CardIndexList[0]),
										_networkReplayBattleMgr.GetBattleCardIdx(ReplayBattlePlayer.DeckCardList, _receivedData.CardIndexList[1]));
		}
		else
		{
			_networkReplayBattleMgr.IndexChange(
										ReplayBattleEnemy,
										_networkReplayBattleMgr.GetBattleCardIdx(ReplayBattleEnemy.DeckCardList, _receivedData.CardIndexList[0]),
										_networkReplayBattleMgr.GetBattleCardIdx(ReplayBattleEnemy.DeckCardList, _receivedData.CardIndexList[1]));
		}
	}

	public void MetamorphoseOperation()
	{
		RegisterSequentialVfx(_networkReplayBattleMgr.Metamorphose(
										GetOwnerCard(_receivedData.OwnerCardName),
										GetCardListFromCardNameList(_receivedData.CardNameList),
										_receivedData.CardIdList,
										_receivedData.EffectInfo));
	}

	public void GetonOperation()
	{
		if (_receivedData.isSelf)
		{
			// Targets are class and in-play indices on the acting side, while the owner card is
			// resolved by name.
			var onList = _receivedData.TargetIndexList.Select(i => _networkReplayBattleMgr.GetBattleCardIdx(ReplayBattlePlayer.ClassAndInPlayCardList, i)).ToList();
			RegisterSequentialVfx(_networkReplayBattleMgr.Geton(
											GetOwnerCard(_receivedData.OwnerCardName),
											onList,
											_receivedData.EffectInfo));
		}
		else
		{
			var onList = _receivedData.TargetIndexList.Select(i => _networkReplayBattleMgr.GetBattleCardIdx(ReplayBattleEnemy.ClassAndInPlayCardList, i)).ToList();
			RegisterSequentialVfx(_networkReplayBattleMgr.Geton(
											GetOwnerCard(_receivedData.OwnerCardName),
											onList,
											_receivedData.EffectInfo));
		}
	}

	public void GetoffOperation()
	{
		if (_receivedData.isSelf)
		{
			RegisterSequentialVfx(ReplayBattlePlayer.Getoff(
											GetOwnerCard(_receivedData.OwnerCardName),
											_receivedData.CardInfoList,
											_receivedData.EffectInfo));
		}
		else
		{
			RegisterSequentialVfx(ReplayBattleEnemy.Getoff(
											GetOwnerCard(_receivedData.OwnerCardName),
											_receivedData.CardInfoList,
											_receivedData.EffectInfo));
		}
	}

	public void UniteOperation()
	{
		if (_receivedData.isSelf)
		{
			// Only the first entries of CardIdList and CardIndexList are passed, so each needs at
			// least one element.
			RegisterSequentialVfx(ReplayBattlePlayer.Unite(
											GetOwnerCard(_receivedData.OwnerCardName),
											GetCardListFromCardNameList(_receivedData.CardNameList),
											_receivedData.CardIdList[0],
											_receivedData.CardIndexList[0],
											_receivedData.EffectInfo));
		}
		else
		{
			RegisterSequentialVfx(ReplayBattleEnemy.Unite(
											GetOwnerCard(_receivedData.OwnerCardName),
											GetCardListFromCardNameList(_receivedData.CardNameList),
											_receivedData.CardIdList[0],
											_receivedData.CardIndexList[0],
											_receivedData.EffectInfo));
		}
	}

	public void OpenCardOperation()
	{
		// The player's card is opened as found in the hand. The enemy's card is first replaced
		// with its received data, and that replacement effect is queued ahead of the open effect,
		// which also gets the received cost and IsLastDrawOpenCard.
		if (_receivedData.isSelf)
		{
			var playCard = _networkReplayBattleMgr.GetBattleCardIdx(ReplayBattlePlayer.HandCardList, _receivedData.CardInfo.Index);
			RegisterSequentialVfx(ReplayBattlePlayer.OpenCard(playCard));
		}
		else
		{
			var card = _networkReplayBattleMgr.GetBattleCardIdx(ReplayBattleEnemy.HandCardList, _receivedData.CardInfo.Index);
			var (replaceCard, replaceVfx) = _networkReplayBattleMgr.ReplaceReceivedCard(card, _receivedData.CardInfo, ReplayBattleEnemy, false, false);
			card = replaceCard;
			RegisterSequentialVfx(replaceVfx);
			RegisterSequentialVfx(ReplayBattleEnemy.OpenCard(
											card,
											_receivedData.CardInfo.Cost,
											_receivedData.IsLastDrawOpenCard));
		}
	}

	public void ShowSkillEffectOperation()
	{
		// This and the following effect operations pass the named cards, and usually EffectInfo,
		// straight to the manager; a card's side comes only from its name.
		RegisterSequentialVfx(_networkReplayBattleMgr.ShowSkillEffect(
										GetOwnerCard(_receivedData.OwnerCardName),
										GetCardListFromCardNameList(_receivedData.CardNameList),
										_receivedData.EffectInfo));
	}

	public void ShowSkillInductionEffect()
	{
		RegisterSequentialVfx(_networkReplayBattleMgr.ShowSkillInductionEffect(GetOwnerCard(_receivedData.OwnerCardName), _receivedData.SkillVoice, _receivedData.IsIgnoreVoice, _receivedData.CardInfo));
	}

	public void ShowIndependentEffect()
	{
		RegisterSequentialVfx(_networkReplayBattleMgr.ShowIndependentEffect(GetCardListFromCardNameList(_receivedData.CardNameList)));
	}

	public void ChangeAffiliationOperation()
	{
		RegisterSequentialVfx(_networkReplayBattleMgr.ShowChangeAffiliation(
										GetOwnerCard(_receivedData.OwnerCardName),
										GetCardListFromCardNameList(_receivedData.CardNameList),
										_receivedData.Clan,
										_receivedData.Tribe,
										_receivedData.EffectInfo));
	}

	public void ShowChangeUnionBurstAndSkyboundArtEffect()
	{
		RegisterSequentialVfx(_networkReplayBattleMgr.ShowChangeUnionBurstAndSkyboundArtEffect(GetCardListFromCardNameList(_receivedData.CardNameList)));
	}

	public void ShowRepeatSkillEffect()
	{
		// Only the side flag is passed; no cards are resolved.
		RegisterSequentialVfx(_networkReplayBattleMgr.ShowRepeatSkillEffect(_receivedData.isSelf));
	}

	public void GiveCantActivateFanfareOperation()
	{
		RegisterSequentialVfx(_networkReplayBattleMgr.GiveCantActivateFanfare(
										GetOwnerCard(_receivedData.OwnerCardName),
										GetCardListFromCardNameList(_receivedData.CardNameList),
										_receivedData.EffectInfo));
	}

	public void DepriveCantActivateFanfareOperation()
	{
		RegisterSequentialVfx(_networkReplayBattleMgr.DepriveCantActivateFanfare(
										GetOwnerCard(_receivedData.OwnerCardName),
										GetCardListFromCardNameList(_receivedData.CardNameList)));
	}

	public void LoseSkillOperation()
	{
		RegisterSequentialVfx(_networkReplayBattleMgr.LoseSkill(
										GetOwnerCard(_receivedData.OwnerCardName),
										GetCardListFromCardNameList(_receivedData.CardNameList),
										_receivedData.EffectInfo));
	}

	/// <summary>
	/// 	手札を表示更新
	/// </summary>
	public void UpdateHandInfo()
	{
		// IsImmediate is forwarded here, whereas the hand updates inside the draw, token draw and
		// return operations always pass false.
		RegisterSequentialVfx(_networkReplayBattleMgr.UpdateHandInfo(
										ReplayBattlePlayer.HandCardList,
										ReplayBattleEnemy.HandCardList,
										_receivedData.CardInfoList,
										ReplayBattlePlayer.AllCardsWithSkillIngredient,
										ReplayBattleEnemy.AllCardsWithSkillIngredient, _receivedData.IsImmediate));
	}

	/// <summary>
	/// 	選択チェンジボタンのエフェクトを表示更新
	/// </summary>
	public void UpdateChoiceBraveButtonEffet()
	{
		RegisterSequentialVfx(_networkReplayBattleMgr.UpdateChoiceBraveButtonEffet(_receivedData.IsActive, _receivedData.IsImmediate));
	}

	/// <summary>
	/// 	場情報を表示更新
	/// </summary>
	public void UpdateInplayInfo()
	{
		// The attack effect flags from the record are forwarded, and the turn owner comes from
		// ReplayBattlePlayer.IsSelfTurn.
		RegisterSequentialVfx(_networkReplayBattleMgr.UpdateInplayInfo(
										ReplayBattlePlayer.ClassAndInPlayCardList,
										ReplayBattleEnemy.ClassAndInPlayCardList,
										_receivedData.CardInfoList,
										ReplayBattlePlayer.AllCardsWithSkillIngredient,
										ReplayBattleEnemy.AllCardsWithSkillIngredient,
										ReplayBattlePlayer.IsSelfTurn, false,
										_receivedData.OnlyEffect, _receivedData.OnlyAttackEffect, _receivedData.UpdateAttackEffect, _receivedData.UseRecordAttackEffect));
	}

	/// <summary>
	/// 	デッキ情報を表示更新
	/// </summary>
	public void UpdateDeckInfo()
	{
		// Both decks go to the manager's deck-or-reserved update together with the received infos.
		RegisterSequentialVfx(_networkReplayBattleMgr.UpdateDeckOrReservedInfo(
										ReplayBattlePlayer.DeckCardList,
										ReplayBattleEnemy.DeckCardList,
										_receivedData.CardInfoList));
	}

	/// <summary>
	/// 	付与カード情報更新
	/// </summary>
	public void UpdateAttachedCardInfo()
	{
		// Called directly rather than through RegisterSequentialVfx, so nothing is added to the
		// effect queue here.
		_networkReplayBattleMgr.UpdateAttachedCardInfo(ReplayBattlePlayer.AllCardsWithSkillIngredient, ReplayBattleEnemy.AllCardsWithSkillIngredient, _receivedData.CardInfoList);
	}

	/// <summary>
	/// 融合カード情報更新
	/// </summary>
	public void UpdateFusionCardInfo()
	{
		for (int i = 0; i < _receivedData.CardInfoList.Count; i++)
		{
			// Each info is passed to the manager on its own, with null as the second argument.
			_networkReplayBattleMgr.UpdateFusionCardInfo(_receivedData.CardInfoList[i], null);
		}
	}

	/// <summary>ステータス情報を表示更新</summary>
	public void UpdateStatusPanel()
	{
		// This is queued behind the effects registered before it (NewReplayBattleMgr.UpdateStatusPanel).
		_networkReplayBattleMgr.UpdateStatusPanel(_receivedData.PlayerStatusPanelInfo, _receivedData.EnemyStatusPanelInfo);
	}

	public void UpdateBattleLog()
	{
		// A new empty texture info list is passed on every call.
		RegisterSequentialVfx(_networkReplayBattleMgr.UpdateBattleLog(
										ReplayBattlePlayer.AllCardsWithSkillIngredient,
										ReplayBattleEnemy.AllCardsWithSkillIngredient,
										_receivedData.BattleLogIndex, new List<NewReplayBattleMgr.BattleLogTextureInfo>()));
	}
	
	public void UpdateClassInfoUi()
	{
		// This and the next two UI updates call the manager directly and queue no effect of their
		// own.
		_networkReplayBattleMgr.UpdateClassInfoUi(_receivedData.PlayerClassInfo, _receivedData.EnemyClassInfo);
	}

	public void UpdateMyRotationBonus()
	{
		_networkReplayBattleMgr.UpdateMyRotationBonus(_receivedData.MyRotationBonusInfoList);
	}

	public void UpdateAvatarBattleDescValueList()
	{
		_networkReplayBattleMgr.UpdateAvatarBattleDescValueList(_receivedData.PlayerAvatarBattleDescInfo, _receivedData.EnemyAvatarBattleDescInfo);
	}

	public void UpdateAttackableEffect()
	{
		RegisterSequentialVfx(_networkReplayBattleMgr.UpdateAttackableEffect(
										ReplayBattlePlayer.ClassAndInPlayCardList,
										ReplayBattleEnemy.ClassAndInPlayCardList,
										_receivedData.CardInfoList,
										ReplayBattlePlayer.IsSelfTurn, false));
	}

	public void SkillProcessStart()
	{
		// Builds the skill side log from SideLogSkillInfoList; when a skill container is open, the
		// log effect joins that container.
		RegisterSequentialVfx(_networkReplayBattleMgr.CreateSkillSideLog(_receivedData.SideLogSkillInfoList));
	}

	public void SkillVfxStart()
	{
		// The flag and a new VfxWithLoadingSequential container must be in place before any of the
		// skill's effects are registered. Calls nest, and each push is matched by one SkillVfxEnd.
		_networkReplayBattleMgr.IsDuringSkillProcess = true;
		_networkReplayBattleMgr.SkillVfxStack.Push(VfxWithLoadingSequential.Create());
	}

	/// <summary>スキル演出が終わるタイミング</summary>
	public void SkillVfxEnd()
	{
		// Pop throws InvalidOperationException on an empty stack, so this must follow a
		// SkillVfxStart. A nested container is folded into its parent's main effect. For Start,
		// Start, End, End, the inner skill ends inside the outer one, and the outer one is queued
		// once.
		var skill = _networkReplayBattleMgr.SkillVfxStack.Pop();
		if (_networkReplayBattleMgr.SkillVfxStack.Count > 0)
		{
			_networkReplayBattleMgr.SkillVfxStack.Peek().RegisterToMainVfx(skill);
		}
		else
		{
			// The flag is cleared before registering; otherwise RegisterSequentialVfx would Peek
			// the now empty stack and throw instead of sending the finished skill to the manager's
			// queue.
			_networkReplayBattleMgr.IsDuringSkillProcess = false;
			RegisterSequentialVfx(skill);
		}
	}

	public void ClearSideLog()
	{
		// The isSelf side's SideLogControl builds the clearing effect.
		SideLogControl sideLog = _receivedData.isSelf ? ReplayBattlePlayer.BattleView.GetSideLogControl(false) : ReplayBattleEnemy.BattleView.GetSideLogControl(false);
		RegisterSequentialVfx(sideLog.ClearLastShowLogCard());
	}

	public void ClearDestroyedCardList()
	{
		// Clears directly on the battle log manager for the isSelf side, queuing nothing.
		_networkReplayBattleMgr.OperateMgr.BattleLogManager.ClearDestroyedCardList(_receivedData.isSelf);
	}

	public void PlayEmotion()
	{
		if (_receivedData.isSelf)
		{
			RegisterSequentialVfx(ReplayBattlePlayer.PlayEmotion(_receivedData.EmoteType));
		}
		else
		{
			RegisterSequentialVfx(ReplayBattleEnemy.PlayEmotion(_receivedData.EmoteType));
		}
	}

	public void AttachShortageDeckWin()
	{
		RegisterSequentialVfx(_networkReplayBattleMgr.AttachShortageDeckWin(GetOwnerCard(_receivedData.OwnerCardName), _receivedData.EffectInfo));
	}

	public void ShortageDeckWin()
	{
		if (_receivedData.isSelf)
		{
			// ShortageDeckWin passes the whole side object, ShortageDeckLose only the side flag,
			// and the special results pass an owner card with EffectInfo.
			RegisterSequentialVfx(_networkReplayBattleMgr.ShortageDeckWin(ReplayBattlePlayer));
		}
		else
		{
			RegisterSequentialVfx(_networkReplayBattleMgr.ShortageDeckWin(ReplayBattleEnemy));
		}
	}

	public void ShortageDeckLose()
	{
		RegisterSequentialVfx(_networkReplayBattleMgr.ShortageDeckLose(_receivedData.isSelf));
	}

	public void SpecialWin()
	{
		RegisterSequentialVfx(_networkReplayBattleMgr.SpecialWin(GetOwnerCard(_receivedData.OwnerCardName), _receivedData.EffectInfo));
	}

	public void SpecialLose()
	{
		RegisterSequentialVfx(_networkReplayBattleMgr.SpecialLose(GetOwnerCard(_receivedData.OwnerCardName), _receivedData.EffectInfo));
	}

	public void BattleFinish()
	{
		// The record's result values are forwarded unchanged to the manager, and the finish effect
		// queues like any other.
		RegisterSequentialVfx(_networkReplayBattleMgr.BattleFinish(_receivedData.isWin, _receivedData.IsPlayerDead, _receivedData.IsEnemyDead, _receivedData.FinishType, _receivedData.ResultCode));
	}
}

/*
 * Records battle actions as replay entries. Each Record method builds a LitJson object keyed by
 * stringified integers, puts an operation code under key "0", and appends the object to
 * _currentOperationJsonData. Cards are written as their GetName() string or their Index.
 * Selection-start, cancel and fusion steps also pass the gathered entries to
 * RecordCurrentOperationJsonData at once. Other entries are filled in later: evolve, skill-evolve
 * and fusion-complete entries are kept in _latest* fields so Update methods can add card state
 * after the action resolves, and RecordDrain and RecordAttackComplete patch the attack entry that
 * RecordAttack wrote, so those calls must come after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Wizard.Battle;
// using Wizard.Battle.AI; (no such namespace; nothing here used it)
// using Wizard.Battle.AIPreinspect; (no such namespace; nothing here used it)
// using Wizard.Battle.OrderExecutionFlow; (no such namespace; nothing here used it)
using Wizard.Battle.UI;
using LogType = Wizard.Battle.UI.LogType;
// using Wizard.Effect; (no such namespace; nothing here used it)

namespace Wizard.Battle.Replay
{
	public partial class NetworkBattleReplayOperationRecorder
	{
		/// <summary>
		/// Writes one entry for a list of power-up containers, as three parallel arrays of the same
		/// length: target names, and each container's modifier position in the target's offense
		/// list and in its life list. For example, two containers give two names and two index
		/// pairs, all in the same order.
		/// </summary>
		public void RecordDeprivePowerUp(List<Skill_powerup.PowerUpModifierContainer> targetList)
		{
			JsonData jsonData = new JsonData();
			// Operation code 24 is shared with RecordDeprivePowerDown. The entry's key "24" is a
			// separate slot holding the life-modifier index array.
			jsonData[0.ToString()] = 24;
			JsonData targetIdList = new JsonData();
			targetIdList.SetJsonType(JsonType.Array);
			JsonData offenseModifierIndexList = new JsonData();
			offenseModifierIndexList.SetJsonType(JsonType.Array);
			JsonData lifeModifierIndexList = new JsonData();
			lifeModifierIndexList.SetJsonType(JsonType.Array);
			for (int index = 0; index < targetList.Count; index++)
			{
				Skill_powerup.PowerUpModifierContainer informationContainer = targetList[index];
				targetIdList.Add(informationContainer.TargetCard.GetName());
				// Stores the position of this container's modifier within the card's current
				// modifier list, not the modifier itself. The value therefore depends on the
				// list's order at the moment of recording.
				offenseModifierIndexList.Add(informationContainer.TargetCard.SkillApplyInformation.OffenseModifierList.IndexOf(informationContainer.OffenseModifier));
				lifeModifierIndexList.Add(informationContainer.TargetCard.SkillApplyInformation.LifeModifierList.IndexOf(informationContainer.LifeModifier));
			}
			jsonData[38.ToString()] = targetIdList;
			jsonData[23.ToString()] = offenseModifierIndexList;
			jsonData[24.ToString()] = lifeModifierIndexList;
			_currentOperationJsonData.Add(jsonData);
		}

		/// <summary>
		/// Same layout and operation code as RecordDeprivePowerUp, but it reads the target through
		/// the container's _targetCard field.
		/// </summary>
		public void RecordDeprivePowerDown(List<SkillBase.BuffInfoContainer> targetList)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 24;
			JsonData targetIdList = new JsonData();
			targetIdList.SetJsonType(JsonType.Array);
			JsonData offenseModifierIndexList = new JsonData();
			offenseModifierIndexList.SetJsonType(JsonType.Array);
			JsonData lifeModifierIndexList = new JsonData();
			lifeModifierIndexList.SetJsonType(JsonType.Array);
			for (int index = 0; index < targetList.Count; index++)
			{
				SkillBase.BuffInfoContainer informationContainer = targetList[index];
				targetIdList.Add(informationContainer._targetCard.GetName());
				offenseModifierIndexList.Add(informationContainer._targetCard.SkillApplyInformation.OffenseModifierList.IndexOf(informationContainer.OffenseModifier));
				lifeModifierIndexList.Add(informationContainer._targetCard.SkillApplyInformation.LifeModifierList.IndexOf(informationContainer.LifeModifier));
			}
			jsonData[38.ToString()] = targetIdList;
			jsonData[23.ToString()] = offenseModifierIndexList;
			jsonData[24.ToString()] = lifeModifierIndexList;
			_currentOperationJsonData.Add(jsonData);
		}

		/// <summary>
		/// Writes the source card, the target names and the per-target amounts from addList as two
		/// separate arrays. The two arrays are not checked for equal length. SetEffectData then
		/// adds effect data to the same entry before it is queued.
		/// </summary>
		public void RecordSpellCharge(BattleCardBase card, List<BattleCardBase> targetCards, List<int> addList)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 25;
			jsonData[1.ToString()] = (card.IsPlayer ? 1 : 0);
			jsonData[37.ToString()] = card.GetName();
			JsonData cardList = new JsonData();
			cardList.SetJsonType(JsonType.Array);
			for (int index = 0; index < targetCards.Count; index++)
			{
				cardList.Add(targetCards[index].GetName());
			}
			jsonData[38.ToString()] = cardList;
			JsonData spCountList = new JsonData();
			spCountList.SetJsonType(JsonType.Array);
			for (int index = 0; index < addList.Count; index++)
			{
				spCountList.Add(addList[index]);
			}
			jsonData[15.ToString()] = spCountList;
			SetEffectData(jsonData);
			_currentOperationJsonData.Add(jsonData);
		}

		/// <summary>
		/// Moves the destroy and banish lists that have built up into the given entry, then clears
		/// them. Because of the clearing, a later call writes only the cards collected since this
		/// one.
		/// </summary>
		private void SetDestroyAndBanishCard(JsonData jsonData)
		{
			// Side-log data is taken into the entry first, before the destroy and banish arrays
			// are added.
			TakeInSkillSideLogData(jsonData);
			JsonData destroyCardList = new JsonData();
			destroyCardList.SetJsonType(JsonType.Array);
			JsonData isWhenDestroyList = new JsonData();
			isWhenDestroyList.SetJsonType(JsonType.Array);
			for (int index = 0; index < _destroyCardList.Count; index++)
			{
				destroyCardList.Add(_destroyCardList[index].GetName());
				// The flag array runs parallel to destroyCardList. It holds 4 when the card has a
				// when-destroyed timing and 0 otherwise, so for cards [A (has the timing), B] it
				// gets [4, 0].
				if (_destroyCardList[index].Skills._skillTimingInfo.IsWhenDestroy)
				{
					isWhenDestroyList.Add(4);
				}
				else
				{
					isWhenDestroyList.Add(0);
				}
			}
			jsonData[39.ToString()] = destroyCardList;
			jsonData[68.ToString()] = isWhenDestroyList;
			_destroyCardList.Clear();
			JsonData banishCardList = new JsonData();
			banishCardList.SetJsonType(JsonType.Array);
			for (int index = 0; index < _banishCardList.Count; index++)
			{
				banishCardList.Add(_banishCardList[index].GetName());
			}
			jsonData[40.ToString()] = banishCardList;
			_banishCardList.Clear();
		}

		/// <summary>
		/// A change of zero records nothing. Any non-zero change, including a negative one, writes
		/// the source card, the target names and the amount.
		/// </summary>
		public void RecordChantCountChange(BattleCardBase card, List<BattleCardBase> targetCards, int changeCount)
		{
			if (changeCount == 0)
			{
				return;
			}
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 44;
			jsonData[1.ToString()] = (card.IsPlayer ? 1 : 0);
			jsonData[37.ToString()] = card.GetName();
			JsonData cardList = new JsonData();
			cardList.SetJsonType(JsonType.Array);
			for (int index = 0; index < targetCards.Count; index++)
			{
				cardList.Add(targetCards[index].GetName());
			}
			jsonData[38.ToString()] = cardList;
			jsonData[55.ToString()] = changeCount;
			SetEffectData(jsonData);
			_currentOperationJsonData.Add(jsonData);
		}

		/// <summary>
		/// Writes one target card together with its in-play effect data. The InplayCardEffectData
		/// object is both added to _inplayCardEffectDataList and passed to
		/// CreateInplaySkillEffectData, so the list and the entry are built from the same object.
		/// </summary>
		public void RecordChangeWhiteRitualStack(BattleCardBase targetCard, int changeCount, bool isDestroy)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 45;
			JsonData cardList = new JsonData();
			cardList.SetJsonType(JsonType.Array);
			cardList.Add(targetCard.GetName());
			jsonData[38.ToString()] = cardList;
			jsonData[55.ToString()] = changeCount;
			jsonData[56.ToString()] = (isDestroy ? 1 : 0);
			JsonData inplayCardData = new JsonData();
			InplayCardEffectData effectData = new InplayCardEffectData(targetCard);
			_inplayCardEffectDataList.Add(effectData);
			inplayCardData[17.ToString()] = CreateInplaySkillEffectData(targetCard, effectData);
			inplayCardData[18.ToString()] = targetCard.GetInductionLabelNumber();
			jsonData[11.ToString()] = inplayCardData;
			_currentOperationJsonData.Add(jsonData);
		}

		/// <summary>
		/// Writes only the acting side, the card name and the fusion flag.
		/// </summary>
		public void RecordNecromance(BattleCardBase card, SkillProcessor processor, int count, bool isFusion)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 46;
			jsonData[1.ToString()] = (card.IsPlayer ? 1 : 0);
			jsonData[37.ToString()] = card.GetName();
			jsonData[64.ToString()] = (isFusion ? 1 : 0);
			_currentOperationJsonData.Add(jsonData);
		}

		/// <summary>
		/// Identifies the source card by Index rather than by name, next to the target names and
		/// the change amount.
		/// </summary>
		public void RecordChangeMaxAttackableCount(BattleCardBase card, List<BattleCardBase> targetCards, int changeCount)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 47;
			jsonData[9.ToString()] = card.Index;
			jsonData[1.ToString()] = (card.IsPlayer ? 1 : 0);
			JsonData cardList = new JsonData();
			cardList.SetJsonType(JsonType.Array);
			for (int index = 0; index < targetCards.Count; index++)
			{
				cardList.Add(targetCards[index].GetName());
			}
			jsonData[38.ToString()] = cardList;
			jsonData[55.ToString()] = changeCount;
			_currentOperationJsonData.Add(jsonData);
		}

		/// <summary>
		/// Writes the attacker by Index and a one-element target array. The result is queued as its
		/// own entry, separate from the code-18 entry that RecordAttack writes.
		/// </summary>
		public void RecordAttackStart(BattleCardBase attackCard, BattleCardBase targetCard)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 17;
			jsonData[1.ToString()] = (attackCard.IsPlayer ? 1 : 0);
			jsonData[9.ToString()] = attackCard.Index;
			JsonData targetList = new JsonData();
			targetList.SetJsonType(JsonType.Array);
			targetList.Add(targetCard.Index);
			jsonData[10.ToString()] = targetList;
			_currentOperationJsonData.Add(jsonData);
		}

		/// <summary>
		/// Writes nothing once either side's class is dead. Otherwise it builds the code-18 entry
		/// that RecordDrain and RecordAttackComplete later find and change.
		/// </summary>
		public void RecordAttack(BattleCardBase attackCard, BattleCardBase targetCard, int dealAttack, int receiveDamage)
		{
			BattleManagerBase instance = BattleManagerBase.GetIns();
			if (instance.BattlePlayer.Class.IsDead || instance.BattleEnemy.Class.IsDead)
			{
				return;
			}
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 18;
			jsonData[1.ToString()] = (attackCard.IsPlayer ? 1 : 0);
			jsonData[9.ToString()] = attackCard.Index;
			JsonData targetList = new JsonData();
			targetList.SetJsonType(JsonType.Array);
			targetList.Add(targetCard.Index);
			jsonData[10.ToString()] = targetList;
			JsonData attackList = new JsonData();
			attackList.SetJsonType(JsonType.Array);
			attackList.Add(dealAttack);
			jsonData[30.ToString()] = attackList;
			jsonData[31.ToString()] = receiveDamage;
			JsonData healList = new JsonData();
			healList.SetJsonType(JsonType.Array);
			// The heal array starts as [-1]. RecordDrain replaces it with the drained amount, but
			// only while this entry is still the latest one.
			healList.Add(-1);
			jsonData[33.ToString()] = healList;
			jsonData[34.ToString()] = (attackCard.IsDead ? 1 : 0);
			jsonData[35.ToString()] = (targetCard.IsDead ? 1 : 0);
			_currentOperationJsonData.Add(jsonData);
			// _isImmediate is set only when an attack entry was actually written. The early return
			// above leaves the flag as it was.
			_isImmediate = true;
		}

		/// <summary>
		/// Searches backwards for the most recent entry with code 18, so other entries added after
		/// the attack do not stop the match. It then attaches the attacker's in-play card data
		/// under key "11". If no such entry exists, nothing is written.
		/// </summary>
		public void RecordAttackComplete(BattleCardBase attackCard)
		{
			string operationNumber = 0.ToString();
			JsonData jsonData = _currentOperationJsonData.LastOrDefault((JsonData j) => j.Keys.Contains(operationNumber) && j[operationNumber].ToInt() == 18);
			if (jsonData != null && jsonData.Keys.Contains(0.ToString()))
			{
				JsonData cardInfo = new JsonData();
				CreateInplayCardData(cardInfo, attackCard, attackCard.SelfBattlePlayer, false, true, false);
				jsonData[11.ToString()] = cardInfo;
			}
		}

		/// <summary>
		/// Acts only when the latest entry is an attack entry (code 18). Its key "33" then becomes
		/// a one-element array holding the heal amount, replacing the [-1] that RecordAttack set.
		/// </summary>
		public void RecordDrain(int heal)
		{
			JsonData jsonData = GetLatestJsonData();
			if (jsonData == null || !jsonData.Keys.Contains(0.ToString()) || jsonData[0.ToString()].ToInt() != 18)
			{
				return;
			}
			JsonData healList = new JsonData();
			healList.SetJsonType(JsonType.Array);
			healList.Add(heal);
			jsonData[33.ToString()] = healList;
		}

		/// <summary>
		/// Opens a code-26 entry with the source card. RecordDamage then adds to this entry while
		/// it is still the latest one.
		/// </summary>
		public void RecordSkillDamageStart(BattleCardBase card)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 26;
			jsonData[1.ToString()] = (card.IsPlayer ? 1 : 0);
			jsonData[37.ToString()] = card.GetName();
			_currentOperationJsonData.Add(jsonData);
		}

		/// <summary>
		/// Adds to the code-26 entry only while it is the latest entry. Any other latest entry
		/// makes the call do nothing.
		/// </summary>
		public void RecordDamage(List<BattleCardBase> targetCards, List<BattleCardBase> effectTargetCards, List<BattleCardBase.DamageResult> damageList)
		{
			JsonData jsonData = GetLatestJsonData();
			if (jsonData == null || jsonData[0.ToString()].ToInt() != 26)
			{
				return;
			}
			// A skill's damage is told card by card (BattlePlayerBase.OnCardDamaged): each adds to the entry's lists, which
			// the first starts, so every target of a skill that hits several keeps its damage.
			Func<int, JsonData> entryList = key => jsonData.Keys.Contains(key.ToString()) ? jsonData[key.ToString()] : new JsonData();
			// entryList returns the existing array for a key, or a new empty one. For example, a
			// first call with target A and 3 damage gives ["A"] and [3], and a second call with B
			// and 5 gives ["A","B"] and [3,5].
			JsonData whenDamageCardList = entryList(38);
			whenDamageCardList.SetJsonType(JsonType.Array);
			for (int index = 0; index < targetCards.Count; index++)
			{
				whenDamageCardList.Add(targetCards[index].GetName());
			}
			jsonData[38.ToString()] = whenDamageCardList;
			// The reflected flag array runs parallel to the damage array. isReflectedDamage turns
			// true if any single result in this call was reflected.
			bool isReflectedDamage = false;
			JsonData damageDataList = entryList(30);
			damageDataList.SetJsonType(JsonType.Array);
			JsonData isReflectedDamageList = entryList(32);
			isReflectedDamageList.SetJsonType(JsonType.Array);
			for (int damageIndex = 0; damageIndex < damageList.Count; damageIndex++)
			{
				damageDataList.Add(damageList[damageIndex].DamageApplied);
				isReflectedDamageList.Add(damageList[damageIndex].IsReflectedDamage ? 1 : 0);
				isReflectedDamage |= damageList[damageIndex].IsReflectedDamage;
			}
			jsonData[30.ToString()] = damageDataList;
			jsonData[32.ToString()] = isReflectedDamageList;
			if (isReflectedDamage)
			{
				// The effect-target names are added only for calls where some damage was
				// reflected. A call with no reflection leaves any earlier key-"42" array
				// untouched.
				JsonData whenReflectedDamageCardList = entryList(42);
				whenReflectedDamageCardList.SetJsonType(JsonType.Array);
				for (int effectIndex = 0; effectIndex < effectTargetCards.Count; effectIndex++)
				{
					whenReflectedDamageCardList.Add(effectTargetCards[effectIndex].GetName());
				}
				jsonData[42.ToString()] = whenReflectedDamageCardList;
			}
			// Destroyed and banished cards are moved in, and effect data is added, on every damage
			// call, after the damage arrays are updated.
			SetDestroyAndBanishCard(jsonData);
			SetEffectData(jsonData);
		}

		/// <summary>
		/// Writes the source card, the target names and the heal amounts as separate arrays in the
		/// same order, then adds effect data before queuing the entry.
		/// </summary>
		public void RecordHeal(BattleCardBase card, List<BattleCardBase> targetCards, List<int> healList)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 27;
			jsonData[1.ToString()] = (card.IsPlayer ? 1 : 0);
			jsonData[37.ToString()] = card.GetName();
			JsonData cardList = new JsonData();
			cardList.SetJsonType(JsonType.Array);
			for (int index = 0; index < targetCards.Count; index++)
			{
				cardList.Add(targetCards[index].GetName());
			}
			jsonData[38.ToString()] = cardList;
			JsonData healAmountList = new JsonData();
			healAmountList.SetJsonType(JsonType.Array);
			for (int index = 0; index < healList.Count; index++)
			{
				healAmountList.Add(healList[index]);
			}
			jsonData[33.ToString()] = healAmountList;
			SetEffectData(jsonData);
			_currentOperationJsonData.Add(jsonData);
		}

		public void RecordEvolve(BattleCardBase card)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 30;
			// The flag is 1 when the owning player reports that this evolve does not consume an
			// evolve point. The card id under key "49" is written only for choice-evolution cards.
			jsonData[47.ToString()] = (card.SelfBattlePlayer.CheckNotConsumeEpCard(card) ? 1 : 0);
			if (card.IsChoiceEvolutionCard)
			{
				jsonData[49.ToString()] = card.CardId;
			}
			_currentOperationJsonData.Add(jsonData);
			// The entry is kept so that UpdateEvolveRecord can add the evolved card's state after
			// the evolve resolves.
			_latestEvolveData = jsonData;
		}

		/// <summary>
		/// Does nothing before any RecordEvolve. Otherwise it overwrites key "11" of the latest
		/// evolve entry, so repeated calls keep only the last card state.
		/// </summary>
		public void UpdateEvolveRecord(BattleCardBase card)
		{
			if (_latestEvolveData == null)
			{
				return;
			}
			JsonData cardInfo = new JsonData();
			CreateInplayCardData(cardInfo, card, card.SelfBattlePlayer, false, true, false);
			_latestEvolveData[11.ToString()] = cardInfo;
		}

		public void RecordSkillEvolve(BattleCardBase card, List<BattleCardBase> targets)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 31;
			jsonData[1.ToString()] = (card.IsPlayer ? 1 : 0);
			jsonData[37.ToString()] = card.GetName();
			_currentOperationJsonData.Add(jsonData);
			// The entry is kept for RecordEvolveMeWhenAttack and UpdateSkillEvolveRecord, which
			// both change it later.
			_latestSkillEvolveData = jsonData;
		}

		/// <summary>
		/// Stores the card's Index under key "48" of the latest skill-evolve entry, if one has been
		/// recorded.
		/// </summary>
		public void RecordEvolveMeWhenAttack(BattleCardBase card)
		{
			if (_latestSkillEvolveData == null)
			{
				return;
			}
			_latestSkillEvolveData[48.ToString()] = card.Index;
		}

		/// <summary>
		/// Replaces key "12" of the latest skill-evolve entry with an array holding one in-play
		/// card data object per target, in the order of the list.
		/// </summary>
		public void UpdateSkillEvolveRecord(List<BattleCardBase> targets)
		{
			if (_latestSkillEvolveData == null)
			{
				return;
			}
			JsonData useCardInfo = new JsonData();
			useCardInfo.SetJsonType(JsonType.Array);
			for (int index = 0; index < targets.Count; index++)
			{
				JsonData cardInfo = new JsonData();
				CreateInplayCardData(cardInfo, targets[index], targets[index].SelfBattlePlayer, false, true, false);
				useCardInfo.Add(cardInfo);
			}
			_latestSkillEvolveData[12.ToString()] = useCardInfo;
		}

		public void RecordStartFusion(BattleCardBase card, List<BattleCardBase> selectableCards)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 40;
			jsonData[9.ToString()] = card.Index;
			JsonData descriptionValueText = new JsonData();
			BattlePlayerBase.SideLogInfo info = new BattlePlayerBase.SideLogInfo(null);
			// The description text is attached only when RecordSkillDescriptionValueListText
			// reports success. Otherwise key "11" is left out.
			if (RecordSkillDescriptionValueListText(card, descriptionValueText, false, false, info))
			{
				jsonData[11.ToString()] = descriptionValueText;
			}
			// Sorts the caller's list in place by hand position, so the recorded Index order
			// follows the hand. A card not found in the hand gets -1 and sorts to the front.
			selectableCards.Sort((BattleCardBase a, BattleCardBase b) => card.SelfBattlePlayer.HandCardList.IndexOf(a) - card.SelfBattlePlayer.HandCardList.IndexOf(b));
			JsonData selectableCardIndexList = new JsonData();
			selectableCardIndexList.SetJsonType(JsonType.Array);
			for (int index = 0; index < selectableCards.Count; index++)
			{
				selectableCardIndexList.Add(selectableCards[index].Index);
			}
			jsonData[10.ToString()] = selectableCardIndexList;
			_currentOperationJsonData.Add(jsonData);
			// The start-fusion entry is passed on to RecordCurrentOperationJsonData straight away,
			// together with any entries queued before it.
			RecordCurrentOperationJsonData(false, false);
		}

		/// <summary>
		/// Writes the chosen index with the active flag, the selection limit and the metamorphose
		/// flag, then passes the entries on at once.
		/// </summary>
		public void RecordSelectFusion(int index, bool isActive, int maxSelectCount, bool canFusionMetamorphose)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 41;
			jsonData[9.ToString()] = index;
			jsonData[46.ToString()] = (isActive ? 1 : 0);
			jsonData[107.ToString()] = maxSelectCount;
			jsonData[108.ToString()] = (canFusionMetamorphose ? 1 : 0);
			_currentOperationJsonData.Add(jsonData);
			RecordCurrentOperationJsonData(false, false);
		}

		/// <summary>
		/// Writes full card info for the fusing card under key "11" and for each ingredient under
		/// key "12". The entry is kept so that UpdateCompleteFusionRecord and
		/// RecordFusionMetamorphose can add to it.
		/// </summary>
		public void RecordCompleteFusionSelect(BattleCardBase card, IEnumerable<BattleCardBase> ingredientCards)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 42;
			jsonData[11.ToString()] = CreateCardInfo(card, true, false, false, true, false, false, null);
			jsonData[1.ToString()] = (card.IsPlayer ? 1 : 0);
			JsonData cardInfoList = new JsonData();
			cardInfoList.SetJsonType(JsonType.Array);
			for (int index = 0; index < ingredientCards.Count(); index++)
			{
				cardInfoList.Add(CreateCardInfo(ingredientCards.ElementAt(index), true, false, false, true, false, false, null));
			}
			jsonData[12.ToString()] = cardInfoList;
			_currentOperationJsonData.Add(jsonData);
			_latestCompFusionData = jsonData;
		}

		/// <summary>
		/// Adds description text into the card-info object already stored under key "11". The
		/// change shows up in the queued entry because it is the same JsonData object. Nothing
		/// happens without a stored entry that has that key.
		/// </summary>
		public void UpdateCompleteFusionRecord(BattleCardBase card)
		{
			if (_latestCompFusionData != null && _latestCompFusionData.Keys.Contains(11.ToString()))
			{
				JsonData sourceCardInfo = _latestCompFusionData[11.ToString()];
				BattlePlayerBase.SideLogInfo info = new BattlePlayerBase.SideLogInfo(null);
				RecordSkillDescriptionValueListText(card, sourceCardInfo, false, false, info);
			}
		}

		public void RecordCancelFusion(BattleCardBase card)
		{
			JsonData jsonData = new JsonData();
			// Uses the same operation code, 36, as RecordCancelSelect. Only the card Index
			// distinguishes the two, and this entry has no evolve or choice-brave flags.
			jsonData[0.ToString()] = 36;
			jsonData[9.ToString()] = card.Index;
			_currentOperationJsonData.Add(jsonData);
			RecordCurrentOperationJsonData(false, false);
		}

		/// <summary>
		/// Marks the latest complete-fusion entry with key "65" set to 1 and the new card id.
		/// Nothing happens before any RecordCompleteFusionSelect.
		/// </summary>
		public void RecordFusionMetamorphose(int fusionMetamorphoseCardId)
		{
			if (_latestCompFusionData != null)
			{
				_latestCompFusionData[65.ToString()] = 1;
				_latestCompFusionData[66.ToString()] = fusionMetamorphoseCardId;
			}
		}

		/// <summary>
		/// Requires a non-empty selectableCards list, because First() throws on an empty sequence.
		/// </summary>
		public void RecordStartSelect(BattleCardBase card, bool isEvolve, List<BattleCardBase> selectableCards, bool isChoiceBrave)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 33;
			jsonData[9.ToString()] = card.Index;
			jsonData[45.ToString()] = (isEvolve ? 1 : 0);
			jsonData[109.ToString()] = (isChoiceBrave ? 1 : 0);
			JsonData descriptionValueText = new JsonData();
			BattlePlayerBase.SideLogInfo info = new BattlePlayerBase.SideLogInfo(null);
			if (RecordSkillDescriptionValueListText(card, descriptionValueText, false, false, info))
			{
				jsonData[11.ToString()] = descriptionValueText;
			}
			// Only the first card decides whether to sort. When it is in the hand, the whole list
			// is reordered in place by hand position.
			if (selectableCards.First().IsInHand)
			{
				selectableCards.Sort((BattleCardBase a, BattleCardBase b) => card.SelfBattlePlayer.HandCardList.IndexOf(a) - card.SelfBattlePlayer.HandCardList.IndexOf(b));
			}
			JsonData selectableCardIdList = new JsonData();
			selectableCardIdList.SetJsonType(JsonType.Array);
			for (int index = 0; index < selectableCards.Count; index++)
			{
				selectableCardIdList.Add(selectableCards[index].GetName());
			}
			jsonData[38.ToString()] = selectableCardIdList;
			_currentOperationJsonData.Add(jsonData);
			RecordCurrentOperationJsonData(false, false);
		}

		/// <summary>
		/// Records the single selected card by name next to the acting card's Index. Unlike the
		/// start and cancel steps, it does not pass the entries on.
		/// </summary>
		public void RecordSelect(BattleCardBase selectedCard, bool isEvolve, BattleCardBase actCard, bool isBurialRite, bool isChoiceBrave)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 34;
			jsonData[9.ToString()] = actCard.Index;
			jsonData[45.ToString()] = (isEvolve ? 1 : 0);
			jsonData[36.ToString()] = selectedCard.GetName();
			jsonData[54.ToString()] = (isBurialRite ? 1 : 0);
			jsonData[109.ToString()] = (isChoiceBrave ? 1 : 0);
			JsonData descriptionValueText = new JsonData();
			BattlePlayerBase.SideLogInfo info = new BattlePlayerBase.SideLogInfo(null);
			if (RecordSkillDescriptionValueListText(actCard, descriptionValueText, false, false, info))
			{
				jsonData[11.ToString()] = descriptionValueText;
			}
			_currentOperationJsonData.Add(jsonData);
		}

		/// <summary>
		/// When the latest entry is a select entry (code 34), the new candidate names are added to
		/// it under key "38". Any other latest entry falls back to a full RecordStartSelect, which
		/// passes the entries on itself; that is why it returns early. When there is no entry at
		/// all, only the pass-on below runs.
		/// </summary>
		public void RecordMultipleStartSelect(BattleCardBase card, bool isEvolve, List<BattleCardBase> selectableCards, bool isChoiceBrave)
		{
			JsonData jsonData = _currentOperationJsonData.LastOrDefault();
			if (jsonData != null && jsonData.Keys.Contains(0.ToString()))
			{
				if (jsonData[0.ToString()].ToInt() != 34)
				{
					RecordStartSelect(card, isEvolve, selectableCards, isChoiceBrave);
					return;
				}
				JsonData selectableCardIdList = new JsonData();
				selectableCardIdList.SetJsonType(JsonType.Array);
				for (int index = 0; index < selectableCards.Count; index++)
				{
					selectableCardIdList.Add(selectableCards[index].GetName());
				}
				jsonData[38.ToString()] = selectableCardIdList;
			}
			RecordCurrentOperationJsonData(false, false);
		}

		/// <summary>
		/// isChoiceBrave comes before isBurialRite here, the reverse of RecordSelect. The entry is
		/// kept in _latestCompSelectData, _isCompSelect is set, and the entries are not passed on
		/// yet.
		/// </summary>
		public void RecordCompleteSelect(BattleCardBase selectedCard, bool isEvolve, BattleCardBase actCard, bool isChoiceBrave, bool isBurialRite)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 35;
			jsonData[9.ToString()] = actCard.Index;
			jsonData[45.ToString()] = (isEvolve ? 1 : 0);
			jsonData[54.ToString()] = (isBurialRite ? 1 : 0);
			jsonData[109.ToString()] = (isChoiceBrave ? 1 : 0);
			JsonData selectedCardIdList = new JsonData();
			selectedCardIdList.SetJsonType(JsonType.Array);
			selectedCardIdList.Add(selectedCard.GetName());
			jsonData[38.ToString()] = selectedCardIdList;
			_currentOperationJsonData.Add(jsonData);
			_latestCompSelectData = jsonData;
			_isCompSelect = true;
		}

		public void RecordCancelSelect(BattleCardBase actCard, bool isEvolve, bool isChoiceBrave)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 36;
			jsonData[9.ToString()] = actCard.Index;
			jsonData[45.ToString()] = (isEvolve ? 1 : 0);
			jsonData[109.ToString()] = (isChoiceBrave ? 1 : 0);
			_currentOperationJsonData.Add(jsonData);
			RecordCurrentOperationJsonData(false, false);
		}

		public void RecordStartChoice(BattleCardBase card, bool isEvolve, List<BattleCardBase> choiceCards, bool isChoiceBrave)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 37;
			jsonData[9.ToString()] = card.Index;
			jsonData[45.ToString()] = (isEvolve ? 1 : 0);
			jsonData[109.ToString()] = (isChoiceBrave ? 1 : 0);
			JsonData choiceCardList = new JsonData();
			choiceCardList.SetJsonType(JsonType.Array);
			for (int index = 0; index < choiceCards.Count; index++)
			{
				// Each choice is an object with the card id under key "0" plus its description
				// text. This call passes null where the other description calls pass a
				// SideLogInfo.
				JsonData choiceCardInfo = new JsonData();
				choiceCardInfo[0.ToString()] = choiceCards[index].CardId;
				RecordSkillDescriptionValueListText(choiceCards[index], choiceCardInfo, false, false, null);
				choiceCardList.Add(choiceCardInfo);
			}
			jsonData[12.ToString()] = choiceCardList;
			_currentOperationJsonData.Add(jsonData);
			RecordCurrentOperationJsonData(false, false);
		}

		/// <summary>
		/// Only the chosen positions from chosenCardIndexList are written. The chosen cards
		/// themselves are not written.
		/// </summary>
		public void RecordCompleteChoice(BattleCardBase chosenCard, bool isEvolve, List<BattleCardBase> chosenCardList, BattleCardBase actCard, List<int> chosenCardIndexList, bool hasSelectionSkill, bool isChoiceBrave)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 38;
			jsonData[9.ToString()] = actCard.Index;
			jsonData[45.ToString()] = (isEvolve ? 1 : 0);
			jsonData[63.ToString()] = (hasSelectionSkill ? 1 : 0);
			jsonData[109.ToString()] = (isChoiceBrave ? 1 : 0);
			JsonData chosenCardIndexData = new JsonData();
			chosenCardIndexData.SetJsonType(JsonType.Array);
			for (int index = 0; index < chosenCardIndexList.Count; index++)
			{
				chosenCardIndexData.Add(chosenCardIndexList[index]);
			}
			jsonData[10.ToString()] = chosenCardIndexData;
			_currentOperationJsonData.Add(jsonData);
		}

		public void RecordCancelChoice(BattleCardBase card, bool isEvolve, bool isChoiceBrave)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 39;
			jsonData[9.ToString()] = card.Index;
			jsonData[45.ToString()] = (isEvolve ? 1 : 0);
			jsonData[109.ToString()] = (isChoiceBrave ? 1 : 0);
			_currentOperationJsonData.Add(jsonData);
			RecordCurrentOperationJsonData(false, false);
		}

		/// <summary>
		/// Clears the after-turn-end flag that RecordTurnEndFinish set. For the player's own turn,
		/// it remembers the current count of _operationJsonDataList in _turnStartIndexList.
		/// </summary>
		public void RecordTurnStart(bool isSelf)
		{
			_isAfterTurnEndFinish = false;
			_isTurnStart = true;
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 2;
			jsonData[1.ToString()] = (isSelf ? 1 : 0);
			if (isSelf)
			{
				_turnStartIndexList.Add(_operationJsonDataList.Count);
			}
			_currentOperationJsonData.Add(jsonData);
			BattleManagerBase instance = BattleManagerBase.GetIns();
			// isSelf picks which class goes into the log. The turn number comes from whichever
			// side BattlePlayer.IsSelfTurn reports as active, not from isSelf.
			RecordBattleLog(new RecordBattleLogParameter(isSelf ? instance.BattlePlayer.Class : instance.BattleEnemy.Class, isSelf, instance.BattlePlayer.IsSelfTurn, instance.BattlePlayer.IsSelfTurn ? instance.BattlePlayer.Turn : instance.BattleEnemy.Turn, LogType.Turn, string.Empty, NewReplayBattleMgr.BattleLogItemType.Turn, BattleLogItem.CardTextureOption.Null, false, false, -1, null, false, false, false, -1));
		}

		public void RecordTurnStartFinish(bool isSelf)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 3;
			jsonData[1.ToString()] = (isSelf ? 1 : 0);
			_currentOperationJsonData.Add(jsonData);
		}

		public void RecordTurnEnd()
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 4;
			_currentOperationJsonData.Add(jsonData);
		}

		public void RecordTurnEndFinish(bool isSelf)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 5;
			jsonData[1.ToString()] = (isSelf ? 1 : 0);
			_currentOperationJsonData.Add(jsonData);
			// This flag stays set until the next RecordTurnStart clears it.
			_isAfterTurnEndFinish = true;
		}

		public void RecordAddPpTotal(int addPpTotalCount, int Pp, bool isSelf, BattleCardBase card, bool bySkill)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 6;
			jsonData[4.ToString()] = addPpTotalCount;
			jsonData[5.ToString()] = Pp;
			jsonData[1.ToString()] = (isSelf ? 1 : 0);
			// When no card caused the change, an empty name is written, and key "96" marks whether
			// a skill did it.
			jsonData[37.ToString()] = ((card != null) ? card.GetName() : string.Empty);
			jsonData[96.ToString()] = (bySkill ? 1 : 0);
			_currentOperationJsonData.Add(jsonData);
		}
	}
}

// using Base.Common; (no such namespace; nothing here used it)
// using Base.Common.Reader; (no such namespace; nothing here used it)
// using Base.Manager; (no such namespace; nothing here used it)
// using Base.UI; (no such namespace; nothing here used it)
using LitJson;
using Spine;
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View;

namespace Wizard.Battle.Replay
{
	public partial class NetworkBattleReplayOperationRecorder
	{
		/// <summary>
		/// Walks every buff and refreshes the cached value lists only for copied buffs, recomputing
		/// them from the previous owner's base skill and evolved-skill descriptions through the
		/// owning card. Returns true if at least one list was replaced, so a caller can tell
		/// whether anything changed.
		/// </summary>
		private bool UpdateCopiedSkillDescriptionValueListText(List<BuffInfo> buffInfoList)
		{
			bool result = false;
			for (int i = 0; i < buffInfoList.Count; i++)
			{
				BuffInfo buffInfo = buffInfoList[i];
				if (buffInfo.IsCopied)
				{
					// A fresh list is filled on each pass. An empty result never overwrites the
					// stored list, so values recorded earlier survive when the copied description
					// yields no numbers. A list equal element by element to the stored one is also
					// left alone and does not set the result.
					List<int> valueList = new List<int>();
					buffInfo.OwnerCard.CopiedSkillDescription(buffInfo.PreviousOwner.BaseParameter.SkillDescription, valueList);
					if (valueList.Count > 0 && !buffInfo.CopiedSkillDescriptionValueList.SequenceEqual(valueList))
					{
						buffInfo.CopiedSkillDescriptionValueList = valueList;
						result = true;
					}
					List<int> evoValueList = new List<int>();
					buffInfo.OwnerCard.CopiedEvoSkillDescription(buffInfo.PreviousOwner.BaseParameter.EvoSkillDescription, evoValueList);
					if (evoValueList.Count > 0 && !buffInfo.CopiedEvoSkillDescriptionValueList.SequenceEqual(evoValueList))
					{
						buffInfo.CopiedEvoSkillDescriptionValueList = evoValueList;
						result = true;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Adds up to three arrays to the given card JSON, under keys 11, 12 and 13. Each array
		/// lists the counts of the matching add-modifier type in the card's skill apply
		/// information. Returns true if any array was written. If the card's skill apply
		/// information is not the concrete SkillApplyInformation type, nothing is added and the
		/// result is false.
		/// </summary>
		private bool RecordUnionBurstAndSkyboundArt(BattleCardBase card, JsonData jsonData)
		{
			bool result = false;
			SkillApplyInformation skillApplyInformation = card.SkillApplyInformation as SkillApplyInformation;
			if (skillApplyInformation != null)
			{
				JsonData unionBurstCounts = new JsonData();
				unionBurstCounts.SetJsonType(JsonType.Array);
				for (int i = 0; i < skillApplyInformation.UnionBurstCountModifierList.Count; i++)
				{
					// Entries of other modifier types are skipped rather than written as
					// placeholders, so array positions need not match positions in the source
					// list.
					UnionBurstCountAddModifier unionBurstCountAddModifier = skillApplyInformation.UnionBurstCountModifierList[i] as UnionBurstCountAddModifier;
					if (unionBurstCountAddModifier != null)
					{
						unionBurstCounts.Add(unionBurstCountAddModifier.UnionBurstCount);
					}
				}
				// An empty array is never written, so a reader must treat a missing key as no
				// modifiers.
				if (unionBurstCounts.Count > 0)
				{
					result = true;
					jsonData[11.ToString()] = unionBurstCounts;
				}
				JsonData skyboundArtCounts = new JsonData();
				skyboundArtCounts.SetJsonType(JsonType.Array);
				for (int j = 0; j < skillApplyInformation.SkyboundArtCountModifierList.Count; j++)
				{
					SkyboundArtCountAddModifier skyboundArtCountAddModifier = skillApplyInformation.SkyboundArtCountModifierList[j] as SkyboundArtCountAddModifier;
					if (skyboundArtCountAddModifier != null)
					{
						skyboundArtCounts.Add(skyboundArtCountAddModifier.SkyboundArtCount);
					}
				}
				if (skyboundArtCounts.Count > 0)
				{
					result = true;
					jsonData[12.ToString()] = skyboundArtCounts;
				}
				JsonData superSkyboundArtCounts = new JsonData();
				superSkyboundArtCounts.SetJsonType(JsonType.Array);
				for (int k = 0; k < skillApplyInformation.SuperSkyboundArtCountModifierList.Count; k++)
				{
					SuperSkyboundArtCountAddModifier superSkyboundArtCountAddModifier = skillApplyInformation.SuperSkyboundArtCountModifierList[k] as SuperSkyboundArtCountAddModifier;
					if (superSkyboundArtCountAddModifier != null)
					{
						superSkyboundArtCounts.Add(superSkyboundArtCountAddModifier.SuperSkyboundArtCount);
					}
				}
				if (superSkyboundArtCounts.Count > 0)
				{
					result = true;
					jsonData[13.ToString()] = superSkyboundArtCounts;
				}
			}
			return result;
		}

		/// <summary>
		/// Flushes the log entries gathered so far into the main log list, then appends a record
		/// holding a battle-info snapshot for each side, each built with that side's own filter
		/// list. Key 0 is set to 72.
		/// </summary>
		private void RecordBattleInfo(BattlePlayerBase player, BattlePlayerBase enemy, int battleLogIndex = -1)
		{
			// The flush must run before key 80 is computed. The default index is the main list's
			// length after the move. For example, 5 stored entries plus 3 pending gives an index
			// of 8.
			_battleLogJsonDataList.AddRange(_currentBattleLogJsonDataList);
			_currentBattleLogJsonDataList.Clear();
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 72;
			jsonData[73.ToString()] = CreateBattleInfo(new BattlePlayerReadOnlyInfoPair(player, enemy), player.Class, _playerBattleInfoFilterList);
			jsonData[74.ToString()] = CreateBattleInfo(new BattlePlayerReadOnlyInfoPair(enemy, player), enemy.Class, _enemyBattleInfoFilterList);
			// -1 means no explicit index was supplied, so the current log length is used.
			jsonData[80.ToString()] = ((battleLogIndex != -1) ? battleLogIndex : _battleLogJsonDataList.Count);
			_currentOperationJsonData.Add(jsonData);
		}

		/// <summary>
		/// Appends a record, with key 0 set to 73, holding each side's class information. It is
		/// built as a non-turn-start snapshot, so the Nemesis flag reflects the pending
		/// resonance-change field for that side.
		/// </summary>
		public void RecordClassInformationUi(BattlePlayerBase player, BattlePlayerBase enemy, bool isTurnEnd, bool isPlayerEnterForceBerserk = false, bool isEnemyEnterForceBerserk = false)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 73;
			jsonData[75.ToString()] = CreateClassInfo(player, true, false, isTurnEnd, isPlayerEnterForceBerserk);
			jsonData[76.ToString()] = CreateClassInfo(enemy, false, false, isTurnEnd, isEnemyEnterForceBerserk);
			_currentOperationJsonData.Add(jsonData);
		}

		/// <summary>
		/// Builds an object with one section per class UI that the player's controller reports as
		/// present. Several sections can appear together, and the object is empty when none apply.
		/// Keys 73 and 74 here live inside this nested object, so they do not collide with the
		/// outer record keys of the same number.
		/// </summary>
		private JsonData CreateClassInfo(BattlePlayerBase player, bool isPlayer, bool isTurnStartInfo = false, bool isTurnEnd = false, bool isEnterForceBerserk = false)
		{
			JsonData jsonData = new JsonData();
			jsonData.SetJsonType(JsonType.Object);
			if (player.ClassInformationUIController.HaveSpecificClassInformationUi(CardBasePrm.ClanType.MIN))
			{
				// At turn end the play count is written as 0 instead of being read from the
				// player.
				jsonData[48.ToString()] = (isTurnEnd ? 0 : player.GetCurrentTurnPlayCount());
			}
			if (player.ClassInformationUIController.HaveSpecificClassInformationUi(CardBasePrm.ClanType.NECRO))
			{
				jsonData[43.ToString()] = player.CemeteryList.Count;
			}
			if (player.ClassInformationUIController.HaveSpecificClassInformationUi(CardBasePrm.ClanType.VAMPIRE))
			{
				jsonData[6.ToString()] = player.SkillInfoClass.Life;
				jsonData[73.ToString()] = ((!player.Class.SkillApplyInformation.IsForceBerserk) ? 0 : 1);
				jsonData[74.ToString()] = (isEnterForceBerserk ? 1 : 0);
			}
			if (player.ClassInformationUIController.HaveSpecificClassInformationUi(CardBasePrm.ClanType.NEMESIS))
			{
				// The resonance flag is taken from the per-side field and forced to 0 for
				// turn-start snapshots.
				bool isChangeResonance = (isPlayer ? _playerChangeResonance : _enemyChangeResonance) && !isTurnStartInfo;
				jsonData[75.ToString()] = (isChangeResonance ? 1 : 0);
			}
			return jsonData;
		}

		/// <summary>
		/// Appends a record, with key 0 set to 74, holding only the bonus entries that changed
		/// since the last snapshot. Building it also moves the stored baseline forward.
		/// </summary>
		private void RecordMyRotationBonusInfo(BattlePlayerBase player, BattlePlayerBase enemy)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 74;
			jsonData[77.ToString()] = CreateMyRotationBonusInfoList(player, enemy, false);
			_currentOperationJsonData.Add(jsonData);
		}

		/// <summary>
		/// Builds one entry per bonus condition, player side first and then enemy side. For
		/// turn-start snapshots every entry is returned. Otherwise only entries that differ from
		/// the stored baseline are returned, and the matching side's update flag is raised. This
		/// method only ever sets those flags to true. It never clears them.
		/// </summary>
		private JsonData CreateMyRotationBonusInfoList(BattlePlayerBase player, BattlePlayerBase enemy, bool isTurnStartInfo)
		{
			JsonData jsonData = new JsonData();
			jsonData.SetJsonType(JsonType.Array);
			// Keeps every entry, changed or not, so it can become the next comparison baseline.
			List<JsonData> allBonusInfoList = new List<JsonData>();
			for (int i = 0; i < player.BonusConditionList.Count; i++)
			{
				BattlePlayerBase.MyRotationBonusCondition bonusCondition = player.BonusConditionList[i];
				JsonData playerBonusInfo = CreateMyRotationBonusInfo(bonusCondition, true);
				allBonusInfoList.Add(playerBonusInfo);
				if (isTurnStartInfo)
				{
					jsonData.Add(playerBonusInfo);
				}
				else if (IsUpdateMyRotationBonusInfo(playerBonusInfo))
				{
					_isUpdatePlayerMyRotationBonus = true;
					jsonData.Add(playerBonusInfo);
				}
			}
			for (int j = 0; j < enemy.BonusConditionList.Count; j++)
			{
				BattlePlayerBase.MyRotationBonusCondition enemyBonusCondition = enemy.BonusConditionList[j];
				JsonData enemyBonusInfo = CreateMyRotationBonusInfo(enemyBonusCondition, false);
				allBonusInfoList.Add(enemyBonusInfo);
				if (isTurnStartInfo)
				{
					jsonData.Add(enemyBonusInfo);
				}
				else if (IsUpdateMyRotationBonusInfo(enemyBonusInfo))
				{
					_isUpdateEnemyMyRotationBonus = true;
					jsonData.Add(enemyBonusInfo);
				}
			}
			// Turn-start snapshots leave the baseline untouched, so they do not hide changes from
			// the next diff.
			if (!isTurnStartInfo)
			{
				_latestMyRotationBonusInfoList = allBonusInfoList;
			}
			return jsonData;
		}

		/// <summary>
		/// Builds one bonus entry: the ability id under 108, the side under 2 (1 for self, 0
		/// otherwise), then each remaining count paired with its 0/1 flag under 109 to 112.
		/// </summary>
		private JsonData CreateMyRotationBonusInfo(BattlePlayerBase.MyRotationBonusCondition bonusCondition, bool isSelf)
		{
			JsonData jsonData = new JsonData();
			jsonData.SetJsonType(JsonType.Object);
			int key = 108;
			jsonData[key.ToString()] = bonusCondition.MyRotationBonus.AbilityId;
			key = 2;
			jsonData[key.ToString()] = (isSelf ? 1 : 0);
			key = 109;
			jsonData[key.ToString()] = bonusCondition.RemainingIncreaseAddPptotalTurn;
			key = 110;
			jsonData[key.ToString()] = (bonusCondition.IsRemainIncreaseAddPptotalTurn ? 1 : 0);
			key = 111;
			jsonData[key.ToString()] = bonusCondition.RemainingSkillCount;
			key = 112;
			jsonData[key.ToString()] = (bonusCondition.IsRemainSkill ? 1 : 0);
			return jsonData;
		}

		/// <summary>
		/// Looks up the baseline entry with the same ability id, compared as strings, and the same
		/// side value. The first match wins. An entry with no match counts as changed. Otherwise it
		/// counts as changed if any of keys 109 to 112 differs; for example, a remaining skill
		/// count that drops from 2 to 1 returns true.
		/// </summary>
		private bool IsUpdateMyRotationBonusInfo(JsonData myRotationBonusInfo)
		{
			JsonData jsonData = _latestMyRotationBonusInfoList.FirstOrDefault((JsonData b) => b[108.ToString()].ToString() == myRotationBonusInfo[108.ToString()].ToString() && b[2.ToString()].ToInt() == myRotationBonusInfo[2.ToString()].ToInt());
			if (jsonData == null)
			{
				return true;
			}
			if (jsonData[109.ToString()].ToInt() == myRotationBonusInfo[109.ToString()].ToInt() && jsonData[110.ToString()].ToInt() == myRotationBonusInfo[110.ToString()].ToInt() && jsonData[111.ToString()].ToInt() == myRotationBonusInfo[111.ToString()].ToInt() && jsonData[112.ToString()].ToInt() == myRotationBonusInfo[112.ToString()].ToInt())
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Builds description-value data for both sides and appends the record, with key 0 set to
		/// 75, only if either side reported a change.
		/// </summary>
		private void RecordAvatarBattleDescInfo(BattlePlayerBase player, BattlePlayerBase enemy)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = 75;
			bool isChanged = false;
			JsonData playerDescInfo = new JsonData();
			playerDescInfo.SetJsonType(JsonType.Object);
			// The compound |= evaluates its right side every time, so the enemy call still runs,
			// and updates its stored lists, even after the player side has already reported a
			// change.
			isChanged |= CreateAvatarBattleDescInfo(playerDescInfo, player, true);
			jsonData[78.ToString()] = playerDescInfo;
			JsonData enemyDescInfo = new JsonData();
			enemyDescInfo.SetJsonType(JsonType.Object);
			isChanged |= CreateAvatarBattleDescInfo(enemyDescInfo, enemy, false);
			jsonData[79.ToString()] = enemyDescInfo;
			if (isChanged)
			{
				_currentOperationJsonData.Add(jsonData);
			}
		}

		/// <summary>
		/// Fills the given object with the passive skill's values under 26 and an array of the
		/// choice-brave skills' values under 27, in list order. For a turn-start snapshot the
		/// stored lists are not updated, and any description that yields values counts as changed.
		/// </summary>
		private bool CreateAvatarBattleDescInfo(JsonData jsonData, BattlePlayerBase player, bool isSelf, bool isTurnStartInfo = false)
		{
			bool isChanged = false;
			JsonData passiveDescInfo = new JsonData();
			isChanged |= CreateAvatarBattleDescriptionValueListText(passiveDescInfo, player.AvatarBattlePassiveSkillDescInfo, player.Class, isSelf, !isTurnStartInfo);
			jsonData[26.ToString()] = passiveDescInfo;
			JsonData choiceBraveDescInfoList = new JsonData();
			choiceBraveDescInfoList.SetJsonType(JsonType.Array);
			for (int i = 0; i < player.ChoiceBraveSkillDescInfoList.Count; i++)
			{
				JsonData json = new JsonData();
				isChanged |= CreateAvatarBattleDescriptionValueListText(json, player.ChoiceBraveSkillDescInfoList[i], player.Class, isSelf, !isTurnStartInfo);
				choiceBraveDescInfoList.Add(json);
			}
			jsonData[27.ToString()] = choiceBraveDescInfoList;
			return isChanged;
		}

		/// <summary>
		/// Resolves the numeric values in a description text against the target card and its two
		/// players, writes them into the given array, and reports whether they count as changed. If
		/// the text yields no values, the array stays empty and the result is false.
		/// </summary>
		private bool CreateAvatarBattleDescriptionValueListText(JsonData jsonData, BattlePlayerBase.AvatarBattleDescInfo skillDescInfo, BattleCardBase targetCard, bool isPlayer, bool isUpdate)
		{
			jsonData.SetJsonType(JsonType.Array);
			bool result = false;
			List<int> valueList = new List<int>();
			BattleCardBase.ConvertSkillDescriptionText(skillDescInfo.DescText, delegate(SkillOptionValue optionValue)
			{
				SkillCollectionBase.SetupOptionValue(optionValue, new BattlePlayerReadOnlyInfoPair(targetCard.SelfBattlePlayer, targetCard.OpponentBattlePlayer), targetCard, null, null, false);
			}, isPlayer, "", valueList, null);
			// The stored list is captured before it may be replaced below. This means the
			// comparison is against the previous values, not the ones just assigned.
			List<int> replaySkillDescriptionValueList = skillDescInfo.ReplaySkillDescriptionValueList;
			if (valueList.Count > 0)
			{
				for (int i = 0; i < valueList.Count; i++)
				{
					jsonData.Add(valueList[i]);
				}
				if (isUpdate)
				{
					skillDescInfo.ReplaySkillDescriptionValueList = valueList;
				}
				// When isUpdate is true, the result is true only if the values differ from the
				// stored ones. When it is false, the result is always true because values exist.
				result = (!replaySkillDescriptionValueList.SequenceEqual(valueList) || !isUpdate);
			}
			return result;
		}

		/// <summary>
		/// Builds a full state check for the player side: resources, pile counts, flags, every
		/// hand, in-play and deck card, and the played, destroyed and fusion card lists from the
		/// battle log manager singleton.
		/// </summary>
		private JsonData CreatePlayerCheckData(BattlePlayerBase player)
		{
			JsonData jsonData = new JsonData();
			jsonData[38.ToString()] = player.PpTotal;
			jsonData[39.ToString()] = player.Pp;
			jsonData[40.ToString()] = player.Bp;
			jsonData[41.ToString()] = player.CurrentEpCount;
			jsonData[42.ToString()] = player.EpTotal;
			jsonData[43.ToString()] = player.CemeteryList.Count;
			jsonData[44.ToString()] = player.DeckCardList.Count;
			jsonData[95.ToString()] = ((!player.IsShortageDeckWin) ? 0 : 1);
			jsonData[96.ToString()] = ((!player.IsEpEvolveThisTurn) ? 0 : 1);
			jsonData[97.ToString()] = player.Class.SkillApplyInformation.CantActivateFanfareUnitCount;
			jsonData[98.ToString()] = player._cumulativeEvolutionCount;
			jsonData[45.ToString()] = new JsonData();
			jsonData[45.ToString()].SetJsonType(JsonType.Array);
			for (int i = 0; i < player.HandCardList.Count; i++)
			{
				// Hand cards are built as a non-turn-start entry with isUpdate false, so their
				// description values are recorded without changing stored state. The fusion
				// ingredients of each card are included.
				JsonData handCardInfo = CreateCardInfo(player.HandCardList[i], true, false, false, false, true);
				// Key 2 is overwritten with the card's own player flag, as 1 or 0.
				handCardInfo[2.ToString()] = ((!player.HandCardList[i].IsPlayer) ? 0 : 1);
				RecordUnionBurstAndSkyboundArt(player.HandCardList[i], handCardInfo);
				JsonData detailInfo = CreateDetailInfo(player.BattleMgr.DetailMgr.DetailPanelControl, player.HandCardList[i], true);
				// Detail info is attached under 28 only when it has at least one key.
				if (detailInfo.Keys.Count > 0)
				{
					handCardInfo[28.ToString()] = detailInfo;
				}
				jsonData[45.ToString()].Add(handCardInfo);
			}
			jsonData[46.ToString()] = new JsonData();
			jsonData[46.ToString()].SetJsonType(JsonType.Array);
			for (int j = 0; j < player.ClassAndInPlayCardList.Count; j++)
			{
				JsonData inPlayCardInfo = CreateCardInfo(player.ClassAndInPlayCardList[j], false, false, false, false);
				CreateInplayCardData(inPlayCardInfo, player.ClassAndInPlayCardList[j], player, true, false, false);
				RecordUnionBurstAndSkyboundArt(player.ClassAndInPlayCardList[j], inPlayCardInfo);
				jsonData[46.ToString()].Add(inPlayCardInfo);
			}
			jsonData[52.ToString()] = new JsonData();
			jsonData[52.ToString()].SetJsonType(JsonType.Array);
			for (int k = 0; k < player.DeckCardList.Count; k++)
			{
				// Deck cards take the turn-start path, so they carry only id, index, spell charge,
				// tribes and fusion ingredients.
				JsonData deckCardInfo = CreateCardInfo(player.DeckCardList[k], false, true, false, true, true);
				// Only deck cards in either of these two lists get description values added.
				if (player.DeckSkillCardList.Contains(player.DeckCardList[k]) || player.GameAddUpdateDeckCards.Contains(player.DeckCardList[k]))
				{
					RecordSkillDescriptionValueListText(player.DeckCardList[k], deckCardInfo, false, false, null);
				}
				jsonData[52.ToString()].Add(deckCardInfo);
			}
			List<BattleCardBase> playerPlayedCard = BattleLogManager.GetInstance().PlayerPlayedCard;
			JsonData playedIndexes = new JsonData();
			playedIndexes.SetJsonType(JsonType.Array);
			JsonData playedCardIds = new JsonData();
			playedCardIds.SetJsonType(JsonType.Array);
			// The indexes and the card ids are filled in the same loop, so position i in both
			// arrays refers to the same played card.
			for (int l = 0; l < playerPlayedCard.Count; l++)
			{
				playedIndexes.Add(playerPlayedCard[l].Index);
				playedCardIds.Add(playerPlayedCard[l].EquitedCardId);
			}
			jsonData[101.ToString()] = playedIndexes;
			jsonData[102.ToString()] = playedCardIds;
			List<BattleCardBase> playerDestroyedCard = BattleLogManager.GetInstance().PlayerDestroyedCard;
			JsonData destroyedIndexes = new JsonData();
			destroyedIndexes.SetJsonType(JsonType.Array);
			for (int m = 0; m < playerDestroyedCard.Count; m++)
			{
				destroyedIndexes.Add(playerDestroyedCard[m].Index);
			}
			jsonData[103.ToString()] = destroyedIndexes;
			jsonData[104.ToString()] = CreateFusionCardData(BattleLogManager.GetInstance().PlayerFusionCard);
			return jsonData;
		}

		/// <summary>
		/// Mirrors the player check with these differences. Hand cards use the turn-start path, so
		/// they carry no cost or modifiers. No detail info or union burst data is added to hand
		/// cards. The hand size is stored under 47. In-play cards also record fusion ingredients.
		/// Deck cards get no extra description values. All log lists are the enemy ones.
		/// </summary>
		private JsonData CreateEnemyCheckData(BattlePlayerBase enemy)
		{
			JsonData jsonData = new JsonData();
			jsonData[38.ToString()] = enemy.PpTotal;
			jsonData[39.ToString()] = enemy.Pp;
			jsonData[40.ToString()] = enemy.Bp;
			jsonData[41.ToString()] = enemy.CurrentEpCount;
			jsonData[42.ToString()] = enemy.EpTotal;
			jsonData[43.ToString()] = enemy.CemeteryList.Count;
			jsonData[44.ToString()] = enemy.DeckCardList.Count;
			jsonData[95.ToString()] = ((!enemy.IsShortageDeckWin) ? 0 : 1);
			jsonData[96.ToString()] = ((!enemy.IsEpEvolveThisTurn) ? 0 : 1);
			jsonData[97.ToString()] = enemy.Class.SkillApplyInformation.CantActivateFanfareUnitCount;
			jsonData[98.ToString()] = enemy._cumulativeEvolutionCount;
			jsonData[45.ToString()] = new JsonData();
			jsonData[45.ToString()].SetJsonType(JsonType.Array);
			for (int i = 0; i < enemy.HandCardList.Count; i++)
			{
				JsonData handCardInfo = CreateCardInfo(enemy.HandCardList[i], true, true, false, false, true);
				handCardInfo[2.ToString()] = ((!enemy.HandCardList[i].IsPlayer) ? 0 : 1);
				jsonData[45.ToString()].Add(handCardInfo);
			}
			jsonData[47.ToString()] = enemy.HandCardList.Count();
			jsonData[46.ToString()] = new JsonData();
			jsonData[46.ToString()].SetJsonType(JsonType.Array);
			for (int j = 0; j < enemy.ClassAndInPlayCardList.Count; j++)
			{
				JsonData inPlayCardInfo = CreateCardInfo(enemy.ClassAndInPlayCardList[j], false, false, false, false, true);
				CreateInplayCardData(inPlayCardInfo, enemy.ClassAndInPlayCardList[j], enemy, true, false, false);
				RecordUnionBurstAndSkyboundArt(enemy.ClassAndInPlayCardList[j], inPlayCardInfo);
				jsonData[46.ToString()].Add(inPlayCardInfo);
			}
			jsonData[52.ToString()] = new JsonData();
			jsonData[52.ToString()].SetJsonType(JsonType.Array);
			for (int k = 0; k < enemy.DeckCardList.Count; k++)
			{
				jsonData[52.ToString()].Add(CreateCardInfo(enemy.DeckCardList[k], false, true, false, true, true));
			}
			List<BattleCardBase> enemyPlayedCard = BattleLogManager.GetInstance().EnemyPlayedCard;
			JsonData playedIndexes = new JsonData();
			playedIndexes.SetJsonType(JsonType.Array);
			JsonData playedCardIds = new JsonData();
			playedCardIds.SetJsonType(JsonType.Array);
			for (int l = 0; l < enemyPlayedCard.Count; l++)
			{
				playedIndexes.Add(enemyPlayedCard[l].Index);
				playedCardIds.Add(enemyPlayedCard[l].EquitedCardId);
			}
			jsonData[101.ToString()] = playedIndexes;
			jsonData[102.ToString()] = playedCardIds;
			List<BattleCardBase> enemyDestroyedCard = BattleLogManager.GetInstance().EnemyDestroyedCard;
			JsonData destroyedIndexes = new JsonData();
			destroyedIndexes.SetJsonType(JsonType.Array);
			for (int m = 0; m < enemyDestroyedCard.Count; m++)
			{
				destroyedIndexes.Add(enemyDestroyedCard[m].Index);
			}
			jsonData[103.ToString()] = destroyedIndexes;
			jsonData[104.ToString()] = CreateFusionCardData(BattleLogManager.GetInstance().EnemyFusionCard);
			return jsonData;
		}

		/// <summary>
		/// Builds one entry per fusion card with id, index, ingredient indexes when present, and
		/// description values.
		/// </summary>
		private JsonData CreateFusionCardData(List<BattleCardBase> fusionCardList)
		{
			JsonData jsonData = new JsonData();
			jsonData.SetJsonType(JsonType.Array);
			int index = 0;
			for (int count = fusionCardList.Count; index < count; index++)
			{
				JsonData fusionCardInfo = new JsonData();
				BattleCardBase fusionCard = fusionCardList[index];
				fusionCardInfo[0.ToString()] = fusionCard.CardId;
				fusionCardInfo[1.ToString()] = fusionCard.Index;
				// The NullBattleCard check comes before the ingredient list is read, so that list
				// is never read on such a card.
				if (!(fusionCard is NullBattleCard) && fusionCard.FusionIngredients.Count > 0)
				{
					fusionCardInfo[14.ToString()] = CreateFusionIngredientCardData(fusionCard.FusionIngredients);
				}
				// The flag is set only for the duration of the description recording and then
				// cleared.
				fusionCard.IsRecordingFusionInfo = true;
				RecordSkillDescriptionValueListText(fusionCard, fusionCardInfo, false, false, null);
				fusionCard.IsRecordingFusionInfo = false;
				jsonData.Add(fusionCardInfo);
			}
			return jsonData;
		}

		private JsonData CreateFusionIngredientCardData(List<BattleCardBase> fusionIngredientCardList)
		{
			JsonData jsonData = new JsonData();
			jsonData.SetJsonType(JsonType.Array);
			int index = 0;
			for (int count = fusionIngredientCardList.Count; index < count; index++)
			{
				jsonData.Add(fusionIngredientCardList[index].Index);
			}
			return jsonData;
		}

		/// <summary>
		/// Builds the JSON for one card. Which keys appear depends on the card's zone and owner and
		/// on the flags. A turn-start call returns early with identity, zone-dependent basics and,
		/// for hand or reserved cards, description values. Other calls also add cost, evolution
		/// state, modifiers, and further data that depends on the card.
		/// </summary>
		private JsonData CreateCardInfo(BattleCardBase card, bool isHand, bool isTurnStartInfo = false, bool isPlayInfo = false, bool isUpdateSkillDescriptionValueListText = true, bool isRecordFusionIngredients = false, bool isReservedCard = false, BattlePlayerBase.SideLogInfo sideLogInfo = null)
		{
			JsonData jsonData = new JsonData();
			jsonData[0.ToString()] = card.CardId;
			jsonData[1.ToString()] = card.Index;
			if (isHand || (card.IsInDeck && card.IsPlayer))
			{
				jsonData[91.ToString()] = card.SpellChargeCount;
			}
			// Tribes are written for the player's own hand or deck cards, for any in-play card,
			// and for the opponent's cards when building play info. Nothing is written when the
			// tribe collection is null.
			if ((card.IsPlayer && isHand) || (card.IsPlayer && card.IsInDeck) || card.IsInplay || (!card.IsPlayer && isPlayInfo))
			{
				if (card.Tribe != null)
				{
					JsonData tribes = new JsonData();
					tribes.SetJsonType(JsonType.Array);
					for (int i = 0; i < card.Tribe.Count; i++)
					{
						// Each tribe is stored as its integer enum value, in the collection's
						// enumeration order.
						tribes.Add((int)card.Tribe.ElementAt(i));
					}
					jsonData[92.ToString()] = tribes;
				}
			}
			if (card.IsChantField && card.IsInplay)
			{
				jsonData[93.ToString()] = card.ChantCount;
			}
			if (card.IsTribe(CardBasePrm.TribeType.WHITE_RITUAL) && (card.IsField || card.IsChantField) && card.IsInplay)
			{
				jsonData[94.ToString()] = card.SkillApplyInformation.WhiteRitualCount;
			}
			if (card.IsUnit && card.IsInplay)
			{
				jsonData[21.ToString()] = card.MaxAttackableCount;
			}
			if (!(card is NullBattleCard) && isRecordFusionIngredients && card.FusionIngredients.Count > 0)
			{
				jsonData[14.ToString()] = CreateFusionIngredientCardData(card.FusionIngredients);
			}
			if (isTurnStartInfo)
			{
				if (isHand || isReservedCard)
				{
					RecordSkillDescriptionValueListText(card, jsonData, isUpdateSkillDescriptionValueListText, false, null);
				}
				return jsonData;
			}
			jsonData[4.ToString()] = card.Cost;
			if (card.IsUnit)
			{
				jsonData[8.ToString()] = ((!card.IsEvolution) ? 0 : 1);
			}
			// Modifiers are stored only when the list is non-empty.
			JsonData modifierList = CreateParameterModifierList(card);
			if (modifierList.Count > 0)
			{
				jsonData[10.ToString()] = modifierList;
			}
			// A card with both id and index 0 stops here, after cost and modifiers but before
			// play, view and description data.
			if (card.CardId == 0 && card.Index == 0)
			{
				return jsonData;
			}
			// -1 means no fixed use cost was executed, so the key is omitted.
			if (isPlayInfo && card.ExecutedFixedUseCostIndex != -1)
			{
				jsonData[9.ToString()] = card.ExecutedFixedUseCostIndex;
			}
			if (isHand)
			{
				// The frame effect is recorded only when the card's view is the concrete
				// BattleCardView type.
				Wizard.Battle.View.BattleCardView battleCardView = card.BattleCardView as Wizard.Battle.View.BattleCardView;
				if (battleCardView != null)
				{
					jsonData[15.ToString()] = (int)battleCardView.HandFrameEffect.CurrentFrameEffectType;
				}
				RecordSkillDescriptionValueListText(card, jsonData, isUpdateSkillDescriptionValueListText, false, sideLogInfo);
			}
			else if (!isUpdateSkillDescriptionValueListText)
			{
				RecordSkillDescriptionValueListText(card, jsonData, isUpdateSkillDescriptionValueListText, false, sideLogInfo);
			}
			return jsonData;
		}

		/// <summary>
		/// Builds an array of objects, each holding a type code under 117 and a value under 118,
		/// for offense modifiers (units only), life modifiers (units or class) and cost modifiers,
		/// in that order. For each entry the concrete type checks run in sequence and the first
		/// match sets the code. A modifier that matches none still adds an empty object, so array
		/// positions follow the source lists.
		/// </summary>
		public JsonData CreateParameterModifierList(BattleCardBase card)
		{
			JsonData jsonData = new JsonData();
			jsonData.SetJsonType(JsonType.Array);
			if (card.IsUnit)
			{
				for (int i = 0; i < card.SkillApplyInformation.OffenseModifierList.Count; i++)
				{
					JsonData offenseModifier = new JsonData();
					OffenseAddModifier offenseAddModifier = card.SkillApplyInformation.OffenseModifierList[i] as OffenseAddModifier;
					if (offenseAddModifier != null)
					{
						offenseModifier[117.ToString()] = 0;
						offenseModifier[118.ToString()] = offenseAddModifier.Offense;
					}
					else
					{
						OffenseSetModifier offenseSetModifier = card.SkillApplyInformation.OffenseModifierList[i] as OffenseSetModifier;
						if (offenseSetModifier != null)
						{
							offenseModifier[117.ToString()] = 2;
							offenseModifier[118.ToString()] = offenseSetModifier.Offense;
						}
						else
						{
							OffenseMultiplyModifier offenseMultiplyModifier = card.SkillApplyInformation.OffenseModifierList[i] as OffenseMultiplyModifier;
							if (offenseMultiplyModifier != null)
							{
								offenseModifier[117.ToString()] = 1;
								offenseModifier[118.ToString()] = offenseMultiplyModifier.Multipli;
							}
						}
					}
					jsonData.Add(offenseModifier);
				}
			}
			if (card.IsUnit || card.IsClass)
			{
				for (int j = 0; j < card.SkillApplyInformation.LifeModifierList.Count; j++)
				{
					JsonData lifeModifier = new JsonData();
					MaxLifeAddModifier maxLifeAddModifier = card.SkillApplyInformation.LifeModifierList[j] as MaxLifeAddModifier;
					if (maxLifeAddModifier != null)
					{
						lifeModifier[117.ToString()] = 6;
						lifeModifier[118.ToString()] = maxLifeAddModifier.Life;
					}
					else
					{
						MaxLifeSetModifier maxLifeSetModifier = card.SkillApplyInformation.LifeModifierList[j] as MaxLifeSetModifier;
						if (maxLifeSetModifier != null)
						{
							lifeModifier[117.ToString()] = 7;
							lifeModifier[118.ToString()] = maxLifeSetModifier.Life;
						}
						else
						{
							LifeAddModifier lifeAddModifier = card.SkillApplyInformation.LifeModifierList[j] as LifeAddModifier;
							if (lifeAddModifier != null)
							{
								lifeModifier[117.ToString()] = 3;
								lifeModifier[118.ToString()] = lifeAddModifier.Life;
							}
							else
							{
								LifeSetModifier lifeSetModifier = card.SkillApplyInformation.LifeModifierList[j] as LifeSetModifier;
								if (lifeSetModifier != null)
								{
									lifeModifier[117.ToString()] = 5;
									lifeModifier[118.ToString()] = lifeSetModifier.Life;
								}
								else
								{
									LifeMultiplyModifier lifeMultiplyModifier = card.SkillApplyInformation.LifeModifierList[j] as LifeMultiplyModifier;
									if (lifeMultiplyModifier != null)
									{
										lifeModifier[117.ToString()] = 4;
										lifeModifier[118.ToString()] = lifeMultiplyModifier.Multipli;
									}
									else
									{
										DamageCardParameterModifier damageCardParameterModifier = card.SkillApplyInformation.LifeModifierList[j] as DamageCardParameterModifier;
										if (damageCardParameterModifier != null)
										{
											lifeModifier[117.ToString()] = 8;
											lifeModifier[118.ToString()] = damageCardParameterModifier.Value;
										}
										else
										{
											HealCardParameterModifier healCardParameterModifier = card.SkillApplyInformation.LifeModifierList[j] as HealCardParameterModifier;
											if (healCardParameterModifier != null)
											{
												lifeModifier[117.ToString()] = 9;
												lifeModifier[118.ToString()] = healCardParameterModifier.Value;
											}
										}
									}
								}
							}
						}
					}
					jsonData.Add(lifeModifier);
				}
			}
			// Cost modifiers are skipped for a card whose id and index are both 0, while offense
			// and life modifiers have already been added.
			if (card.CardId == 0 && card.Index == 0)
			{
				return jsonData;
			}
			for (int k = 0; k < card.CostModifierList.Count; k++)
			{
				JsonData costModifier = new JsonData();
				if (card.CostModifierList[k] is CostHalfRoundUpModifier)
				{
					costModifier[117.ToString()] = 10;
					// This modifier carries no value of its own, so -1 is written in the value
					// slot.
					costModifier[118.ToString()] = -1;
				}
				else
				{
					CostAddModifier costAddModifier = card.CostModifierList[k] as CostAddModifier;
					if (costAddModifier != null)
					{
						costModifier[117.ToString()] = 11;
						costModifier[118.ToString()] = costAddModifier.Cost;
					}
					else
					{
						CostSetModifier costSetModifier = card.CostModifierList[k] as CostSetModifier;
						if (costSetModifier != null)
						{
							costModifier[117.ToString()] = 12;
							costModifier[118.ToString()] = costSetModifier.Cost;
						}
					}
				}
				jsonData.Add(costModifier);
			}
			return jsonData;
		}
	}
}

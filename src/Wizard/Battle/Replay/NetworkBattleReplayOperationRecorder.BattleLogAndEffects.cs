/*
 * Records battle-log entries and replay operations as LitJson objects whose keys are the integer
 * values of Key turned into strings. Battle-log entries go to _currentBattleLogJsonDataList,
 * except mulligan-change entries, which go to _battleLogJsonDataList. The Update methods find the
 * newest matching log entry by card name, side and log type, and edit it in place. Every operation
 * entry built here gets a numeric ReplayOperationType and goes into _currentOperationJsonData.
 * Effect data is either attached straight to the latest operation or staged in the shared
 * _effectData field, where SetEffectData consumes it for the next operation that asks, so
 * RecordEffect must run before the operation it decorates.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using LitJson;
using Wizard.Battle.UI;
using BattleCardView = Wizard.Battle.View.IBattleCardView;

namespace Wizard.Battle.Replay
{
    public partial class NetworkBattleReplayOperationRecorder
    {
        /// <summary>
        /// Builds one log entry from the parameter, writing every boolean as 0 or 1 so readers can
        /// use ToInt. Mulligan-change entries leave early; all others go through the drain ordering
        /// below.
        /// </summary>
        public void RecordBattleLog(RecordBattleLogParameter recordParameter)
        {
            // Every key is the numeric Key value turned into a string, for example a Key with
            // value 3 becomes "3", not the enum name.
            LitJson.JsonData jsonData = new LitJson.JsonData();
            jsonData[((int)Key.CardName).ToString()] = recordParameter.Card.GetName();
            jsonData[((int)Key.CardId).ToString()] = recordParameter.Card.CardId;
            jsonData[((int)Key.IsSelf).ToString()] = ((!recordParameter.IsSelf) ? 0 : 1);
            jsonData[((int)Key.IsPlayerSideTurn).ToString()] = ((!recordParameter.IsPlayerSideTurn) ? 0 : 1);
            jsonData[((int)Key.Turn).ToString()] = recordParameter.Turn;
            jsonData[((int)Key.LogType).ToString()] = (int)recordParameter.Type;
            jsonData[((int)Key.ValueText).ToString()] = recordParameter.RightValueText;
            // The RandomArray key is written only when the source is non-null, so readers must
            // allow for it to be missing.
            if (recordParameter.RandomArray != null)
            {
                JsonData randomArray = new JsonData();
                randomArray.SetJsonType(JsonType.Array);
                for (int i = 0; i < recordParameter.RandomArray.Count(); i++)
                {
                    randomArray.Add(recordParameter.RandomArray[i]);
                }
                jsonData[((int)Key.RandomArray).ToString()] = randomArray;
            }
            jsonData[((int)Key.CardWithCount).ToString()] = recordParameter.CardWithCount;
            jsonData[((int)Key.LogItemType).ToString()] = (int)recordParameter.LogItemType;
            jsonData[((int)Key.IsMinus).ToString()] = ((!recordParameter.IsMinus) ? 0 : 1);
            jsonData[((int)Key.IsNecromance).ToString()] = ((!recordParameter.IsNecromance) ? 0 : 1);
            // Set to 1 when the card is already dead or the parameter marks it dead by damage; it
            // is 0 only when both are false.
            jsonData[((int)Key.IsDeadAfterEffect).ToString()] = ((!recordParameter.Card.IsDead && !recordParameter.IsDeadByDamage) ? 0 : 1);
            jsonData[((int)Key.IsDrain).ToString()] = ((!recordParameter.IsDrain) ? 0 : 1);
            jsonData[((int)Key.TextureOption).ToString()] = (int)recordParameter.TextureOption;
            jsonData[((int)Key.MulliganChangedCount).ToString()] = recordParameter.MulliganChangedCount;
            // Mulligan-change entries go to the separate list and never take part in drain
            // reordering or the Update lookups, which only search the current list.
            if (recordParameter.Type == LogType.MulliganChanged)
            {
                _battleLogJsonDataList.Add(jsonData);
                return;
            }

            // Finds the newest entry flagged as drain. Every entry this method adds carries the
            // IsDrain key, so the lookup can read it from each one.
            LitJson.JsonData drainLog = _currentBattleLogJsonDataList.LastOrDefault((JsonData j) => j[((int)Key.IsDrain).ToString()].ToInt() == 1);
            // The drain-battle flag stays true only if it was requested and a drain entry was
            // found, so the reordering below never runs with a null drainLog.
            recordParameter.IsDrainBattle &= (drainLog != null);
            if (recordParameter.IsDrainBattle)
            {
                // Moves the earlier drain entry behind the new one. For example, with [A, D] and a
                // new B flagged as drain battle: D is removed to give [A], B is added to give [A,
                // B], then D is re-added to give [A, B, D].
                _currentBattleLogJsonDataList.Remove(drainLog);
            }

            _currentBattleLogJsonDataList.Add(jsonData);
            if (recordParameter.IsDrainBattle)
            {
                _currentBattleLogJsonDataList.Add(drainLog);
            }
        }

        /// <summary>
        /// Rewrites the value text of the newest log entry that matches the card's name, side and
        /// log type; if nothing matches, the call does nothing.
        /// </summary>
        public void UpdateBattleLog(BattleCardBase card, bool isSelf, LogType type, string valueText, bool isSummon, bool isDead)
        {
            string nameKey = ((int)Key.CardName).ToString();
            string isSelfKey = ((int)Key.IsSelf).ToString();
            string typeKey = ((int)Key.LogType).ToString();
            // Matching is by display name, not card identity, so with two same-named cards on one
            // side the most recent entry for that name is the one changed.
            LitJson.JsonData jsonData = _currentBattleLogJsonDataList.LastOrDefault((JsonData d) => d[nameKey].ToString() == card.GetName() && d[isSelfKey].ToInt() == ((!isSelf) ? 0 : 1) && d[typeKey].ToInt() == (int)type);
            if (jsonData != null)
            {
                if (isSummon)
                {
                    // For a summon, the text goes into the separate hand-to-field value slot, and
                    // the main ValueText is left as it was.
                    jsonData[((int)Key.HandToFieldValueText).ToString()] = valueText;
                }
                else
                {
                    jsonData[((int)Key.ValueText).ToString()] = valueText;
                }
                if (isDead)
                {
                    // This stores a JSON boolean, while RecordBattleLog stores 0 or 1 under the
                    // same key, so readers of this key may meet either form.
                    jsonData[((int)Key.IsDeadAfterEffect).ToString()] = true;
                }
            }
        }

        /// <summary>
        /// Changes the log type of the newest entry matching name, side and oldType; later lookups
        /// must then use newType to find it.
        /// </summary>
        public void UpdateBattleLogType(BattleCardBase card, bool isSelf, LogType oldType, LogType newType)
        {
            string nameKey = ((int)Key.CardName).ToString();
            string isSelfKey = ((int)Key.IsSelf).ToString();
            string typeKey = ((int)Key.LogType).ToString();
            LitJson.JsonData jsonData = _currentBattleLogJsonDataList.LastOrDefault((JsonData d) => d[nameKey].ToString() == card.GetName() && d[isSelfKey].ToInt() == ((!isSelf) ? 0 : 1) && d[typeKey].ToInt() == (int)oldType);
            if (jsonData != null)
            {
                jsonData[typeKey] = (int)newType;
            }
        }

        /// <summary>
        /// Uses the same newest-match lookup as the other Update methods and rewrites only the
        /// necromance flag, as 0 or 1.
        /// </summary>
        public void UpdateBattleLogIsNecromance(BattleCardBase card, bool isSelf, LogType type, bool isNecromance)
        {
            string nameKey = ((int)Key.CardName).ToString();
            string isSelfKey = ((int)Key.IsSelf).ToString();
            string typeKey = ((int)Key.LogType).ToString();
            LitJson.JsonData jsonData = _currentBattleLogJsonDataList.LastOrDefault((JsonData d) => d[nameKey].ToString() == card.GetName() && d[isSelfKey].ToInt() == ((!isSelf) ? 0 : 1) && d[typeKey].ToInt() == (int)type);
            if (jsonData != null)
            {
                jsonData[((int)Key.IsNecromance).ToString()] = ((!isNecromance) ? 0 : 1);
            }
        }

        /// <summary>
        /// Drops the last entry of the current log list. After a drain reorder that entry is the
        /// moved drain log, not the entry just recorded. The list must not be empty, or
        /// RemoveAt(-1) throws.
        /// </summary>
        public void RemoveLatestBattleLog()
        {
            _currentBattleLogJsonDataList.RemoveAt(_currentBattleLogJsonDataList.Count - 1);
        }

        /// <summary>
        /// Appends a type 82 operation that carries only the side flag and no card data.
        /// </summary>
        public void RecordClearDestroyedCardList(bool isPlayer)
        {
            LitJson.JsonData jsonData = new LitJson.JsonData();
            jsonData[((int)Key.ReplayOperationType).ToString()] = 82;
            jsonData[((int)Key.IsPlayer).ToString()] = ((!isPlayer) ? 0 : 1);
            _currentOperationJsonData.Add(jsonData);
        }

        /// <summary>
        /// Removes only the newest operation whose type equals the argument. Entries without a type
        /// key are skipped instead of read, and when nothing matches the list is left unchanged.
        /// </summary>
        public void RemoveLatestOperationJsonData(NetworkBattleReceiver.ReplayOperationType type)
        {
            string op = ((int)Key.ReplayOperationType).ToString();
            int typeValue = (int)type;
            LitJson.JsonData jsonData = _currentOperationJsonData.LastOrDefault((JsonData j) => j.Keys.Contains(op) && j[op].ToInt() == typeValue);
            if (jsonData != null)
            {
                _currentOperationJsonData.Remove(jsonData);
            }
        }

        /// <summary>
        /// Records the attach operation, then registers the skill's effect path for preloading. The
        /// Contains check keeps each path in the list once, however many times the skill is
        /// attached.
        /// </summary>
        public void RecordAttachSkill(SkillCreator.SkillBuildInfo buildInfo, List<BattleCardBase> targetCards, BattleCardBase ownerCard)
        {
            RecordAttachSkill(targetCards, ownerCard);
            if (!_preLoadResourceList.Contains(buildInfo._effectPath))
            {
                _preLoadResourceList.Add(buildInfo._effectPath);
            }
        }

        /// <summary>
        /// Builds a type 56 operation with the owner's name and the targets' names in list order.
        /// Type 56 is among the types RecordEffect may attach an effect to directly.
        /// </summary>
        private void RecordAttachSkill(List<BattleCardBase> targetCards, BattleCardBase ownerCard)
        {
            LitJson.JsonData jsonData = new LitJson.JsonData();
            jsonData[((int)Key.ReplayOperationType).ToString()] = 56;
            jsonData[((int)Key.OwnerCardName).ToString()] = ownerCard.GetName();
            LitJson.JsonData targetCardNames = new LitJson.JsonData();
            targetCardNames.SetJsonType(JsonType.Array);
            for (int i = 0; i < targetCards.Count; i++)
            {
                targetCardNames.Add(targetCards[i].GetName());
            }
            jsonData[((int)Key.TargetCardNameList).ToString()] = targetCardNames;
            _currentOperationJsonData.Add(jsonData);
        }

        /// <summary>
        /// Builds an effect description and either attaches it to the latest operation or stages it
        /// in _effectData for the next operation that consumes it.
        /// </summary>
        public void RecordEffect(SkillCreator.SkillBuildInfo buildInfo, bool isFollowInHand, bool isTargetPosition, bool addToLastOperation, bool isWhenFusioned)
        {
            // Operation types that can hold an inline effect when addToLastOperation is set. Type
            // 29 is handled on its own below.
            List<int> effectOperationTypes = new List<int>
            {
                9,
                10,
                52,
                48,
                51,
                21,
                16,
                15,
                56,
                31,
                50
            };
            LitJson.JsonData jsonData = new JsonData();
            jsonData[((int)Key.EffectPath).ToString()] = buildInfo._effectPath;
            jsonData[((int)Key.EffectEngineType).ToString()] = (int)buildInfo._engineType;
            jsonData[((int)Key.EffectMoveType).ToString()] = (int)buildInfo._effectMoveType;
            jsonData[((int)Key.EffectTargetType).ToString()] = (int)buildInfo._effectTargetType;
            // Wait time is stored as a string with one decimal, for example 2f becomes "2.0".
            // string.Format uses the current culture, so the decimal separator follows it.
            jsonData[((int)Key.EffectWaitSeconds).ToString()] = string.Format("{0:f1}", buildInfo._effectTime);
            jsonData[((int)Key.FollowInHand).ToString()] = ((!isFollowInHand) ? 0 : 1);
            jsonData[((int)Key.IsTargetPosition).ToString()] = ((!isTargetPosition) ? 0 : 1);
            jsonData[((int)Key.IsWhenFusioned).ToString()] = ((!isWhenFusioned) ? 0 : 1);
            JsonData latestJsonData = GetLatestJsonData();
            // Attaching needs all three conditions: the caller asked for it, a latest entry
            // exists, and that entry is an operation with a type key.
            if (addToLastOperation && latestJsonData != null && latestJsonData.Keys.Contains(((int)Key.ReplayOperationType).ToString()))
            {
                int operationType = latestJsonData[((int)Key.ReplayOperationType).ToString()].ToInt();
                // A type 29 entry counts as an effect destroy only when IsNoEffectDestroyType
                // returns false. Its second argument is true when the skill's build type is
                // "destroy".
                bool isEffectDestroy = operationType == 29 && !IsNoEffectDestroyType(latestJsonData, buildInfo._type == "destroy");
                // An operation already holding EffectData is never overwritten. For example, two
                // calls after a type 9 entry attach the first effect to it and stage the second.
                if ((effectOperationTypes.Contains(operationType) || isEffectDestroy) && !latestJsonData.Keys.Contains(((int)Key.EffectData).ToString()))
                {
                    latestJsonData[((int)Key.EffectData).ToString()] = jsonData;
                }
                else
                {
                    // Staging replaces any earlier staged effect that no operation has consumed
                    // yet.
                    _effectData = jsonData;
                }
            }
            else
            {
                _effectData = jsonData;
            }
        }

        /// <summary>
        /// Builds the same effect shape from explicit values with all three flags at 0, and always
        /// stages it instead of attaching it.
        /// </summary>
        public void RecordEffect(string effectPath, EffectMgr.EngineType engineType, EffectMgr.MoveType effectMoveType, EffectMgr.TargetType effectTargetType, float effectTime)
        {
            LitJson.JsonData jsonData = new LitJson.JsonData();
            jsonData[((int)Key.EffectPath).ToString()] = effectPath;
            jsonData[((int)Key.EffectEngineType).ToString()] = (int)engineType;
            jsonData[((int)Key.EffectMoveType).ToString()] = (int)effectMoveType;
            jsonData[((int)Key.EffectTargetType).ToString()] = (int)effectTargetType;
            jsonData[((int)Key.EffectWaitSeconds).ToString()] = string.Format("{0:f1}", effectTime);
            jsonData[((int)Key.FollowInHand).ToString()] = 0;
            jsonData[((int)Key.IsTargetPosition).ToString()] = 0;
            jsonData[((int)Key.IsWhenFusioned).ToString()] = 0;
            _effectData = jsonData;
        }

        /// <summary>
        /// Moves the staged effect into the given entry and resets _effectData to an empty object,
        /// so each staged effect is consumed at most once. It returns false and leaves the entry
        /// untouched when nothing is staged.
        /// </summary>
        private bool SetEffectData(LitJson.JsonData jsonData)
        {
            if (_effectData.Keys.Count == 0)
            {
                return false;
            }
            jsonData[((int)Key.EffectData).ToString()] = _effectData;
            _effectData = new LitJson.JsonData();
            return true;
        }

        /// <summary>
        /// Builds a type 57 operation with owner and target names, but appends it only if a staged
        /// effect exists; without one, the whole operation is dropped.
        /// </summary>
        public void RecordShowSkillEffect(BattleCardBase card, List<BattleCardBase> targetCards)
        {
            LitJson.JsonData jsonData = new LitJson.JsonData();
            jsonData[((int)Key.ReplayOperationType).ToString()] = 57;
            jsonData[((int)Key.IsPlayer).ToString()] = ((!card.IsPlayer) ? 0 : 1);
            jsonData[((int)Key.OwnerCardName).ToString()] = card.GetName();
            LitJson.JsonData targetCardNames = new LitJson.JsonData();
            targetCardNames.SetJsonType(JsonType.Array);
            for (int i = 0; i < targetCards.Count; i++)
            {
                targetCardNames.Add(targetCards[i].GetName());
            }
            jsonData[((int)Key.TargetCardNameList).ToString()] = targetCardNames;
            if (SetEffectData(jsonData))
            {
                _currentOperationJsonData.Add(jsonData);
            }
        }

        /// <summary>
        /// Builds a type 58 operation for the owner card, adding its voice, an ignore-voice flag
        /// and, when the card has an induction label, in-play effect data.
        /// </summary>
        public void RecordSkillInductionEffect(SkillBase skill, bool isIgnoreVoice)
        {
            LitJson.JsonData jsonData = new LitJson.JsonData();
            jsonData[((int)Key.ReplayOperationType).ToString()] = 58;
            jsonData[((int)Key.IsPlayer).ToString()] = ((!skill.SkillPrm.ownerCard.IsPlayer) ? 0 : 1);
            jsonData[((int)Key.OwnerCardName).ToString()] = skill.SkillPrm.ownerCard.GetName();
            // During recovery a missing induction voice is filled in before being read, so the
            // entry does not store an empty voice for that case.
            if (BattleManagerBase.GetIns().IsRecovery && skill.InductionSkillVoice == null)
            {
                skill.SetInductionVoiceIndex(false, true);
            }
            // A null voice is written as an empty string, so the key is always present.
            jsonData[((int)Key.InductionSkillVoice).ToString()] = ((skill.InductionSkillVoice == null) ? string.Empty : skill.InductionSkillVoice);
            jsonData[((int)Key.IsIgnoreVoice).ToString()] = ((!isIgnoreVoice) ? 0 : 1);

            BattleCardBase self = skill.SkillPrm.ownerCard;
            // A label number of -1 means no induction label, and no in-play data is written.
            // Otherwise the new InplayCardEffectData is also kept in _inplayCardEffectDataList.
            if (self.GetInductionLabelNumber() != -1)
            {
                JsonData inplaySkillInductionEffectData = new JsonData();
                InplayCardEffectData inplayCardEffectData = new InplayCardEffectData(self);
                _inplayCardEffectDataList.Add(inplayCardEffectData);
                inplaySkillInductionEffectData[((int)Key.InplayCardEffectData).ToString()] = CreateInplaySkillEffectData(self, inplayCardEffectData);
                inplaySkillInductionEffectData[((int)Key.InductionLabelNumber).ToString()] = self.GetInductionLabelNumber();
                jsonData[((int)Key.SkillInductionInplayData).ToString()] = inplaySkillInductionEffectData;
            }

            _currentOperationJsonData.Add(jsonData);
        }

        /// <summary>
        /// Builds a type 59 operation with only target names. It does not consume a staged effect.
        /// </summary>
        public void RecordShowIndependentEffect(List<BattleCardBase> cards)
        {
            LitJson.JsonData jsonData = new LitJson.JsonData();
            jsonData[((int)Key.ReplayOperationType).ToString()] = 59;
            LitJson.JsonData targetCardNames = new LitJson.JsonData();
            targetCardNames.SetJsonType(JsonType.Array);
            for (int i = 0; i < cards.Count; i++)
            {
                targetCardNames.Add(cards[i].GetName());
            }
            jsonData[((int)Key.TargetCardNameList).ToString()] = targetCardNames;
            _currentOperationJsonData.Add(jsonData);
        }

        /// <summary>
        /// Builds a type 60 operation with the new clan and, when given, the tribe change. The
        /// SetEffectData result is ignored, so the entry is appended with or without a staged
        /// effect.
        /// </summary>
        public void RecordChangeAffiliation(BattleCardBase card, List<BattleCardBase> targetCards, CardBasePrm.ClanType clan, CardBasePrm.TribeInfo tribe)
        {
            LitJson.JsonData jsonData = new LitJson.JsonData();
            jsonData[((int)Key.ReplayOperationType).ToString()] = 60;
            jsonData[((int)Key.IsPlayer).ToString()] = ((!card.IsPlayer) ? 0 : 1);
            jsonData[((int)Key.OwnerCardName).ToString()] = card.GetName();
            jsonData[((int)Key.ClanType).ToString()] = (int)clan;
            // Tribe info is written only when the tribe list is non-null; an empty but non-null
            // list still writes an empty array.
            if (tribe.TribeTypeList != null)
            {
                LitJson.JsonData tribeInfo = new LitJson.JsonData();
                LitJson.JsonData tribeTypes = new LitJson.JsonData();
                tribeTypes.SetJsonType(JsonType.Array);
                for (int j = 0; j < tribe.TribeTypeList.Count; j++)
                {
                    tribeTypes.Add((int)tribe.TribeTypeList.ElementAt(j));
                }
                tribeInfo[((int)Key.TribeChangeType).ToString()] = (int)tribe.ChangeType;
                tribeInfo[((int)Key.TribeTypeList).ToString()] = tribeTypes;
                jsonData[((int)Key.TribeInfo).ToString()] = tribeInfo;
            }
            LitJson.JsonData targetCardNames = new LitJson.JsonData();
            targetCardNames.SetJsonType(JsonType.Array);
            for (int k = 0; k < targetCards.Count; k++)
            {
                targetCardNames.Add(targetCards[k].GetName());
            }
            jsonData[((int)Key.TargetCardNameList).ToString()] = targetCardNames;
            SetEffectData(jsonData);
            _currentOperationJsonData.Add(jsonData);
        }

        /// <summary>
        /// Builds a type 61 operation naming the target cards, and records nothing at all for an
        /// empty list.
        /// </summary>
        public void RecordChangeUnionBurstAndSkyboundArt(List<BattleCardBase> targetCards)
        {
            if (targetCards.Count == 0)
            {
                return;
            }
            LitJson.JsonData jsonData = new LitJson.JsonData();
            jsonData[((int)Key.ReplayOperationType).ToString()] = 61;
            LitJson.JsonData targetCardNames = new LitJson.JsonData();
            targetCardNames.SetJsonType(JsonType.Array);
            for (int i = 0; i < targetCards.Count; i++)
            {
                targetCardNames.Add(targetCards[i].GetName());
            }
            jsonData[((int)Key.TargetCardNameList).ToString()] = targetCardNames;
            _currentOperationJsonData.Add(jsonData);
        }

        /// <summary>
        /// Builds a type 62 operation holding only the side flag.
        /// </summary>
        public void RecordShowRepeatSkillEffect(bool isSelf)
        {
            LitJson.JsonData jsonData = new LitJson.JsonData();
            jsonData[((int)Key.ReplayOperationType).ToString()] = 62;
            jsonData[((int)Key.IsPlayer).ToString()] = ((!isSelf) ? 0 : 1);
            _currentOperationJsonData.Add(jsonData);
        }

        /// <summary>
        /// Builds a type 63 operation. It takes a staged effect if one exists and is appended
        /// either way.
        /// </summary>
        public void RecordGiveCantActivateFanfare(BattleCardBase ownerCard, List<BattleCardBase> targetCards)
        {
            LitJson.JsonData jsonData = new LitJson.JsonData();
            jsonData[((int)Key.ReplayOperationType).ToString()] = 63;
            jsonData[((int)Key.IsPlayer).ToString()] = ((!ownerCard.IsPlayer) ? 0 : 1);
            jsonData[((int)Key.OwnerCardName).ToString()] = ownerCard.GetName();
            LitJson.JsonData targetCardNames = new LitJson.JsonData();
            targetCardNames.SetJsonType(JsonType.Array);
            for (int i = 0; i < targetCards.Count; i++)
            {
                targetCardNames.Add(targetCards[i].GetName());
            }
            jsonData[((int)Key.TargetCardNameList).ToString()] = targetCardNames;
            SetEffectData(jsonData);
            _currentOperationJsonData.Add(jsonData);
        }

        /// <summary>
        /// Builds a type 64 operation without calling SetEffectData, so any staged effect stays for
        /// a later operation.
        /// </summary>
        public void RecordDepriveCantActivateFanfare(BattleCardBase ownerCard, List<BattleCardBase> targetCards)
        {
            LitJson.JsonData jsonData = new LitJson.JsonData();
            jsonData[((int)Key.ReplayOperationType).ToString()] = 64;
            jsonData[((int)Key.IsPlayer).ToString()] = ((!ownerCard.IsPlayer) ? 0 : 1);
            jsonData[((int)Key.OwnerCardName).ToString()] = ownerCard.GetName();
            LitJson.JsonData targetCardNames = new LitJson.JsonData();
            targetCardNames.SetJsonType(JsonType.Array);
            for (int i = 0; i < targetCards.Count; i++)
            {
                targetCardNames.Add(targetCards[i].GetName());
            }
            jsonData[((int)Key.TargetCardNameList).ToString()] = targetCardNames;
            _currentOperationJsonData.Add(jsonData);
        }

        /// <summary>
        /// Builds a type 65 operation. As with type 63, it takes a staged effect when present and
        /// is appended either way.
        /// </summary>
        public void RecordLoseSkill(BattleCardBase ownerCard, List<BattleCardBase> targetCards)
        {
            LitJson.JsonData jsonData = new LitJson.JsonData();
            jsonData[((int)Key.ReplayOperationType).ToString()] = 65;
            jsonData[((int)Key.IsPlayer).ToString()] = ((!ownerCard.IsPlayer) ? 0 : 1);
            jsonData[((int)Key.OwnerCardName).ToString()] = ownerCard.GetName();
            LitJson.JsonData targetCardNames = new LitJson.JsonData();
            targetCardNames.SetJsonType(JsonType.Array);
            for (int i = 0; i < targetCards.Count; i++)
            {
                targetCardNames.Add(targetCards[i].GetName());
            }
            jsonData[((int)Key.TargetCardNameList).ToString()] = targetCardNames;
            SetEffectData(jsonData);
            _currentOperationJsonData.Add(jsonData);
        }

        /// <summary>
        /// Records a type 66 snapshot of hand playability: full info for the player's hand cards
        /// and reduced info for the enemy's fused hand cards. Mid-turn it also updates the info of
        /// cards just added to the hand.
        /// </summary>
        private void RecordPlayability(BattlePlayerBase player, BattlePlayerBase enemy)
        {
            LitJson.JsonData jsonData = new LitJson.JsonData();
            jsonData[((int)Key.ReplayOperationType).ToString()] = 66;
            LitJson.JsonData cardInfoList = new LitJson.JsonData();
            cardInfoList.SetJsonType(JsonType.Array);
            for (int i = 0; i < player.HandCardList.Count; i++)
            {
                // At turn start every player hand card is included. Otherwise cards whose index is
                // in _addToHandCardIndex are skipped here, because the loop further down updates
                // their existing info entries.
                if (_isTurnStart || !_addToHandCardIndex.Contains(player.HandCardList[i].Index))
                {
                    BattleCardView battleCardView = player.HandCardList[i].BattleCardView;
                    LitJson.JsonData playerCardInfo = new LitJson.JsonData();
                    playerCardInfo[((int)Key.CardIndex).ToString()] = player.HandCardList[i].Index;
                    playerCardInfo[((int)Key.IsPlayer).ToString()] = 1;
                    playerCardInfo[((int)Key.HandCardFrameEffectType).ToString()] = (int)player.HandCardList[i].GetHandCardFrameEffectType(true);
                    // Stored as 1 when Movable returns true with these arguments, else 0.
                    playerCardInfo[((int)Key.IsPlayable).ToString()] = ((!player.HandCardList[i].Movable(true, false, BattleCardBase.CHECK_CONDITION_MUTATIONSKILL_TYPE.NONE, true)) ? 0 : 1);
                    RecordSkillDescriptionValueListText(player.HandCardList[i], playerCardInfo, true, false, null);
                    RecordUnionBurstAndSkyboundArt(player.HandCardList[i], playerCardInfo);
                    // Detail info is written only when it has keys, so an empty detail object
                    // never appears in the entry.
                    LitJson.JsonData detailInfo = CreateDetailInfo(player.BattleMgr.DetailMgr.DetailPanelControl, player.HandCardList[i], false);
                    if (detailInfo.Keys.Count > 0)
                    {
                        playerCardInfo[((int)Key.DetailInfo).ToString()] = detailInfo;
                    }
                    cardInfoList.Add(playerCardInfo);
                }
            }
            for (int j = 0; j < enemy.HandCardList.Count; j++)
            {
                // Only enemy hand cards that appear in the log manager's enemy fusion list are
                // recorded. They get index, side and skill description text, but no playability or
                // frame data.
                if (BattleLogManager.GetInstance().EnemyFusionCard.Any((BattleCardBase c) => c.Index == enemy.HandCardList[j].Index))
                {
                    BattleCardView battleCardView = enemy.HandCardList[j].BattleCardView;
                    LitJson.JsonData enemyCardInfo = new LitJson.JsonData();
                    enemyCardInfo[((int)Key.CardIndex).ToString()] = enemy.HandCardList[j].Index;
                    enemyCardInfo[((int)Key.IsPlayer).ToString()] = 0;
                    RecordSkillDescriptionValueListText(enemy.HandCardList[j], enemyCardInfo, true, false, null);
                    cardInfoList.Add(enemyCardInfo);
                }
            }
            jsonData[((int)Key.CardInfoList).ToString()] = cardInfoList;
            // The flag is 1 only when _isImmediate is set and _isCompSelect is not.
            jsonData[((int)Key.IsPlayabilityWithTaskActionRegion).ToString()] = ((!_isImmediate || _isCompSelect) ? 0 : 1);
            if (_latestEvolveData != null)
            {
                // The latest evolve entry shares the same card info array object, not a copy.
                // Later edits to cardInfoList therefore show in both places.
                _latestEvolveData[((int)Key.CardInfoList).ToString()] = cardInfoList;
            }
            // Mid-turn, the entries kept for cards just added to the hand are updated in place,
            // matched by card index. They get the same fields as the first loop except the
            // burst/skybound data, and their side comes from the card, not a fixed 1.
            if (!_isTurnStart && _latestAddToHandCardInfoList.Count > 0)
            {
                for (int k = 0; k < player.HandCardList.Count; k++)
                {
                    // The stored index is read through ToString and Convert.ToInt32, so the match
                    // works whether it was saved as a number or as text.
                    LitJson.JsonData addedCardInfo = _latestAddToHandCardInfoList.FirstOrDefault((JsonData d) => Convert.ToInt32(d[((int)Key.CardIndex).ToString()].ToString()) == player.HandCardList[k].Index);
                    if (addedCardInfo != null)
                    {
                        addedCardInfo[((int)Key.IsPlayer).ToString()] = ((!player.HandCardList[k].IsPlayer) ? 0 : 1);
                        addedCardInfo[((int)Key.HandCardFrameEffectType).ToString()] = (int)player.HandCardList[k].GetHandCardFrameEffectType(true);
                        addedCardInfo[((int)Key.IsPlayable).ToString()] = ((!player.HandCardList[k].Movable(true, false, BattleCardBase.CHECK_CONDITION_MUTATIONSKILL_TYPE.NONE, true)) ? 0 : 1);
                        RecordSkillDescriptionValueListText(player.HandCardList[k], addedCardInfo, true, false, null);
                        LitJson.JsonData detailInfo = CreateDetailInfo(player.BattleMgr.DetailMgr.DetailPanelControl, player.HandCardList[k], false);
                        if (detailInfo.Keys.Count > 0)
                        {
                            addedCardInfo[((int)Key.DetailInfo).ToString()] = detailInfo;
                        }
                    }
                }
            }
            // When a composite selection is pending, the entry is inserted right after it instead
            // of being appended.
            if (_latestCompSelectData != null)
            {
                // If the composite-selection entry is no longer in the list, IndexOf returns -1
                // and the new entry is inserted at the front.
                int index = _currentOperationJsonData.IndexOf(_latestCompSelectData);
                _currentOperationJsonData.Insert(index + 1, jsonData);
                return;
            }
            _currentOperationJsonData.Add(jsonData);
        }

        /// <summary>
        /// Builds a type 77 operation that records whether any choice-brave card can be played. It
        /// uses the same task-region flag and the same placement after a pending composite
        /// selection as RecordPlayability.
        /// </summary>
        private void RecordChoiceBraveButton(BattlePlayerBase player)
        {
            LitJson.JsonData jsonData = new LitJson.JsonData();
            jsonData[((int)Key.ReplayOperationType).ToString()] = 77;
            jsonData[((int)Key.IsPlayable).ToString()] = ((!player.CanPlayAnyChoiceBraveCard) ? 0 : 1);
            jsonData[((int)Key.IsPlayabilityWithTaskActionRegion).ToString()] = ((!_isImmediate || _isCompSelect) ? 0 : 1);
            // When a composite selection is pending, the entry is inserted right after it instead
            // of being appended.
            if (_latestCompSelectData != null)
            {
                // As in RecordPlayability, a selection entry missing from the list makes IndexOf
                // return -1 and puts this entry at the front.
                int index = _currentOperationJsonData.IndexOf(_latestCompSelectData);
                _currentOperationJsonData.Insert(index + 1, jsonData);
                return;
            }
            _currentOperationJsonData.Add(jsonData);
        }
    }
}

/*
 * Turns card-movement and skill events in a network battle into JSON command entries and appends
 * them to _currentOperationJsonData, a list that other members of the class own. Most Record
 * methods add one self-contained entry. RecordDestroy, RecordBanish and RecordReturn instead try
 * to attach their card to the latest entry returned by GetLatestJsonData. RecordDestroy and
 * RecordBanish queue the card when that entry does not match, while RecordReturn then records
 * nothing. Skill side logs flow into the innermost open skill-start entry, and entries opened
 * after RecordStartLeaveCard are merged into the next destroy, banish or return target. Cards
 * reaching the player's hand are mirrored in _addToHandCardIndex and _latestAddToHandCardInfoList.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Wizard.Battle;

namespace Wizard.Battle.Replay
{
    public partial class NetworkBattleReplayOperationRecorder 
    {
        /// <summary>
        /// Appends one entry with the PP amount, the side as 1 or 0 and the source card's name. The
        /// amount is not checked, so zero or negative counts are written as given.
        /// </summary>
        public void RecordAddPp(int addPpCount, bool isSelf, BattleCardBase card)
        {
            JsonData numberJsonData = new JsonData();
            numberJsonData[BattleReplayDefine.ReplayCommand.Command.ToString()] =
                GameDefine.RPL_COMMAND_NETWORK_BATTLE_ADD_PP;
            numberJsonData[BattleReplayDefine.ReplayCommand.AddPp.ToString()] = addPpCount;
            numberJsonData[BattleReplayDefine.ReplayCommand.IsSelf.ToString()] = isSelf ? 1 : 0;
            numberJsonData[BattleReplayDefine.ReplayCommand.CardName.ToString()] = card.GetName();
            _currentOperationJsonData.Add(numberJsonData);
        }

        /// <summary>
        /// Same shape as RecordAddPp, but with the add-BP command id and the amount stored under
        /// the AddBp key.
        /// </summary>
        public void RecordAddBp(int addBpCount, bool isSelf, BattleCardBase card)
        {
            JsonData numberJsonData = new JsonData();
            numberJsonData[BattleReplayDefine.ReplayCommand.Command.ToString()] =
                GameDefine.RPL_COMMAND_NETWORK_BATTLE_ADD_BP;
            numberJsonData[BattleReplayDefine.ReplayCommand.AddBp.ToString()] = addBpCount;
            numberJsonData[BattleReplayDefine.ReplayCommand.IsSelf.ToString()] = isSelf ? 1 : 0;
            numberJsonData[BattleReplayDefine.ReplayCommand.CardName.ToString()] = card.GetName();
            _currentOperationJsonData.Add(numberJsonData);
        }

        /// <summary>
        /// One method serves both directions: isAdd only chooses the command id, and epCount is
        /// written unchanged under ModEp either way, so removals carry the positive count too.
        /// </summary>
        public void RecordEpModifier(BattleCardBase card, int epCount, bool isSelf, bool isAdd)
        {
            JsonData numberJsonData = new JsonData();
            if (isAdd)
            {
                numberJsonData[BattleReplayDefine.ReplayCommand.Command.ToString()] =
                    GameDefine.RPL_COMMAND_NETWORK_BATTLE_ADD_EP_MODIFIER;
            }
            else
            {
                numberJsonData[BattleReplayDefine.ReplayCommand.Command.ToString()] =
                    GameDefine.RPL_COMMAND_NETWORK_BATTLE_REMOVE_EP_MODIFIER;
            }
            numberJsonData[BattleReplayDefine.ReplayCommand.ModEp.ToString()] = epCount;
            numberJsonData[BattleReplayDefine.ReplayCommand.IsSelf.ToString()] = isSelf ? 1 : 0;
            numberJsonData[BattleReplayDefine.ReplayCommand.CardName.ToString()] = card.GetName();
            _currentOperationJsonData.Add(numberJsonData);
        }

        /// <summary>
        /// Builds one draw entry for a single player's batch of drawn cards. It also updates hand
        /// tracking and the per-side deck-count snapshot, so it must run after the cards have
        /// entered the player's DeckCardList state it should capture.
        /// </summary>
        public void RecordDrawCard(int beforeTurnDrawCardsCount, int turnDrawCardsCount,
            List<BattleCardBase> drawCards, BattlePlayerBase player, bool isOpenDrawSkill)
        {
            JsonData numberJsonData = new JsonData();
            numberJsonData[BattleReplayDefine.ReplayCommand.Command.ToString()] =
                GameDefine.RPL_COMMAND_NETWORK_BATTLE_DRAW_CARD;
            numberJsonData[BattleReplayDefine.ReplayCommand.IsSelf.ToString()] = player.IsPlayer ? 1 : 0;
            bool hasOnWhenDrawSkill = drawCards.Any(c => c.Skills.Any(s => s.OnWhenDraw != 0));
            // Because this test also requires OnWhenDraw != 0, IsOpen below is 1 only for an enemy
            // draw that contains a card with an on-draw skill carrying an open-card preprocess.
            // Draws by the player always write 0.
            bool hasDrawOpenPreprocess = drawCards.Any(c => c.Skills.Any(s => s.OnWhenDraw != 0 &&
                s.PreprocessList.Any(p => p is SkillPreprocessOpenCard)));
            numberJsonData[BattleReplayDefine.ReplayCommand.IsOpen.ToString()] =
                (!player.IsPlayer && hasOnWhenDrawSkill && hasDrawOpenPreprocess) ? 1 : 0;
            numberJsonData[BattleReplayDefine.ReplayCommand.IsOpenDrawSkill.ToString()] =
                isOpenDrawSkill ? 1 : 0;

            // A zero count leaves CardList as an empty array, while the entry and deck snapshot
            // are still recorded.
            var drawCardNum = drawCards.Count();

            JsonData cardJsonData = new JsonData();
            cardJsonData.SetJsonType(JsonType.Array);
            for (int i = 0; i < drawCardNum; i++)
            {
                JsonData jsonData = new JsonData();
                // The player's own draws, and enemy draws while the draw skill is open, get full
                // card info from CreateCardInfo. Other enemy draws get only Index plus
                // skill-description text, so the card id of a hidden enemy draw is not written.
                if (player.IsPlayer || (!player.IsPlayer && isOpenDrawSkill))
                {
                    jsonData = CreateCardInfo(drawCards[i], true, false, false, true);
                }
                else
                {
                    jsonData[BattleReplayDefine.CardInfoKey.Index.ToString()] = drawCards[i].Index;
                    RecordSkillDescriptionValueListText(drawCards[i], jsonData, true);
                }

                cardJsonData.Add(jsonData);

                // The check uses the drawn card's own IsPlayer, not the player argument. The same
                // jsonData object goes into both CardList and _latestAddToHandCardInfoList, so a
                // later edit through either reference shows in both.
                if (drawCards[i].IsPlayer)
                {
                    _addToHandCardIndex.Add(drawCards[i].Index);
                    _latestAddToHandCardInfoList.Add(jsonData);
                }
            }

            numberJsonData[BattleReplayDefine.ReplayCommand.CardList.ToString()] = cardJsonData;

            // The deck size is read at call time and stored per side, overwriting the previous
            // snapshot for that side only.
            if (player.IsPlayer)
            {
                _lastPlayerDrewDeckCount = player.DeckCardList.Count;
            }
            else
            {
                _lastEnemyDrewDeckCount = player.DeckCardList.Count;
            }

            _currentOperationJsonData.Add(numberJsonData);
        }

        /// <summary>
        /// Unlike RecordDrawCard, the side and the open and reserve flags come from the caller, and
        /// every token writes its CardId whatever the side.
        /// </summary>
        public void RecordTokenDrawCard(BattleCardBase card, List<BattleCardBase> tokenCards, List<BattleCardBase> targets,
            bool isSelf, bool isOpen, bool isReserved)
        {
            JsonData numberJsonData = new JsonData();
            numberJsonData[BattleReplayDefine.ReplayCommand.Command.ToString()] =
                GameDefine.RPL_COMMAND_NETWORK_BATTLE_TOKEN_DRAW_CARD;
            numberJsonData[BattleReplayDefine.ReplayCommand.IsSelf.ToString()] = isSelf ? 1 : 0;
            numberJsonData[BattleReplayDefine.ReplayCommand.IsOpen.ToString()] = isOpen ? 1 : 0;
            numberJsonData[BattleReplayDefine.ReplayCommand.IsReserve.ToString()] = isReserved ? 1 : 0;
            numberJsonData[BattleReplayDefine.ReplayCommand.CardName.ToString()] = card.GetName();

            var drawCardNum = tokenCards.Count();

            JsonData cardJsonData = new JsonData();
            cardJsonData.SetJsonType(JsonType.Array);
            // Token hand tracking mirrors RecordDrawCard. Only tokens whose own IsPlayer is true
            // are added, sharing the jsonData object with CardList.
            for (int i = 0; i < drawCardNum; i++)
            {
                JsonData jsonData = new JsonData();
                jsonData[BattleReplayDefine.CardInfoKey.CardId.ToString()] = tokenCards[i].CardId;
                jsonData[BattleReplayDefine.CardInfoKey.Index.ToString()] = tokenCards[i].Index;
                RecordSkillDescriptionValueListText(tokenCards[i], jsonData, true);
                cardJsonData.Add(jsonData);

                if (tokenCards[i].IsPlayer)
                {
                    _addToHandCardIndex.Add(tokenCards[i].Index);
                    _latestAddToHandCardInfoList.Add(jsonData);
                }
            }

            numberJsonData[BattleReplayDefine.ReplayCommand.CardList.ToString()] = cardJsonData;

            JsonData targetJsonData = new JsonData();
            targetJsonData.SetJsonType(JsonType.Array);
            for (int i = 0; i < targets.Count; i++)
            {
                // Integer division truncates toward zero, so only indices strictly between
                // -100000000 and 100000000 are kept. For example, 42 / 100000000 is 0 and is kept,
                // while 100000005 / 100000000 is 1 and is dropped.
                if (targets[i].Index / 100000000 == 0)
                {
                    targetJsonData.Add(targets[i].Index);
                }
            }

            numberJsonData[BattleReplayDefine.ReplayCommand.TargetId.ToString()] = targetJsonData;

            // Effect data is set on the entry before it joins the operation list.
            SetEffectData(numberJsonData);
            _currentOperationJsonData.Add(numberJsonData);
        }

        /// <summary>
        /// Same card-list shape as RecordTokenDrawCard, but with no targets, no effect data and no
        /// hand tracking, because the created cards are recorded without being added to
        /// _addToHandCardIndex.
        /// </summary>
        public void RecordCreateReservedCard(BattleCardBase card, List<BattleCardBase> tokenCards, bool isSelf)
        {
            JsonData numberJsonData = new JsonData();
            numberJsonData[BattleReplayDefine.ReplayCommand.Command.ToString()] =
                GameDefine.RPL_COMMAND_NETWORK_CREATE_RESERVATION_CARD;
            numberJsonData[BattleReplayDefine.ReplayCommand.IsSelf.ToString()] = isSelf ? 1 : 0;
            numberJsonData[BattleReplayDefine.ReplayCommand.CardName.ToString()] = card.GetName();

            var drawCardNum = tokenCards.Count();

            JsonData cardJsonData = new JsonData();
            cardJsonData.SetJsonType(JsonType.Array);
            for (int i = 0; i < drawCardNum; i++)
            {
                JsonData jsonData = new JsonData();
                jsonData[BattleReplayDefine.CardInfoKey.CardId.ToString()] = tokenCards[i].CardId;
                jsonData[BattleReplayDefine.CardInfoKey.Index.ToString()] = tokenCards[i].Index;
                RecordSkillDescriptionValueListText(tokenCards[i], jsonData, true);
                cardJsonData.Add(jsonData);
            }
            numberJsonData[BattleReplayDefine.ReplayCommand.CardList.ToString()] = cardJsonData;
            _currentOperationJsonData.Add(numberJsonData);
        }

        /// <summary>
        /// isChange is stored under the IsOverride key. Each added card contributes its id, index
        /// and skill-description text in addCards order, and an empty list gives an empty array.
        /// </summary>
        public void RecordUpdateDeck(BattleCardBase card, List<BattleCardBase> addCards, bool isSelf, bool isChange, bool isOpen)
        {
            JsonData numberJsonData = new JsonData();
            numberJsonData[BattleReplayDefine.ReplayCommand.Command.ToString()] =
                GameDefine.RPL_COMMAND_NETWORK_UPDATE_DECK;
            numberJsonData[BattleReplayDefine.ReplayCommand.IsSelf.ToString()] = isSelf ? 1 : 0;
            numberJsonData[BattleReplayDefine.ReplayCommand.CardName.ToString()] = card.GetName();
            numberJsonData[BattleReplayDefine.ReplayCommand.IsOverride.ToString()] = isChange ? 1 : 0;
            numberJsonData[BattleReplayDefine.ReplayCommand.IsOpen.ToString()] = isOpen ? 1 : 0;

            var addCardNum = addCards.Count();
            JsonData cardJsonData = new JsonData();
            cardJsonData.SetJsonType(JsonType.Array);
            for (int i = 0; i < addCardNum; i++)
            {
                JsonData jsonData = new JsonData();
                jsonData[BattleReplayDefine.CardInfoKey.CardId.ToString()] = addCards[i].CardId;
                jsonData[BattleReplayDefine.CardInfoKey.Index.ToString()] = addCards[i].Index;
                RecordSkillDescriptionValueListText(addCards[i], jsonData, true);
                cardJsonData.Add(jsonData);
            }

            numberJsonData[BattleReplayDefine.ReplayCommand.CardList.ToString()] = cardJsonData;
            _currentOperationJsonData.Add(numberJsonData);
        }

        /// <summary>
        /// Records an index swap, then rewrites the labels already in the battle log so they follow
        /// the swap.
        /// </summary>
        public void RecordIndexChange(int addTargetIndex, int changeTargetIndex, bool isSelf)
        {
            JsonData numberJsonData = new JsonData();
            numberJsonData[BattleReplayDefine.ReplayCommand.Command.ToString()] =
                GameDefine.RPL_COMMAND_NETWORK_BATTLE_INDEX_CHANGE;
            numberJsonData[BattleReplayDefine.ReplayCommand.IsSelf.ToString()] = isSelf ? 1 : 0;

            // AddTargetId always holds exactly two items, the old index first and the new index
            // second.
            JsonData jsonData = new JsonData();
            jsonData.SetJsonType(JsonType.Array);
            jsonData.Add(addTargetIndex);
            jsonData.Add(changeTargetIndex);
            numberJsonData[BattleReplayDefine.ReplayCommand.AddTargetId.ToString()] = jsonData;
            _currentOperationJsonData.Add(numberJsonData);

            var indexKey = BattleReplayDefine.ReplayCommand.CardIndexText.ToString();
            // Labels are "p" plus the index for the player and "E" plus the index for the enemy.
            // These must match the format used in the CardIndexText values being compared.
            string beforeText = (isSelf ? "p" : "E") + addTargetIndex;
            string afterText = (isSelf ? "p" : "E") + changeTargetIndex;
            // Every log entry labelled with either index gets the other label. For example, with
            // isSelf true, 3 and 7, "p3" becomes "p7" and "p7" becomes "p3". The else-if keeps a
            // just-rewritten entry from being tested again in the same pass.
            for (int i = 0; i < _currentBattleLogJsonDataList.Count; i++)
            {
                if (_currentBattleLogJsonDataList[i][indexKey].ToString() == beforeText)
                {
                    _currentBattleLogJsonDataList[i][indexKey] = afterText;
                }
                else if (_currentBattleLogJsonDataList[i][indexKey].ToString() == afterText)
                {
                    _currentBattleLogJsonDataList[i][indexKey] = beforeText;
                }
            }
        }

        /// <summary>
        /// The side and name come from the source card. cardId is the single form every target
        /// turns into.
        /// </summary>
        public void RecordMetamorphose(BattleCardBase card, List<BattleCardBase> targets, int cardId)
        {
            JsonData numberJsonData = new JsonData();
            numberJsonData[BattleReplayDefine.ReplayCommand.Command.ToString()] =
                GameDefine.RPL_COMMAND_NETWORK_BATTLE_METAMORPHOSE;
            numberJsonData[BattleReplayDefine.ReplayCommand.IsSelf.ToString()] = card.IsPlayer ? 1 : 0;
            numberJsonData[BattleReplayDefine.ReplayCommand.CardName.ToString()] = card.GetName();

            var targetNum = targets.Count();

            JsonData cardJsonData = new JsonData();
            cardJsonData.SetJsonType(JsonType.Array);
            JsonData cardIdJsonData = new JsonData();
            cardIdJsonData.SetJsonType(JsonType.Array);
            // CardIds repeats the same cardId once per target, so it stays the same length as
            // TargetNames. For example, three targets and id X give [X, X, X].
            for (int i = 0; i < targetNum; i++)
            {
                cardJsonData.Add(targets[i].GetName());
                cardIdJsonData.Add(cardId);
            }

            numberJsonData[BattleReplayDefine.ReplayCommand.TargetNames.ToString()] = cardJsonData;
            numberJsonData[BattleReplayDefine.ReplayCommand.CardIds.ToString()] = cardIdJsonData;
            _currentOperationJsonData.Add(numberJsonData);
        }

        /// <summary>
        /// The side and card name come from the skill's owner and player, not from target. Only the
        /// target's index is stored, as a one-item TargetId array.
        /// </summary>
        public void RecordGeton(BattleCardBase target, SkillBase skill)
        {
            JsonData numberJsonData = new JsonData();
            numberJsonData[BattleReplayDefine.ReplayCommand.Command.ToString()] =
                GameDefine.RPL_COMMAND_NETWORK_BATTLE_GETON;
            numberJsonData[BattleReplayDefine.ReplayCommand.IsSelf.ToString()] = skill.SkillPrm.selfBattlePlayer.IsPlayer ? 1 : 0;
            numberJsonData[BattleReplayDefine.ReplayCommand.CardName.ToString()] = skill.SkillPrm.ownerCard.GetName();
            JsonData jsonData = new JsonData();
            jsonData.SetJsonType(JsonType.Array);
            jsonData.Add(target.Index);
            numberJsonData[BattleReplayDefine.ReplayCommand.TargetId.ToString()] = jsonData;
            _currentOperationJsonData.Add(numberJsonData);
        }

        /// <summary>
        /// Like RecordGeton, the side and name are taken from the skill's parameters.
        /// </summary>
        public void RecordGetoff(List<BattleCardBase> summonCards, List<BattleCardBase> overflowCards, SkillBase skill)
        {
            JsonData numberJsonData = new JsonData();
            numberJsonData[BattleReplayDefine.ReplayCommand.Command.ToString()] =
                GameDefine.RPL_COMMAND_NETWORK_BATTLE_GETOFF;
            numberJsonData[BattleReplayDefine.ReplayCommand.IsSelf.ToString()] = skill.SkillPrm.selfBattlePlayer.IsPlayer ? 1 : 0;
            numberJsonData[BattleReplayDefine.ReplayCommand.CardName.ToString()] = skill.SkillPrm.ownerCard.GetName();

            var summonNum = summonCards.Count();
            JsonData cardJsonData = new JsonData();
            cardJsonData.SetJsonType(JsonType.Array);
            for (int i = 0; i < summonNum; i++)
            {
                JsonData jsonData = new JsonData();
                jsonData[BattleReplayDefine.CardInfoKey.CardId.ToString()] = summonCards[i].CardId;
                jsonData[BattleReplayDefine.CardInfoKey.Index.ToString()] = summonCards[i].Index;
                RecordSkillDescriptionValueListText(summonCards[i], jsonData, true);
                cardJsonData.Add(jsonData);
            }
            var overflowNum = overflowCards.Count();
            // Overflow cards are appended after all summon cards in the same CardList. They are
            // told apart only by the HasOverFlow key, which summon items lack entirely.
            for (int i = 0; i < overflowNum; i++)
            {
                JsonData jsonData = new JsonData();
                jsonData[BattleReplayDefine.CardInfoKey.CardId.ToString()] = overflowCards[i].CardId;
                jsonData[BattleReplayDefine.CardInfoKey.Index.ToString()] = overflowCards[i].Index;
                RecordSkillDescriptionValueListText(overflowCards[i], jsonData, true);
                jsonData[BattleReplayDefine.ReplayCommand.HasOverFlow.ToString()] = 1;
                cardJsonData.Add(jsonData);
            }

            numberJsonData[BattleReplayDefine.ReplayCommand.CardList.ToString()] = cardJsonData;
            _currentOperationJsonData.Add(numberJsonData);
        }

        /// <summary>
        /// The side follows uniteCard's player, and the name follows ownerCard. Targets are listed
        /// by name only, while the resulting uniteCard is given as one-item index and id arrays.
        /// </summary>
        public void RecordUnite(BattleCardBase ownerCard, List<BattleCardBase> targets, BattleCardBase uniteCard)
        {
            JsonData numberJsonData = new JsonData();
            numberJsonData[BattleReplayDefine.ReplayCommand.Command.ToString()] =
                GameDefine.RPL_COMMAND_NETWORK_BATTLE_UNITE;
            numberJsonData[BattleReplayDefine.ReplayCommand.IsSelf.ToString()] = uniteCard.SelfBattlePlayer.IsPlayer ? 1 : 0;
            numberJsonData[BattleReplayDefine.ReplayCommand.CardName.ToString()] = ownerCard.GetName();

            var targetNum = targets.Count();

            JsonData cardJsonData = new JsonData();
            cardJsonData.SetJsonType(JsonType.Array);
            for (var i = 0; i < targetNum; i++)
            {
                cardJsonData.Add(targets[i].GetName());
            }

            numberJsonData[BattleReplayDefine.ReplayCommand.TargetNames.ToString()] = cardJsonData;

            JsonData targetIdJsonData = new JsonData();
            targetIdJsonData.SetJsonType(JsonType.Array);
            targetIdJsonData.Add(uniteCard.Index);
            numberJsonData[BattleReplayDefine.ReplayCommand.AddTargetId.ToString()] = targetIdJsonData;

            JsonData cardIdJsonData = new JsonData();
            cardIdJsonData.SetJsonType(JsonType.Array);
            cardIdJsonData.Add(uniteCard.CardId);
            numberJsonData[BattleReplayDefine.ReplayCommand.CardIds.ToString()] = cardIdJsonData;
            // Effect data is set before the entry is appended, as in RecordTokenDrawCard.
            SetEffectData(numberJsonData);
            _currentOperationJsonData.Add(numberJsonData);
        }

        public void RecordOpenCard(BattleCardBase card)
        {
            JsonData numberJsonData = new JsonData();
            numberJsonData[BattleReplayDefine.ReplayCommand.Command.ToString()] =
                GameDefine.RPL_COMMAND_NETWORK_BATTLE_OPEN_CARD;
            // Full card info is always written here, with no hiding for the enemy side.
            numberJsonData[BattleReplayDefine.ReplayCommand.CardInfo.ToString()] = CreateCardInfo(card, true, false, false, true);
            numberJsonData[BattleReplayDefine.ReplayCommand.IsSelf.ToString()] =
                card.SelfBattlePlayer.IsPlayer ? 1 : 0;
            // HasOverFlow is 1 only when the card compares equal to its own LastDrawOpenCard, and
            // 0 otherwise.
            numberJsonData[BattleReplayDefine.ReplayCommand.HasOverFlow.ToString()] =
                (card == card.LastDrawOpenCard) ? 1 : 0;

            _currentOperationJsonData.Add(numberJsonData);
        }

        /// <summary>
        /// Only names are recorded, with no side flag or indices. An empty list gives an empty
        /// TargetNames array.
        /// </summary>
        public void RecordDiscard(List<BattleCardBase> targets)
        {
            JsonData numberJsonData = new JsonData();
            numberJsonData[BattleReplayDefine.ReplayCommand.Command.ToString()] =
                GameDefine.RPL_COMMAND_NETWORK_BATTLE_DISCARD;
            JsonData targetJsonData = new JsonData();
            targetJsonData.SetJsonType(JsonType.Array);
            var targetNum = targets.Count();
            for (var i = 0; i < targetNum; i++)
            {
                targetJsonData.Add(targets[i].GetName());
            }

            numberJsonData[BattleReplayDefine.ReplayCommand.TargetNames.ToString()] = targetJsonData;
            _currentOperationJsonData.Add(numberJsonData);
        }

        /// <summary>
        /// This entry is one of the commands that later RecordDestroy and RecordBanish calls attach
        /// to. RecordBanish reads the IsOpen value written here to decide whether to add full card
        /// info.
        /// </summary>
        public void RecordSkillDestroyOrBanish(BattleCardBase card, bool isBurialRite, bool isOpen)
        {
            JsonData numberJsonData = new JsonData();
            numberJsonData[BattleReplayDefine.ReplayCommand.Command.ToString()] =
                GameDefine.RPL_COMMAND_NETWORK_BATTLE_SKILL_DESTROY_OR_BANISH;
            numberJsonData[BattleReplayDefine.ReplayCommand.IsSelf.ToString()] = card.IsPlayer ? 1 : 0;
            numberJsonData[BattleReplayDefine.ReplayCommand.CardName.ToString()] = card.GetName();
            numberJsonData[BattleReplayDefine.ReplayCommand.IsBurialRite.ToString()] = isBurialRite ? 1 : 0;
            numberJsonData[BattleReplayDefine.ReplayCommand.IsOpen.ToString()] = isOpen ? 1 : 0;
            _currentOperationJsonData.Add(numberJsonData);
        }

        /// <summary>
        /// Opens the window in which RecordSkillProcessStart also queues its entries for merging.
        /// Each of RecordDestroy, RecordBanish and RecordReturn closes it again.
        /// </summary>
        public void RecordStartLeaveCard()
        {
            _isDuaringLeaveCard = true;
        }

        /// <summary>
        /// If the latest entry is command 18, a skill damage (26), a skill destroy or banish, or a skill return, the
        /// destroyed card is added to that entry. Otherwise it is queued in the destroy list. Class
        /// cards always go to the queue.
        /// </summary>
        public void RecordDestroy(BattleCardBase target)
        {
            // The flag is cleared first, so skill starts after this call are no longer queued,
            // even if the card falls through to the queue below.
            _isDuaringLeaveCard = false;
            var latestJsonData = GetLatestJsonData();
            if (latestJsonData != null && !target.IsClass)
            {
                var latestJsonDataId = latestJsonData[BattleReplayDefine.ReplayCommand.Command.ToString()].ToInt();
                if (latestJsonDataId == 18 || latestJsonDataId == 26 ||
                    latestJsonDataId == GameDefine.RPL_COMMAND_NETWORK_BATTLE_SKILL_DESTROY_OR_BANISH ||
                    latestJsonDataId == GameDefine.RPL_COMMAND_NETWORK_BATTLE_SKILL_RETURN)
                {
                    // Queued skill-start entries are folded into this entry before the card is
                    // attached, so their logs travel with the destroy record.
                    TakeInSkillSideLogData(latestJsonData);
                    // A card that is not dead is listed under VanishedCards. A dead card is listed
                    // under DestroyedCards, with its destroy type appended to DestroyedTypes at
                    // the same position.
                    if (!target.IsDead)
                    {
                        if (latestJsonData.Keys.Contains(BattleReplayDefine.ReplayCommand.VanishedCards.ToString()))
                        {
                            latestJsonData[BattleReplayDefine.ReplayCommand.VanishedCards.ToString()]
                                .Add(target.GetName());
                        }
                        else
                        {
                            var jsonData = new JsonData();
                            jsonData.SetJsonType(JsonType.Array);
                            jsonData.Add(target.GetName());
                            latestJsonData[BattleReplayDefine.ReplayCommand.VanishedCards.ToString()] = jsonData;
                        }
                    }
                    else
                    {
                        // Both arrays are created together and appended together here, so
                        // DestroyedTypes[i] describes DestroyedCards[i].
                        if (latestJsonData.Keys.Contains(BattleReplayDefine.ReplayCommand.DestroyedCards.ToString()))
                        {
                            latestJsonData[BattleReplayDefine.ReplayCommand.DestroyedCards.ToString()]
                                .Add(target.GetName());

                            latestJsonData[BattleReplayDefine.ReplayCommand.DestroyedTypes.ToString()]
                                .Add(GetDestroyType(target));

                        }
                        else
                        {
                            var jsonData = new JsonData();
                            jsonData.SetJsonType(JsonType.Array);
                            jsonData.Add(target.GetName());
                            latestJsonData[BattleReplayDefine.ReplayCommand.DestroyedCards.ToString()] = jsonData;


                            var destroyedTypeJsonData = new JsonData();
                            destroyedTypeJsonData.SetJsonType(JsonType.Array);
                            destroyedTypeJsonData.Add(GetDestroyType(target));
                            latestJsonData[BattleReplayDefine.ReplayCommand.DestroyedTypes.ToString()] = destroyedTypeJsonData;


                        }
                    }
                    // Returning here keeps an attached card out of _destroyCardList, so each call
                    // records the card in exactly one place.
                    return;
                }
            }
            // Reached when there is no latest entry, when the target is a class card, or when the
            // latest command is not one of the four accepted.
            _destroyCardList.Add(target);
        }

        public void RecordPlayVoiceOnDeath(BattleCardBase card)
        {
            string ope = BattleReplayDefine.ReplayCommand.Command.ToString();
            // Picks the most recent entry in the current operation whose command is one of these
            // leave-field commands. Entries without a command key are skipped by the Keys check
            // before the value is read.
            JsonData jsonData =
                _currentOperationJsonData.LastOrDefault(j => j.Keys.Contains(ope) && (
                                                                 j[ope].ToInt() ==
                                                                 GameDefine
                                                                     .RPL_COMMAND_NETWORK_BATTLE_SKILL_DESTROY_OR_BANISH ||
                                                                 j[ope].ToInt() ==
                                                                 GameDefine.RPL_COMMAND_NETWORK_BATTLE_VANISH ||
                                                                 j[ope].ToInt() ==
                                                                 GameDefine.RPL_COMMAND_NETWORK_BATTLE_BANISH ||
                                                                 j[ope].ToInt() ==
                                                                 GameDefine.RPL_COMMAND_NETWORK_BATTLE_DESTROY ||
                                                                 j[ope].ToInt() == 21 ||
                                                                 j[ope].ToInt() ==
                                                                 GameDefine.RPL_COMMAND_NETWORK_BATTLE_SKILL_RETURN));
            // When no such entry exists, the call records nothing. Otherwise the card's name
            // overwrites any earlier value on that entry.
            if (jsonData != null)
            {
                jsonData[BattleReplayDefine.ReplayCommand.PlayDestroyVoiceCardId.ToString()] = card.GetName();
            }
        }

        /// <summary>
        /// Maps a card's death flags to one DestroyType, in a fixed priority order. BurialRite wins
        /// over everything. Inside WhenDestroy, the checks run killer, then chant, then mysteries.
        /// For example, WhenDestroy and DestroyedByKiller both set give
        /// EVOLVE_DESTROY_WHEN_DESTROY, and no flags at all give OTHER.
        /// </summary>
        private int GetDestroyType(BattleCardBase target)
        {
            if (target.DeathTypeInfo.BurialRite)
            {
                return (int)ReplaySaveParam.DestroyType.BURIAL_RITE;
            }

            if (target.DeathTypeInfo.WhenDestroy)
            {
                if (target.DeathTypeInfo.DestroyedByKiller)
                {
                    return (int)ReplaySaveParam.DestroyType.EVOLVE_DESTROY_WHEN_DESTROY;
                }

                if (target.DeathTypeInfo.ChantDestroy)
                {
                    return (int)ReplaySaveParam.DestroyType.CHANT_DESTROY;
                }

                if (target.DeathTypeInfo.MysteriesDestroy)
                {
                    return (int)ReplaySaveParam.DestroyType.DESTROYED_BY_SELF;
                }

                return (int)ReplaySaveParam.DestroyType.WHEN_DESTROY;
            }

            if (target.DeathTypeInfo.DestroyedByKiller)
            {
                return (int)ReplaySaveParam.DestroyType.EVOLVE_DESTROY;
            }

            if (target.DeathTypeInfo.MysteriesDestroy)
            {
                return (int)ReplaySaveParam.DestroyType.DESTROYED_BY_SELF;
            }

            return (int)ReplaySaveParam.DestroyType.OTHER;
        }

        /// <summary>
        /// Returns false when the entry has no DestroyedTypes array. Otherwise only the first
        /// recorded type decides the result, even when several cards were attached.
        /// </summary>
        private bool IsNoEffectDestroyType(JsonData jsonData, bool isDestroySkill)
        {
            if (!jsonData.Keys.Contains(BattleReplayDefine.ReplayCommand.DestroyedTypes.ToString()))
            {
                return false;
            }

            var destroyType = jsonData[BattleReplayDefine.ReplayCommand.DestroyedTypes.ToString()][0].ToInt();
            // CHANT_DESTROY counts only when isDestroySkill is false, while BURIAL_RITE and
            // DESTROYED_BY_SELF count in both cases.
            if (destroyType == (int) ReplaySaveParam.DestroyType.BURIAL_RITE ||
                destroyType == (int) ReplaySaveParam.DestroyType.DESTROYED_BY_SELF ||
                (destroyType == (int) ReplaySaveParam.DestroyType.CHANT_DESTROY && !isDestroySkill))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Mirrors RecordDestroy but accepts fewer commands, skipping the skill-damage one, and has
        /// no class-card check. It also checks that the command key exists before reading it.
        /// </summary>
        public void RecordBanish(BattleCardBase target)
        {
            _isDuaringLeaveCard = false;
            var latestJsonData = GetLatestJsonData();
            if (latestJsonData != null)
            {
                if (latestJsonData.Keys.Contains(BattleReplayDefine.ReplayCommand.Command.ToString()))
                {
                    var latestJsonDataId = latestJsonData[BattleReplayDefine.ReplayCommand.Command.ToString()].ToInt();
                    if (latestJsonDataId == 18 ||
                        latestJsonDataId == GameDefine.RPL_COMMAND_NETWORK_BATTLE_SKILL_DESTROY_OR_BANISH ||
                        latestJsonDataId == GameDefine.RPL_COMMAND_NETWORK_BATTLE_SKILL_RETURN)
                    {
                        // Queued skill-start entries are merged into this entry first, as in
                        // RecordDestroy.
                        TakeInSkillSideLogData(latestJsonData);
                        if (latestJsonData.Keys.Contains(BattleReplayDefine.ReplayCommand.BanishedCards.ToString()))
                        {
                            latestJsonData[BattleReplayDefine.ReplayCommand.BanishedCards.ToString()]
                                .Add(target.GetName());
                        }
                        else
                        {
                            var jsonData = new JsonData();
                            jsonData.SetJsonType(JsonType.Array);
                            jsonData.Add(target.GetName());
                            latestJsonData[BattleReplayDefine.ReplayCommand.BanishedCards.ToString()] = jsonData;
                        }


                        // A banish during a skill return also lists the card under TargetNames, so
                        // that entry names every card it moved, whichever way the card left.
                        if (latestJsonDataId == GameDefine.RPL_COMMAND_NETWORK_BATTLE_SKILL_RETURN)
                        {
                            if (latestJsonData.Keys.Contains(BattleReplayDefine.ReplayCommand.TargetNames.ToString()))
                            {
                                latestJsonData[BattleReplayDefine.ReplayCommand.TargetNames.ToString()]
                                    .Add(target.GetName());
                            }
                            else
                            {
                                var jsonData = new JsonData();
                                jsonData.SetJsonType(JsonType.Array);
                                jsonData.Add(target.GetName());
                                latestJsonData[BattleReplayDefine.ReplayCommand.TargetNames.ToString()] = jsonData;
                            }
                        }


                        if (latestJsonDataId == GameDefine.RPL_COMMAND_NETWORK_BATTLE_SKILL_DESTROY_OR_BANISH)
                        {
                            // The IsOpen key is read without a Keys check. It is always set by
                            // RecordSkillDestroyOrBanish, the only builder of this command shown
                            // here.
                            if (latestJsonData[BattleReplayDefine.ReplayCommand.IsOpen.ToString()].ToInt() == 1)
                            {
                                // Full card info is added only when that destroy-or-banish entry
                                // was recorded as open.
                                var cardData = CreateCardInfo(target, false, false, false, true);
                                if (latestJsonData.Keys.Contains(BattleReplayDefine.ReplayCommand.CardList.ToString()))
                                {
                                    latestJsonData[BattleReplayDefine.ReplayCommand.CardList.ToString()].Add(cardData);
                                }
                                else
                                {
                                    var cardListData = new JsonData();
                                    cardListData.SetJsonType(JsonType.Array);
                                    cardListData.Add(cardData);
                                    latestJsonData[BattleReplayDefine.ReplayCommand.CardList.ToString()] =
                                        cardListData;
                                }
                            }
                        }

                        return;
                    }
                }
            }
            // Reached when there is no latest entry or no matching command, and the card is queued
            // for later handling.
            _banishCardList.Add(target);
        }

        /// <summary>
        /// Adds a bare skill-return entry that later RecordBanish and RecordReturn calls fill with
        /// target names and card info.
        /// </summary>
        public void RecordSkillReturn()
        {
            JsonData jsonData = new JsonData();
            jsonData[BattleReplayDefine.ReplayCommand.Command.ToString()] =
                GameDefine.RPL_COMMAND_NETWORK_BATTLE_SKILL_RETURN;
            _currentOperationJsonData.Add(jsonData);
        }

        public void RecordReturn(BattleCardBase target)
        {
            _isDuaringLeaveCard = false;
            var latestJsonData = GetLatestJsonData();
            // In-play effect data for this card and side is dropped even when no return entry is
            // found, so the removal is not tied to the command check below.
            _inplayCardEffectDataList.RemoveAll(effectData => effectData.Index == target.Index && effectData.IsSelf == target.IsPlayer);
            if (latestJsonData != null)
            {
                // Unlike destroy and banish, a return has no queue fallback. If the latest entry
                // is not a skill return, only the effect-data removal above takes effect.
                if (latestJsonData[BattleReplayDefine.ReplayCommand.Command.ToString()].ToInt() ==
                    GameDefine.RPL_COMMAND_NETWORK_BATTLE_SKILL_RETURN)
                {
                    TakeInSkillSideLogData(latestJsonData);

                    if (latestJsonData.Keys.Contains(BattleReplayDefine.ReplayCommand.TargetNames.ToString()))
                    {
                        latestJsonData[BattleReplayDefine.ReplayCommand.TargetNames.ToString()].Add(target.GetName());
                    }
                    else
                    {
                        var jsonData = new JsonData();
                        jsonData.SetJsonType(JsonType.Array);
                        jsonData.Add(target.GetName());
                        latestJsonData[BattleReplayDefine.ReplayCommand.TargetNames.ToString()] = jsonData;
                    }

                    // Only the player's own returned cards get card info and join hand tracking,
                    // sharing one cardData object between CardList and the tracking list. An enemy
                    // return sets only a flag.
                    if (target.IsPlayer)
                    {
                        var cardData = new JsonData();
                        cardData[BattleReplayDefine.CardInfoKey.CardId.ToString()] = target.CardId;
                        cardData[BattleReplayDefine.CardInfoKey.Index.ToString()] = target.Index;
                        RecordSkillDescriptionValueListText(target, cardData, true);

                        if (latestJsonData.Keys.Contains(BattleReplayDefine.ReplayCommand.CardList.ToString()))
                        {
                            latestJsonData[BattleReplayDefine.ReplayCommand.CardList.ToString()].Add(cardData);
                        }
                        else
                        {
                            var cardListData = new JsonData();
                            cardListData.SetJsonType(JsonType.Array);
                            cardListData.Add(cardData);
                            latestJsonData[BattleReplayDefine.ReplayCommand.CardList.ToString()] = cardListData;
                        }

                        _addToHandCardIndex.Add(target.Index);
                        _latestAddToHandCardInfoList.Add(cardData);
                    }
                    else
                    {
                        _isReturnEnemyCard = true;
                    }
                }
            }
        }

        /// <summary>
        /// Each start entry begins with an empty SkillEffectLog array and is pushed onto
        /// _processingSkillStartData, so AddSkillSideLog writes to the innermost open skill.
        /// </summary>
        public void RecordSkillProcessStart()
        {
            JsonData jsonData = new JsonData();
            jsonData[BattleReplayDefine.ReplayCommand.Command.ToString()] =
                GameDefine.RPL_COMMAND_NETWORK_BATTLE_START_SKILL_EFFECT;
            var skillEffectLogData = new JsonData();
            skillEffectLogData.SetJsonType(JsonType.Array);
            jsonData[BattleReplayDefine.ReplayCommand.SkillEffectLog.ToString()] = skillEffectLogData;
            _currentOperationJsonData.Add(jsonData);
            _processingSkillStartData.Add(jsonData);
            // Entries started during a leave-card window are also queued here.
            // TakeInSkillSideLogData later moves their logs into the leave entry and removes them
            // from the operation list.
            if (_isDuaringLeaveCard)
            {
                _skillStartDataDuaringLeaveCard.Add(jsonData);
            }
        }

        /// <summary>
        /// Pops the innermost open skill, so calls must pair with RecordSkillProcessStart. With an
        /// empty list, RemoveAt(-1) throws ArgumentOutOfRangeException.
        /// </summary>
        public void RecordSkillProcessEnd()
        {
            _processingSkillStartData.RemoveAt(_processingSkillStartData.Count - 1);
        }

        public void RecordSkillVfxStart()
        {
            JsonData jsonData = new JsonData();
            jsonData[BattleReplayDefine.ReplayCommand.Command.ToString()] =
                GameDefine.RPL_COMMAND_NETWORK_BATTLE_START_SKILL_EFFECT_VFX;
            _currentOperationJsonData.Add(jsonData);
        }

        public void RecordSkillVfxEnd()
        {
            JsonData jsonData = new JsonData();
            jsonData[BattleReplayDefine.ReplayCommand.Command.ToString()] =
                GameDefine.RPL_COMMAND_NETWORK_BATTLE_END_SKILL_EFFECT_VFX;
            _currentOperationJsonData.Add(jsonData);
        }

        /// <summary>
        /// Folds each queued skill-start entry's SkillEffectLog into jsonData in start order,
        /// deletes that entry from _currentOperationJsonData, and empties the queue. With an empty
        /// queue nothing changes.
        /// </summary>
        private void TakeInSkillSideLogData(JsonData jsonData)
        {
            for (int i = 0; i < _skillStartDataDuaringLeaveCard.Count; i++)
            {
                var keyId = BattleReplayDefine.ReplayCommand.SkillEffectLog.ToString();
                JsonData sourceData = _skillStartDataDuaringLeaveCard[i];
                // When jsonData already has a log array, each element is appended. Otherwise the
                // source's own array object is assigned, and later sources in the same pass append
                // into that shared array.
                if (jsonData.Keys.Contains(keyId))
                {
                    for (int j = 0; j < sourceData[keyId].Count; j++)
                    {
                        jsonData[keyId].Add(sourceData[keyId][j]);
                    }
                }
                else
                {
                    jsonData[keyId] = sourceData[keyId];
                }

                _currentOperationJsonData.Remove(sourceData);
            }

            _skillStartDataDuaringLeaveCard.Clear();
        }

        /// <summary>
        /// Returns card data for a side log, or null when nothing was written. Enemy cards that are
        /// hidden (from deck, in hand, discard-start or invoked) get full card info. Other cards
        /// get only skill-description text if any applies.
        /// </summary>
        public JsonData CreateSideLogCardData(BattleCardBase card, SkillBase skill, bool isDeckSelf, bool isInHand)
        {
            bool createCardData = !card.IsPlayer &&
                                  (isDeckSelf || isInHand || skill.OnDisCardStart != 0 || skill.IsInvoked);

            var sideLogInfo = new BattlePlayerBase.SideLogInfo(skill);
            JsonData jsonData = createCardData ? CreateCardInfo(card, true, false, false, false, false, false, sideLogInfo) : new JsonData();
            // The || skips the description call once full info exists. The single | always
            // evaluates RecordUnionBurstAndSkyboundArt, so its fields are added even when the left
            // side is already true.
            if ((createCardData ||
                 RecordSkillDescriptionValueListText(card, jsonData, false, false, sideLogInfo)) |
                RecordUnionBurstAndSkyboundArt(card, jsonData))
            {
                return jsonData;
            }

            return null;
        }

        /// <summary>
        /// Builds one side-log item for a skill's card. It reuses sideLogCardData when the caller
        /// already built it, instead of calling CreateSideLogCardData again.
        /// </summary>
        public void AddSkillSideLog(BattleCardBase card, SkillBase skill, bool isEvolve, bool isOnSummonSkill,
            bool isDeckSelf, bool isInHand, JsonData sideLogCardData)
        {
            bool isInvoked = skill.IsInvoked;
            bool hasOnDisCardStart = skill.OnDisCardStart != 0;
            JsonData logJsonData = new JsonData();
            logJsonData[BattleReplayDefine.ReplayCommand.Index.ToString()] = card.Index;
            logJsonData[BattleReplayDefine.ReplayCommand.IsSelf.ToString()] = card.IsPlayer ? 1 : 0;
            logJsonData[BattleReplayDefine.ReplayCommand.CardId.ToString()] = card.CardId;
            // The skill object's hash code is stored as its identifier within this recording.
            logJsonData[BattleReplayDefine.ReplayCommand.SkillHashCode.ToString()] = skill.GetHashCode();
            logJsonData[BattleReplayDefine.ReplayCommand.IsEvolve.ToString()] = isEvolve ? 1 : 0;
            logJsonData[BattleReplayDefine.ReplayCommand.IsOnSummonSkill.ToString()] = isOnSummonSkill ? 1 : 0;
            logJsonData[BattleReplayDefine.ReplayCommand.IsSkillInvoked.ToString()] = isInvoked ? 1 : 0;
            logJsonData[BattleReplayDefine.ReplayCommand.IsDeckCard.ToString()] = card.IsInDeck ? 1 : 0;
            // The card is hidden only for the enemy, when it is in deck or hand, has a
            // discard-start skill, or is invoked and among the latest summoned cards. A card equal
            // to its player's CardOnPlay is never hidden.
            bool isHideOpponentCard = !card.IsPlayer && (isDeckSelf || isInHand || hasOnDisCardStart || (isInvoked && _latestSummonedCardList.Contains(card))) && !card.EquelsID(card.SelfBattlePlayer.CardOnPlay);
            logJsonData[BattleReplayDefine.ReplayCommand.HasHideOpponentCard.ToString()] =
                isHideOpponentCard ? 1 : 0;

            if (sideLogCardData != null)
            {
                logJsonData[BattleReplayDefine.ReplayCommand.CardInfo.ToString()] = sideLogCardData;
            }
            else
            {
                JsonData jsonData = CreateSideLogCardData(card, skill, isDeckSelf, isInHand);
                if(jsonData != null)
                {
                    logJsonData[BattleReplayDefine.ReplayCommand.CardInfo.ToString()] = jsonData;
                }

            }

            // A fusion-metamorphose skill replaces the SkillEffectLog of _latestCompFusionData
            // with a one-item array, discarding any earlier items. Otherwise the item goes to the
            // innermost open skill start. With neither available, the item is dropped.
            bool isFusionMetamorphose = _latestCompFusionData != null &&
                                        skill.OnWhenFusionMetamorphose != 0;
            var latestStartSkillData = _processingSkillStartData.LastOrDefault();
            if (isFusionMetamorphose)
            {
                JsonData logArray = new JsonData();
                logArray.SetJsonType(JsonType.Array);
                logArray.Add(logJsonData);
                _latestCompFusionData[BattleReplayDefine.ReplayCommand.SkillEffectLog.ToString()] = logArray;
            }
            else if (latestStartSkillData != null)
            {
                latestStartSkillData[BattleReplayDefine.ReplayCommand.SkillEffectLog.ToString()].Add(logJsonData);
            }
        }

        /// <summary>
        /// Records only the clear-side-log command and the side flag, with no card data.
        /// </summary>
        public void RecordClearSideLog(bool isSelf)
        {
            JsonData numberJsonData = new JsonData();
            numberJsonData[BattleReplayDefine.ReplayCommand.Command.ToString()] =
                GameDefine.RPL_COMMAND_NETWORK_BATTLE_CLEAR_SIDE_LOG;
            numberJsonData[BattleReplayDefine.ReplayCommand.IsSelf.ToString()] = isSelf ? 1 : 0;
            _currentOperationJsonData.Add(numberJsonData);
        }
    }
}

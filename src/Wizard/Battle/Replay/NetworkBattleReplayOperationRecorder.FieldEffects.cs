/*
 * Builds the JSON records that a network battle replay uses to redraw board state: skill-effect
 * markers and attack flags for in-play cards, buff and detail-panel info, battle-info filter
 * matches, deck-skill description values, attached and fusion info, and status-panel counts. The
 * public RecordUpdate* methods and the private Record* methods each build at most one operation
 * object, keyed by stringified ReplayCardInfoKeyType integers, and append it to
 * _currentOperationJsonData. Change detection depends on state kept between calls. That state is
 * the InplayCardEffectData entries in _inplayCardEffectDataList, matched by card Index and side,
 * plus the Replay* lists stored on each card. So every call both emits data and overwrites what
 * the next call compares against. CreateInplayCardData is the shared path: it refreshes a card's
 * cached entry, writes effect codes and attack flags, and, unless onlyEffect is set, adds
 * description values and detail info.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.UI;

namespace Wizard.Battle.Replay
{
    /// <summary>
    /// [クラス概要説明]
    /// NetWorkバトルリプレイの情報を記録するクラス
    /// 単体テストで使用できるようにシングルトンは使わず、情報の受け渡しなども行う
    /// </summary>
    public partial class NetworkBattleReplayOperationRecorder
    {
        #region 詳細に反映するjsonData

        /// <summary>
        /// カードの詳細にある情報のJsonDataを作成する
        /// </summary>
        /// <param name="detailPanelControl"> 使用する詳細コントローラー </param>
        /// <param name="card"> 情報を作成するカード </param>
        /// <param name="isTurnStartInfo"> ターン開始時のログ作成か </param>
        /// <returns> 作成したJsonDataリスト </returns>
        private JsonData CreateDetailInfo(IDetailPanelControl detailPanelControl, BattleCardBase card, bool isTurnStartInfo = false)
        {
            // Stays an empty object when there is nothing to show, and CreateInplayCardData checks
            // Keys.Count to decide whether to attach it at all.
            JsonData detailInfoData = new JsonData();

            //更新前の情報を読み込む
            var buffList = detailPanelControl.GetDistinctBuffList(card.BuffInfoList); //直近の判定でバフを取得したカード

            //コストを消費しないバフ
            var noConsumeEpBuff = DetailPanelControl.IsNeedNoConsumeEp(card)
                ? card.SelfBattlePlayer.InPlayCards.Where(c => c.SkillApplyInformation.NotConsumeEpModifierInfoList.Any(b => b.TargetCard == null && b.CheckNotConsumedCard(card))).ToList()
                : new List<BattleCardBase>(); //直近の判定でコストを消費しないバフが付与されているカード

            // Labels are fetched before the comparison below so all three lists can be checked
            // against the snapshots saved on the card by the previous call.
            var buffDetailLabels = detailPanelControl.GetBuffDetailLabel(card);  // バフに付与されている詳細 UI ラベル


            // UpdateCopiedSkillDescriptionValueListText is the first operand, so it runs on every
            // call; the result counts as unchanged only if it returns false and the buff list, the
            // no-EP-cost source cards (an empty list when IsNeedNoConsumeEp is false) and the
            // labels each equal the card's stored snapshot element by element.
            bool isEqualTheLastTime = !UpdateCopiedSkillDescriptionValueListText(buffList) && buffList.SequenceEqual(card.ReplayBuffInfoList) && noConsumeEpBuff.SequenceEqual(card.ReplayNoConsumeEpBuffInfoNameList) && buffDetailLabels.SequenceEqual(card.ReplayBuffInfoLabelList); //直前の判定と表示内容が同じかどうか

            //バフがない場合はBuffedCardは記録しない
            //すでにリストが作成済みであればバフの情報を更新する
            BuffAndCard currentBuff = _buffAndCardList.FirstOrDefault(b => b.BuffedCard == card);
            // Keeps one BuffAndCard per buffed card: it is created only once the card has at least
            // one buff, and after that it only receives buffs that were absent last time. For
            // example, previous [A,B] and current [B,C] pass only C's display card to
            // AddBuffOwner.
            if (currentBuff == null)
            {
                if (buffList.Count > 0)
                {
                    _buffAndCardList.Add(new BuffAndCard(card, buffList.Select(b => b.GetDisplayCard()).ToList()));
                }
            }
            else
            {
                currentBuff.AddBuffOwner(buffList.Except(card.ReplayBuffInfoList).Select(b => b.GetDisplayCard()).ToList());
            }

            // The snapshots must be overwritten only after the comparison and the Except above
            // have read the old values. They are stored even when the method returns early, so the
            // next call always compares against the latest state.
            card.ReplayBuffInfoList = buffList;
            card.ReplayNoConsumeEpBuffInfoNameList = noConsumeEpBuff;
            card.ReplayBuffInfoLabelList = buffDetailLabels;

            // With no buffs, no no-EP-cost sources and no labels, an empty object is returned; the
            // IsEqualTheLastTime marker is not written in this case.
            if (buffList.Count == 0 && noConsumeEpBuff.Count == 0 && buffDetailLabels.Count == 0){
                return detailInfoData;
            }

            // Only class cards are affected, and the player-side or enemy-side rotation-bonus flag
            // is chosen by the card's own side.
            bool isUpdateMyRotationBonus = card.IsClass &&
                                    ((card.IsPlayer && _isUpdatePlayerMyRotationBonus) ||
                                     (!card.IsPlayer && _isUpdateEnemyMyRotationBonus)); // 詳細 UI 自他共通の更新フラグ

            //前回更新から変わってないかつターン開始時でない
            if (isEqualTheLastTime && !isTurnStartInfo && !isUpdateMyRotationBonus)
            {
                // When nothing changed, this is not turn-start info and no rotation bonus update
                // is pending, only the marker with value 1 is written instead of the full lists.
                // Turn-start info always carries the full content.
                detailInfoData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.IsEqualTheLastTime).ToString()] = 1;
                return detailInfoData;
            }


            JsonData buffData = new JsonData();
            // Typed as an array up front so the key holds an array even when buffList is empty.
            buffData.SetJsonType(JsonType.Array);

            for (int j = 0; j < buffList.Count; j++)
            {
                //バフの付与元を記録
                //所持者が表示されているカードがバフの付与元である
                JsonData buffCards = new JsonData();

                // For burial-rite-save, geton and reserve-token-draw buffs the card displayed as
                // the source is TargetCard; for every other buff it is OwnerCard.
                BattleCardBase targetCard = buffList[j].IsSaveBurialRiteSkill ||
                                            buffList[j].IsGetonSkill ||
                                            buffList[j].IsReserveTokenDrawSkill
                    ? buffList[j].TargetCard
                    : buffList[j].OwnerCard;

                JsonData jsonCardName = new JsonData();
                jsonCardName[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.Card_Name).ToString()] = targetCard.GetName();
                // Copied buffs record the displayed card's CardId; all others record
                // BaseCardIDFrom instead.
                jsonCardName[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.Card_Id).ToString()] = buffList[j].IsCopied ? targetCard.CardId : buffList[j].BaseCardIDFrom;
                jsonCardName[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.Card_MetamorphoseCount).ToString()] = targetCard.MetamorphoseCount;

                // The source card is stored as a nested object with name, id and metamorphose
                // count.
                buffCards[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.BuffOwnerCard).ToString()] = jsonCardName;

                //ジオトンのターゲットの場合は元の持ち主の情報が存在する
                if (buffList[j].PreviousOwner != null)
                {
                    // Written only when PreviousOwner is set; its id comes from
                    // BaseParameter.BaseCardId rather than CardId.
                    JsonData jsonPreviousOwnerCardName = new JsonData();
                    jsonPreviousOwnerCardName[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.Card_Name).ToString()] = buffList[j].PreviousOwner.GetName();
                    jsonPreviousOwnerCardName[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.Card_Id).ToString()] = buffList[j].PreviousOwner.BaseParameter.BaseCardId;
                    jsonPreviousOwnerCardName[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.Card_MetamorphoseCount).ToString()] = buffList[j].PreviousOwner.MetamorphoseCount;
                    buffCards[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.PreviousOwnerCard).ToString()] = jsonPreviousOwnerCardName;
                }


                // These keys are written for every buff, with an empty string when PreviousOwner
                // or DivergenceId is null, so every entry carries the same set of keys.
                buffCards[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.BuffCardIDFrom).ToString()] = buffList[j].CardIDFrom;
                buffCards[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.BuffPreviousOwnerName).ToString()] = buffList[j].PreviousOwner != null ? buffList[j].PreviousOwner.GetName() : string.Empty;
                // For copied buffs the evolution flag comes from IsCopiedEvolutionSkill, otherwise
                // from IsEvolutionSkill.
                buffCards[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.BuffIsEvoSkill).ToString()] = buffList[j].IsCopied ? buffList[j].IsCopiedEvolutionSkill : buffList[j].IsEvolutionSkill;
                buffCards[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.BuffIsPlayer).ToString()] = buffList[j].IsPlayer;
                buffCards[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.BuffDivergenceId).ToString()] = buffList[j].DivergenceId != null ? buffList[j].DivergenceId : "";

                // The type is set by the first matching flag in the order Copied, SaveBurialRite,
                // Geton, ReserveTokenDraw, HiddenClassLog. A buff with several flags records only
                // the first one, and a buff with none stays None.
                NetworkBattleReceiver.ReplayBuffType buffType = NetworkBattleReceiver.ReplayBuffType.None;  // 記録するバフ情報のタイプ

                if (buffList[j].IsCopied)
                {
                    // Copied buffs also carry their current normal and evolution description
                    // values, stored under the string keys in _copiedSkillDescriptionValueListText
                    // and _copiedEvoSkillDescriptionValueListText rather than under enum numbers.
                    buffType = NetworkBattleReceiver.ReplayBuffType.Copied;

                    //複製バフの場合現在の残りターン数を記録
                    buffCards[_copiedSkillDescriptionValueListText] = new JsonData();
                    buffCards[_copiedSkillDescriptionValueListText].SetJsonType(JsonType.Array);

                    for (int k = 0; k < buffList[j].CopiedSkillDescriptionValueList.Count; k++)
                    {
                        buffCards[_copiedSkillDescriptionValueListText].Add(buffList[j].CopiedSkillDescriptionValueList[k]);
                    }

                    buffCards[_copiedEvoSkillDescriptionValueListText] = new JsonData();
                    buffCards[_copiedEvoSkillDescriptionValueListText].SetJsonType(JsonType.Array);

                    for (int k = 0; k < buffList[j].CopiedEvoSkillDescriptionValueList.Count; k++)
                    {
                        buffCards[_copiedEvoSkillDescriptionValueListText].Add(buffList[j].CopiedEvoSkillDescriptionValueList[k]);
                    }
                }
                else if (buffList[j].IsSaveBurialRiteSkill)
                {
                    buffType = NetworkBattleReceiver.ReplayBuffType.SaveBurialRite;
                }
                else if (buffList[j].IsGetonSkill)
                {
                    buffType = NetworkBattleReceiver.ReplayBuffType.Geton;
                }
                else if (buffList[j].IsReserveTokenDrawSkill)
                {
                    buffType = NetworkBattleReceiver.ReplayBuffType.IsReserveTokenDrawSkill;
                }
                else if (buffList[j].IsHiddenClassLogSkill)
                {
                    buffType = NetworkBattleReceiver.ReplayBuffType.IsHiddenClassLogSkill;
                }

                // Always written, including None, so the reader can branch on the type for every
                // entry.
                buffCards[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.BuffType).ToString()] = (int)buffType;

                buffData.Add(buffCards);
            }

            //無代価はカード名のリストを作成する
            JsonData noConsumeEpData = new JsonData();
            // No-EP-cost sources are recorded by card name only.
            noConsumeEpData.SetJsonType(JsonType.Array);

            for (int j = 0; j < noConsumeEpBuff.Count; j++)
            {
                noConsumeEpData.Add(noConsumeEpBuff[j].GetName());
            }

            //色ラベルのリストを作成する
            JsonData buffDetailLabelData = new JsonData();
            buffDetailLabelData.SetJsonType(JsonType.Array);

            for (int j = 0; j < buffDetailLabels.Count; j++)
            {
                JsonData buffLabelData = new JsonData();

                // The label type is stored as its integer value.
                buffLabelData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.BuffLabelType).ToString()] = (int)buffDetailLabels[j].Type;

                //値が0以上ならValueを作成する
                if (buffDetailLabels[j].Value != -1)
                {
                    // The value is left out only when it equals -1; 0 and every other value are
                    // written.
                    buffLabelData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.BuffLabelValue).ToString()] = buffDetailLabels[j].Value;
                }
                buffDetailLabelData.Add(buffLabelData);

            }

            // All three lists are attached together, so any non-marker result contains all three
            // keys even if some arrays are empty.
            detailInfoData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.BuffList).ToString()] = buffData;
            detailInfoData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.NoConsumeEpBuffList).ToString()] = noConsumeEpData;
            detailInfoData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.BuffListLabel).ToString()] = buffDetailLabelData;

            return detailInfoData;
        }
        #endregion

        #region 戦況判定に使用するjsonData

        /// <summary>
        /// 戦況判定の情報のJsonDataを作成する
        /// </summary>
        /// <param name="playerInfoPair"> 使用したプレイヤー </param>
        /// <param name="classCard"> 使用したシンボルカード </param>
        /// <param name="battleInfoFilterList"> フィルターリスト </param>
        /// <returns> 作成したJsonDataリスト </returns>
        private JsonData CreateBattleInfo(BattlePlayerReadOnlyInfoPair playerInfoPair, BattleCardBase classCard, List<BattleInfoFilter> battleInfoFilterList)
        {
            // One object is added per filter whose condition passes; rejected filters add nothing,
            // so positions in the result do not line up with battleInfoFilterList.
            JsonData battleInfoData = new JsonData();
            battleInfoData.SetJsonType(JsonType.Array);

            // A null ConditionFilter counts as a match.
            for (int i = 0; i < battleInfoFilterList.Count; i++)
            {
                JsonData currentBattleInfo = new JsonData();

                //条件にマッチしていない場合空のまま終了
                if (battleInfoFilterList[i].ConditionFilter == null || battleInfoFilterList[i].ConditionFilter.Filtering(playerInfoPair, classCard, battleInfoFilterList[i].CheckerOption, battleInfoFilterList[i].EmptyOption))
                {
                    JsonData indices = new JsonData();
                    indices.SetJsonType(JsonType.Array);

                    JsonData ids = new JsonData();
                    ids.SetJsonType(JsonType.Array);

                    // With no TargetFilter the indices and ids arrays stay empty but are still
                    // written.
                    if (battleInfoFilterList[i].TargetFilter != null)
                    {
                        // Sorting by CardId gives a fixed order regardless of how the filter
                        // returns cards. For example, cards (CardId 300, Index 2) and (CardId 100,
                        // Index 5) yield indices [5,2] and ids [100,300]; the two arrays are
                        // parallel.
                        var cards = battleInfoFilterList[i].TargetFilter.Filtering(playerInfoPair, battleInfoFilterList[i].CheckerOption, battleInfoFilterList[i].EmptyOption).Cast<BattleCardBase>().OrderBy(c => c.CardId).ToList();

                        for (int j = 0; j < cards.Count; j++)
                        {
                            indices.Add(cards[j].Index);
                            ids.Add(cards[j].CardId);
                        }
                    }

                    currentBattleInfo[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.BattleInfoLabelPriority).ToString()] = battleInfoFilterList[i].Priority;
                    // The label value is read from OptionValue under the keyword v.
                    currentBattleInfo[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.BattleInfoLabelValue).ToString()] = battleInfoFilterList[i].OptionValue.GetInt(SkillFilterCreator.ContentKeyword.v);
                    currentBattleInfo[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.BattleInfoCardIndices).ToString()] = indices;
                    currentBattleInfo[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.BattleInfoCardIds).ToString()] = ids;

                    battleInfoData.Add(currentBattleInfo);
                }
            }

            return battleInfoData;
        }
        #endregion

        #region 盤面のスキル効果を反映するjsonData

        /// <summary>
        /// Records one UpdateAttackableEffect operation covering every live in-play card from both
        /// lists, player first. It is appended even when no card qualifies, and each card is
        /// written with onlyEffect set, so no detail or description data is produced.
        /// </summary>
        public void RecordUpdateAttackableEffect(List<BattleCardBase> playerFieldCardList, List<BattleCardBase> enemyFieldCardList)
        {
            JsonData fieldCardsOperationData = new JsonData();
            fieldCardsOperationData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.Operation).ToString()] = (int)NetworkBattleReceiver.ReplayOperationType.UpdateAttackableEffect;

            JsonData fieldCardsData = new JsonData();
            fieldCardsData.SetJsonType(JsonType.Array);

            for (int i = 0; i < playerFieldCardList.Count; i++)
            {
                // Cards that are not in play or are dead are skipped.
                if (playerFieldCardList[i].IsInplay && !playerFieldCardList[i].IsDead)
                {
                    JsonData data = new JsonData();

                    // With onlyEffect true, CreateInplayCardData returns before reading the player
                    // argument.
                    CreateInplayCardData(data, playerFieldCardList[i], playerFieldCardList[i].SelfBattlePlayer, false, true);

                    fieldCardsData.Add(data);
                }
            }

            for (int i = 0; i < enemyFieldCardList.Count; i++)
            {
                if (enemyFieldCardList[i].IsInplay && !enemyFieldCardList[i].IsDead)
                {
                    JsonData data = new JsonData();

                    CreateInplayCardData(data, enemyFieldCardList[i], enemyFieldCardList[i].SelfBattlePlayer, false, true);

                    fieldCardsData.Add(data);
                }
            }

            fieldCardsOperationData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.UpdateCardInplayEffectList).ToString()] = fieldCardsData;
            _currentOperationJsonData.Add(fieldCardsOperationData);
        }

        /// <summary>
        /// スキルの発動等による変化を反映するログを記録
        /// </summary>
        public void RecordUpdateSkillEffect(List<BattleCardBase> cards, bool updateAttackEffect, bool useRecordAttackEffect, bool isCantAttackSkill)
        {
            JsonData fieldCardsOperationData = new JsonData();
            fieldCardsOperationData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.Operation).ToString()] = (int)NetworkBattleReceiver.ReplayOperationType.UpdateSkillEffect;
            // IsEffectUsed 1 separates this skill-triggered update from the full snapshot in
            // RecordInplaySkillEffect, which writes 0.
            fieldCardsOperationData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.IsEffectUsed).ToString()] = 1;
            // Both can-attack update keys take their value from updateAttackEffect.
            fieldCardsOperationData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.UpdateSkillEffect_IsUpdateCanAttackEffect).ToString()] = updateAttackEffect ? 1 : 0;
            fieldCardsOperationData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.UpdateSkillEffect_IsUpdateCardSkillCanAttackEffect).ToString()] = updateAttackEffect ? 1 : 0;
            fieldCardsOperationData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.UpdateSkillEffect_IsUseRecordCanAttackEffect).ToString()] = useRecordAttackEffect ? 1 : 0;

            JsonData fieldCardsData = new JsonData();
            fieldCardsData.SetJsonType(JsonType.Array);

            for (int i = 0; i < cards.Count; i++)
            {
                // CheckInplaySkillEffectChange must run before CreateInplayCardData, because the
                // latter overwrites the cached entry being compared.
                if (cards[i].IsInplay && !cards[i].IsDead && CheckInplaySkillEffectChange(cards[i]))
                {
                    JsonData data = new JsonData();

                    //スキル効果で攻撃不可の場合は強制的に攻撃不可のエフェクトを表示する
                    bool forceHideAttackEffect = isCantAttackSkill && cards[i].SkillApplyInformation.IsSkillCantAtkAll;

                    // forceHideAttackEffect is true only when the caller reports a can't-attack
                    // skill and the card itself has IsSkillCantAtkAll.
                    CreateInplayCardData(data, cards[i], cards[i].SelfBattlePlayer, false, true, forceHideAttackEffect);

                    fieldCardsData.Add(data);
                }
            }

            //変更があるカードがなければそのまま終了
            if (fieldCardsData.Count == 0)
            {
                // When no card changed, no operation is appended at all.
                return;
            }

            fieldCardsOperationData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.UpdateCardInplayEffectList).ToString()] = fieldCardsData;
            _currentOperationJsonData.Add(fieldCardsOperationData);
        }

        /// <summary>
        /// スキル効果を反映するログを記録
        /// </summary>
        private void RecordInplaySkillEffect(BattlePlayerBase player, BattlePlayerBase enemy)
        {
            // Writes a full snapshot of class and in-play cards on both sides with no change
            // check. Because onlyEffect is false, description values and detail info are included
            // too.
            JsonData fieldCardsOperationData = new JsonData();
            fieldCardsOperationData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.Operation).ToString()] = (int)NetworkBattleReceiver.ReplayOperationType.UpdateSkillEffect;
            fieldCardsOperationData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.IsEffectUsed).ToString()] = 0;
            fieldCardsOperationData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.UpdateSkillEffect_IsUpdateCanAttackEffect).ToString()] = 0;
            fieldCardsOperationData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.UpdateSkillEffect_IsUpdateCardSkillCanAttackEffect).ToString()] = 1;
            fieldCardsOperationData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.UpdateSkillEffect_IsUseRecordCanAttackEffect).ToString()] = 0;

            JsonData fieldCardsData = new JsonData();
            fieldCardsData.SetJsonType(JsonType.Array);
            for (int i = 0; i < player.ClassAndInPlayCardList.Count; i++)
            {
                JsonData effectData = new JsonData();

                // The owning player is passed explicitly here; CreateInplayCardData reads its
                // BattleMgr to reach the detail panel control.
                CreateInplayCardData(effectData, player.ClassAndInPlayCardList[i], player);

                fieldCardsData.Add(effectData);
            }

            for (int i = 0; i < enemy.ClassAndInPlayCardList.Count; i++)
            {
                JsonData effectData = new JsonData();
                CreateInplayCardData(effectData, enemy.ClassAndInPlayCardList[i], enemy);

                fieldCardsData.Add(effectData);
            }

            fieldCardsOperationData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.UpdateCardInplayEffectList).ToString()] = fieldCardsData;
            _currentOperationJsonData.Add(fieldCardsOperationData);
        }
        #endregion

        #region ログで使用する盤面のカードの情報

        /// <summary>
        /// 盤面のカード情報を作る
        /// </summary>
        /// <param name="inplayData"> 情報のJsonData </param>
        /// <param name="inplayCard"> 情報を付与するカード </param>
        /// <param name="player"> カードの所持者 </param>
        /// <param name="isTurnStartInfo"> ターン開始時か </param>
        /// <param name="onlyEffect"> スキル効果・攻撃可否のみかどうか </param>
        /// <param name=”forceHideAttackEffect”> 強制的に攻撃不可のエフェクトを表示するかどうか </param>
        private void CreateInplayCardData(JsonData inplayData, BattleCardBase inplayCard, BattlePlayerBase player, bool isTurnStartInfo = false, bool onlyEffect = false, bool forceHideAttackEffect = false)
        {
            // Cached effect data is keyed by (Index, IsPlayer). A card seen for the first time
            // gets a new entry; otherwise the existing entry is refreshed with UpdateData.
            InplayCardEffectData inplayEffectData = _inplayCardEffectDataList.FirstOrDefault(i => i.Index == inplayCard.Index && i.IsSelf == inplayCard.IsPlayer);
            if (inplayEffectData == null)
            {
                inplayEffectData = new InplayCardEffectData(inplayCard);
                _inplayCardEffectDataList.Add(inplayEffectData);
            }
            else
            {
                inplayEffectData.UpdateData(inplayCard);
            }

            // These fields are written for every card regardless of onlyEffect.
            inplayData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.Index).ToString()] = inplayCard.Index;
            inplayData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.IsPlayer).ToString()] = inplayCard.IsPlayer ? 1 : 0;
            // Besides building the JSON array, this call records each emitted effect code into the
            // cached entry's InplaySkillEffectList.
            inplayData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.InplaySkillEffectList).ToString()] = CreateInplaySkillEffectData(inplayCard, inplayEffectData);
            inplayData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.InductionNumber).ToString()] = inplayCard.GetInductionLabelNumber();
            inplayData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.CanAttack).ToString()] = inplayCard.Attackable ? 1 : 0;
            inplayData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.CanAttackClass).ToString()] = inplayCard.IsCantAttackClass ? 1 : 0;
            inplayData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.AttackableCount).ToString()] = inplayCard.AttackableCount;
            inplayData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.ForceHideAttackEffect).ToString()] = forceHideAttackEffect ? 1 : 0;

            // Effect-only updates stop here, skipping description values and detail info.
            if (onlyEffect)
            {
                return;
            }

            // isUpdate is false at turn start, so the values are written even if unchanged and the
            // card's stored snapshots are not replaced.
            RecordSkillDescriptionValueListText(inplayCard, inplayData, !isTurnStartInfo);

            JsonData detailInfo = CreateDetailInfo(player.BattleMgr.DetailMgr.DetailPanelControl, inplayCard, isTurnStartInfo);
            // DetailInfo is attached only when CreateDetailInfo produced at least one key.
            if (detailInfo.Keys.Count > 0)
            {
                inplayData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.DetailInfo).ToString()] = detailInfo;
            }
        }

        /// <summary>
        /// 盤面のカードのスキル効果情報に対する状態に変更があるかのチェック
        /// </summary>
        /// <param name="card"> 比較するカード </param>
        /// <returns> 盤面情報に対する状態の変更があるかどうか </returns>
        private bool CheckInplaySkillEffectChange(BattleCardBase card)
        {
            InplayCardEffectData inplayEffectData = _inplayCardEffectDataList.FirstOrDefault(i => i.Index == card.Index && i.IsSelf == card.IsPlayer);
            // A card with no cached entry has never been recorded, so it always counts as changed.
            if (inplayEffectData == null)
            {
                return true;
            }

            // Each skill flag is compared with whether its code is present in the cached list. The
            // Indestructible code stands for IsIndestructible or IsReflectionClass, matching how
            // CreateInplaySkillEffectData emits it.
            if (card.SkillApplyInformation.IsGuard != inplayEffectData.InplaySkillEffectList.Contains((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Guard) ||
                card.SkillApplyInformation.IsKiller != inplayEffectData.InplaySkillEffectList.Contains((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Killer) ||
                card.SkillApplyInformation.IsUntouchable != inplayEffectData.InplaySkillEffectList.Contains((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Untouchable) ||
                (card.SkillApplyInformation.NotBeAttackedInfoList.Count > 0) != inplayEffectData.InplaySkillEffectList.Contains((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.NotBeAttacked) ||
                card.SkillApplyInformation.IsSneak != inplayEffectData.InplaySkillEffectList.Contains((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Sneak) ||
                card.SkillApplyInformation.IsSkillCantAtkAll != inplayEffectData.InplaySkillEffectList.Contains((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.CantAtkAll) ||
                card.SkillApplyInformation.IsIndependent != inplayEffectData.InplaySkillEffectList.Contains((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Independent) ||
                card.SkillApplyInformation.IsDamageCutProtection != inplayEffectData.InplaySkillEffectList.Contains((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.DamageCutProtection) ||
                ((card.SkillApplyInformation.IsIndestructible || card.SkillApplyInformation.IsReflectionClass) != inplayEffectData.InplaySkillEffectList.Contains((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Indestructible)) ||
                card.SkillApplyInformation.IsReflectionClass != inplayEffectData.InplaySkillEffectList.Contains((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.ReflectionClass) ||
                card.SkillApplyInformation.IsDrain != inplayEffectData.InplaySkillEffectList.Contains((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Drain) ||
                card.Skills._skillTimingInfo.IsWhenDestroy != inplayEffectData.InplaySkillEffectList.Contains((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.WhenDestroy))
            {
                return true;
            }

            // The white-ritual codes are checked only for field and chant-field cards.
            if ((card.IsField || card.IsChantField) && 
                (card.Skills.Any(x => x is Skill_stack_white_ritual) != inplayEffectData.InplaySkillEffectList.Contains((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.QuickStackWhiteRitual) ||
                card.IsTribe(CardBasePrm.TribeType.WHITE_RITUAL) != inplayEffectData.InplaySkillEffectList.Contains((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.WhiteRitual)))
            {
                return true;
            }

            if (card.HasInductionSkill() != inplayEffectData.InplaySkillEffectList.Contains((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Induction) ||
                card.HasInductionNumberSkill() != inplayEffectData.InplaySkillEffectList.Contains((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.InductionEffect))
            {
                return true;
            }

            // For geton cards, a change is reported when the expected code is missing from the
            // cache: EffectiveGeton if GetOnCards is non-empty, otherwise Geton. The presence of
            // the other code is not checked.
            if (card.Skills.Any(x => x is Skill_geton))
            {
                if ((card.GetOnCards.Any() && !inplayEffectData.InplaySkillEffectList.Contains((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.EffectiveGeton)) ||
                    (!card.GetOnCards.Any() && !inplayEffectData.InplaySkillEffectList.Contains((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Geton)))
                {
                    return true;
                }
            }

            // The induction number, Attackable and IsCantAttackClass are compared with the values
            // held in the cached entry.
            if (card.GetInductionLabelNumber() != inplayEffectData.InductionNumber)
            {
                return true;
            }

            if (card.Attackable != inplayEffectData.Attackable)
            {
                return true;
            }

            if (card.IsCantAttackClass != inplayEffectData.IsCanAttackClass)
            {
                return true;
            }

            // False only when every comparison above matches the cached state.
            return false;
        }

        /// <summary>
        /// 盤面のカードのスキル効果情報を作る
        /// </summary>
        /// <param name="card"> 情報を付与するカード </param>
        /// <param name="inplayEffectData"> スキル効果情報のデータクラス </param>
        /// <returns> 作成したスキル効果情報リスト </returns>
        private JsonData CreateInplaySkillEffectData(BattleCardBase card, InplayCardEffectData inplayEffectData)
        {
            // Codes are added in the fixed order of the checks below; for example, a card with
            // guard and drain yields [Guard, Drain]. Every code also goes into the cached entry.
            JsonData effectData = new JsonData();
            effectData.SetJsonType(JsonType.Array);

            if (card.SkillApplyInformation.IsGuard)
            {
                effectData.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Guard);
                inplayEffectData.InplaySkillEffectList.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Guard);
            }

            if (card.SkillApplyInformation.IsKiller)
            {
                effectData.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Killer);
                inplayEffectData.InplaySkillEffectList.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Killer);
            }

            if (card.SkillApplyInformation.IsUntouchable)
            {
                effectData.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Untouchable);
                inplayEffectData.InplaySkillEffectList.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Untouchable);
            }

            if (card.SkillApplyInformation.NotBeAttackedInfoList.Count > 0)
            {
                effectData.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.NotBeAttacked);
                inplayEffectData.InplaySkillEffectList.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.NotBeAttacked);
            }

            if (card.SkillApplyInformation.IsSneak)
            {
                effectData.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Sneak);
                inplayEffectData.InplaySkillEffectList.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Sneak);
            }

            if (card.SkillApplyInformation.IsSkillCantAtkAll)
            {
                effectData.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.CantAtkAll);
                inplayEffectData.InplaySkillEffectList.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.CantAtkAll);
            }

            if (card.SkillApplyInformation.IsIndependent)
            {
                effectData.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Independent);
                inplayEffectData.InplaySkillEffectList.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Independent);
            }

            if (card.SkillApplyInformation.IsDamageCutProtection)
            {
                effectData.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.DamageCutProtection);
                inplayEffectData.InplaySkillEffectList.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.DamageCutProtection);
            }

            // Either flag emits Indestructible, and a reflection-class card additionally gets its
            // own ReflectionClass code, so it carries both.
            if (card.SkillApplyInformation.IsIndestructible || card.SkillApplyInformation.IsReflectionClass)
            {
                effectData.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Indestructible);
                inplayEffectData.InplaySkillEffectList.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Indestructible);
            }

            if (card.SkillApplyInformation.IsReflectionClass)
            {
                effectData.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.ReflectionClass);
                inplayEffectData.InplaySkillEffectList.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.ReflectionClass);
            }

            if (card.SkillApplyInformation.IsDrain)
            {
                effectData.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Drain);
                inplayEffectData.InplaySkillEffectList.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Drain);
            }

            if (card.Skills._skillTimingInfo.IsWhenDestroy)
            {
                effectData.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.WhenDestroy);
                inplayEffectData.InplaySkillEffectList.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.WhenDestroy);
            }

            // Only one of the two white-ritual codes is emitted; QuickStackWhiteRitual wins when
            // the card has a Skill_stack_white_ritual skill.
            if (card.IsField || card.IsChantField)
            {
                if (card.Skills.Any(x => x is Skill_stack_white_ritual))
                {
                    effectData.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.QuickStackWhiteRitual);
                    inplayEffectData.InplaySkillEffectList.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.QuickStackWhiteRitual);
                }
                else if (card.IsTribe(CardBasePrm.TribeType.WHITE_RITUAL))
                {
                    effectData.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.WhiteRitual);
                    inplayEffectData.InplaySkillEffectList.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.WhiteRitual);
                }
            }

            if (card.HasInductionSkill())
            {
                effectData.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Induction);
                inplayEffectData.InplaySkillEffectList.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Induction);
            }

            if (card.HasInductionNumberSkill())
            {
                effectData.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.InductionEffect);
                inplayEffectData.InplaySkillEffectList.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.InductionEffect);
            }

            // A geton card gets EffectiveGeton while it has cards on it, otherwise Geton.
            if (card.Skills.Any(x => x is Skill_geton))
            {
                if (card.GetOnCards.Any())
                {
                    effectData.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.EffectiveGeton);
                    inplayEffectData.InplaySkillEffectList.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.EffectiveGeton);
                }
                else
                {
                    effectData.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Geton);
                    inplayEffectData.InplaySkillEffectList.Add((int)NetworkBattleReceiver.ReplayInplaySkillEffectType.Geton);
                }
            }

            return effectData;
        }
        #endregion

        #region デッキ情報
        /// <summary>
        /// デッキ情報を作る
        /// </summary>
        /// <param name="player"> 記録を行うプレイヤー </param>
        private void RecordDeckInfo(BattlePlayerBase player)
        {
            // Filled by RecordDeckSkillDescriptionValueListText, which adds only the deck-skill
            // cards whose description values changed.
            JsonData cardData = new JsonData();
            cardData.SetJsonType(JsonType.Array);

            //デッキスキルの説明文のテキストと値
            RecordDeckSkillDescriptionValueListText(player, cardData);

            // The DeckInfo operation is appended only if at least one deck-skill card was added.
            if (cardData.Count > 0)
            {
                JsonData deckData = new JsonData();
                deckData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.Operation).ToString()] = (int)NetworkBattleReceiver.ReplayOperationType.DeckInfo;
                deckData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.DeckInfo).ToString()] = cardData;
                _currentOperationJsonData.Add(deckData);
            }
        }
        #endregion

        #region ターン開始時の付随情報
        /// <summary>
        /// ターン開始時の付加効果による変化を記録
        /// </summary>
        /// <param name="player"> ターン開始時の開始した側のプレイヤー </param>
        private void RecordAttachedCardInfo(BattlePlayerBase player, BattlePlayerBase enemy)
        {
            // The third argument is passed as true; the operation is appended only when the built
            // data is non-empty.
            JsonData attachedCardData = CreateAttachedCardData(player, enemy, true);

            if (attachedCardData.Count > 0)
            {
                JsonData attachedData = new JsonData();
                attachedData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.Operation).ToString()] = (int)NetworkBattleReceiver.ReplayOperationType.AttachedCardInfo;
                attachedData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.AttachedCardInfo).ToString()] = attachedCardData;
                _currentOperationJsonData.Add(attachedData);
            }
        }
        #endregion

        #region ドラフト情報
        /// <summary>
        /// フュージョンのドラフト情報を作る
        /// </summary>
        private void RecordFusionCardInfo()
        {
            // Always appended, even if the fusion data is empty. The cards are taken from
            // BattleLogManager's EnemyFusionCard, never the player's.
            JsonData fusionData = new JsonData();
            fusionData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.Operation).ToString()] = (int)NetworkBattleReceiver.ReplayOperationType.FusionCardsInfo;
            //情報を取る相手を固定にする
            fusionData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.FusionCardsInfo).ToString()] = CreateFusionCardData(BattleLogManager.GetInstance().EnemyFusionCard);
            _currentOperationJsonData.Add(fusionData);
        }
        #endregion

        #region ステータス情報
        /// <summary>
        /// ステータス情報を作る
        /// </summary>
        /// <param name="player"> 記録を行うプレイヤー </param>
        /// <param name="enemy"> 記録を行うエネミー </param>
        private bool RecordStatusPanel(BattlePlayerBase player, BattlePlayerBase enemy)
        {
            JsonData currentStatusData = new JsonData();
            currentStatusData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.Operation).ToString()] = (int)NetworkBattleReceiver.ReplayOperationType.StatusPanelInfo;

            // Scans the operations already collected for MatchStartDraw entries, so this must run
            // after those draws are recorded. IsSelf 1 marks a player-side draw and 0 an
            // enemy-side draw.
            var operationNumber = ((int)NetworkBattleReceiver.ReplayCardInfoKeyType.Operation).ToString();
            var isSelfNumber = ((int)NetworkBattleReceiver.ReplayCardInfoKeyType.IsSelf).ToString();
            var specialOperations = _currentOperationJsonData
                .Where(j => j.Keys.Contains(operationNumber) && j[operationNumber].ToInt() == (int)NetworkBattleReceiver.ReplayOperationType.MatchStartDraw);
            var isDrawPlayerDeck = specialOperations.Any(j => j.Keys.Contains(isSelfNumber) && j[isSelfNumber].ToInt() == 1);
            var isDrawEnemyDeck = specialOperations.Any(j => j.Keys.Contains(isSelfNumber) && j[isSelfNumber].ToInt() == 0);

            JsonData playerStatusData = new JsonData();
            playerStatusData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.StatusPanel_HandCount).ToString()] = player.HandCardList.Count;
            playerStatusData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.StatusPanel_CemeteryCount).ToString()] = player.CemeteryList.Count;
            // When that side drew at match start, the deck count comes from the stored
            // _lastPlayerDrewDeckCount instead of the live deck size, and IsDrew is set to 1.
            playerStatusData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.StatusPanel_DeckCount).ToString()] = isDrawPlayerDeck ? _lastPlayerDrewDeckCount : player.DeckCardList.Count;
            playerStatusData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.StatusPanel_IsDrew).ToString()] = isDrawPlayerDeck ? 1 : 0;

            currentStatusData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.StatusPanel_PlayerStatus).ToString()] = playerStatusData;

            JsonData enemyStatusData = new JsonData();
            enemyStatusData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.StatusPanel_HandCount).ToString()] = enemy.HandCardList.Count;
            enemyStatusData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.StatusPanel_CemeteryCount).ToString()] = enemy.CemeteryList.Count;
            // Same rule for the enemy, using _lastEnemyDrewDeckCount.
            enemyStatusData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.StatusPanel_DeckCount).ToString()] = isDrawEnemyDeck ? _lastEnemyDrewDeckCount : enemy.DeckCardList.Count;
            enemyStatusData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.StatusPanel_IsDrew).ToString()] = isDrawEnemyDeck ? 1 : 0;

            currentStatusData[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.StatusPanel_EnemyStatus).ToString()] = enemyStatusData;
            _currentOperationJsonData.Add(currentStatusData);
            // The operation is always appended and the method always returns true.
            return true;
        }
        #endregion

        #region 説明文とその値の設定

        /// <summary>
        /// Returns the same cardData it was given, after appending entries for changed deck-skill
        /// cards; RecordDeckInfo ignores the return value and reads cardData directly.
        /// </summary>
        private JsonData RecordDeckSkillDescriptionValueListText(BattlePlayerBase player, JsonData cardData)
        {
            //デッキスキルの説明文のテキストと値
            for (int i = 0; i < player.DeckSkillCardList.Count; i++)
            {
                JsonData data = new JsonData();
                data[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.CardInfo_Index).ToString()] = player.DeckSkillCardList[i].Index;
                // Side is stored as 1 for the player and 0 otherwise, matching how entries are
                // identified alongside the index.
                data[((int)NetworkBattleReceiver.ReplayCardInfoKeyType.CardInfo_IsSelf).ToString()] = player.IsPlayer ? 1 : 0;

                // Uses the default isUpdate of true, so a card is added only when its normal or
                // evolution description values differ from its stored snapshot.
                if (RecordSkillDescriptionValueListText(player.DeckSkillCardList[i], data))
                {
                    cardData.Add(data);
                }
            }

            return cardData;
        }

        /// <summary>
        /// 残り効果回数をカードの説明文中の数値に付加するためのキーと値を紐付く配列をセットする。既存と同じならログ、更新用の変数はセットしない
        /// </summary>
        /// <param name="card"> 判定するカード </param>
        /// <param name="jsonData"> 付加するJsonData </param>
        /// <param name="isUpdate"> 更新用変数をセットするか </param>
        /// <param name="sideLogInfo"> 現在判定しているプレイヤー </param>
        private bool RecordSkillDescriptionValueListText(BattleCardBase card, JsonData jsonData, bool isUpdate = true, bool isBuffDetail = false, BattlePlayerBase.SideLogInfo sideLogInfo = null)
        {
            // Outside buff-detail mode, IsRecordingExceptBuffDetail is raised on both the card and
            // its player while the descriptions are evaluated, and lowered again before returning.
            if (!isBuffDetail)
            {
                card.IsRecordingExceptBuffDetail = true;
                card.SelfBattlePlayer.IsRecordingExceptBuffDetail = true;
            }

            bool result = false;

            //スキルの説明文のテキストと値
            List<int> skillDescriptionValueList = new List<int>();
            // Only the values appended to skillDescriptionValueList are used here.
            card.SkillDescription(sideLogInfo, false, null, "", skillDescriptionValueList);

            // Buff-detail mode and normal mode keep separate snapshot lists on the card, so each
            // mode is compared only against its own previous values.
            List<int> compareSkillDescriptionValueList = isBuffDetail ? card.ReplayBuffDetailSkillDescriptionValueList : card.ReplaySkillDescriptionValueList;
            
            // An empty value list writes nothing and leaves the snapshot as it was; for example,
            // previous [3] and current [] add no key and keep [3].
            if (skillDescriptionValueList.Count > 0)
            {
                // Values are written when they differ from the snapshot or when isUpdate is false.
                // For example, with snapshot [2,1] and current [2,1], nothing is written if
                // isUpdate is true, but the values are written if it is false.
                if (!compareSkillDescriptionValueList.SequenceEqual(skillDescriptionValueList) || !isUpdate)
                {
                    jsonData[_skillDescriptionValueListText] = new JsonData();
                    jsonData[_skillDescriptionValueListText].SetJsonType(JsonType.Array);

                    for (int j = 0; j < skillDescriptionValueList.Count; j++)
                    {

                        jsonData[_skillDescriptionValueListText].Add(skillDescriptionValueList[j]);
                    }

                    // The snapshot is replaced only in update mode, so forced turn-start writes do
                    // not affect later comparisons.
                    if (isUpdate)
                    {
                        if (isBuffDetail)
                        {
                            // The freshly built list instance itself becomes the snapshot.
                            card.ReplayBuffDetailSkillDescriptionValueList = skillDescriptionValueList;
                        }
                        else
                        {
                            card.ReplaySkillDescriptionValueList = skillDescriptionValueList;
                        }
                    }

                    // The result becomes true if either the normal or the evolution values were
                    // written.
                    result = true;
                }
            }

            //進化スキルの説明文のテキストと値
            List<int> evoSkillDescriptionValueList = new List<int>();
            // Evolution description values follow the same compare-and-write rules, with their own
            // snapshot lists.
            card.EvoSkillDescription(sideLogInfo, false, null, "", evoSkillDescriptionValueList);

            List<int> compareEvoSkillDescriptionValueList = isBuffDetail ? card.ReplayBuffDetailEvoSkillDescriptionValueList : card.ReplayEvoSkillDescriptionValueList;
            
            if (evoSkillDescriptionValueList.Count > 0)
            {
                if (!compareEvoSkillDescriptionValueList.SequenceEqual(evoSkillDescriptionValueList) || !isUpdate)
                {
                    jsonData[_evoSkillDescriptionValueListText] = new JsonData();
                    jsonData[_evoSkillDescriptionValueListText].SetJsonType(JsonType.Array);

                    for (int j = 0; j < evoSkillDescriptionValueList.Count; j++)
                    {

                        jsonData[_evoSkillDescriptionValueListText].Add(evoSkillDescriptionValueList[j]);
                    }

                    if (isUpdate)
                    {
                        if (isBuffDetail)
                        {
                            card.ReplayBuffDetailEvoSkillDescriptionValueList = evoSkillDescriptionValueList;
                        }
                        else
                        {
                            card.ReplayEvoSkillDescriptionValueList = evoSkillDescriptionValueList;
                        }
                    }

                    result = true;
                }
            }

            // Lowers the flags raised at the start, again only outside buff-detail mode.
            if (!isBuffDetail)
            {
                card.IsRecordingExceptBuffDetail = false;
                card.SelfBattlePlayer.IsRecordingExceptBuffDetail = false;
            }

            return result;
        }
        #endregion
    }
}

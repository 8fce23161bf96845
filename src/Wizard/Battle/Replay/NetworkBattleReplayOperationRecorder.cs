/*
 * Builds a JSON replay of a networked battle and manages the replay folders on disk. The
 * constructor prunes the replay root and creates a folder named after the current time, which
 * RenameDirectoryToBattleId can later rename to the battle ID. Match setup data (players, decks,
 * start time) goes into one JsonData object, _setupJsonData. Each in-battle event becomes a small
 * JsonData entry tagged with an OperationKey number and appended to _currentOperationJsonData.
 * Some events are written in two steps: a start call appends a partial entry, and a later call
 * finds that entry by its OperationKey and completes it, so the two calls must come in that order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;

namespace Wizard.Battle.Replay
{
    public partial class NetworkBattleReplayOperationRecorder
    {
        #region 変数
        /// <summary>
        /// GeneralWorkData格納ディレクトリ
        /// </summary>
        public static string RecordDirectoryPath => Application.persistentDataPath + "/NewReplay/";

        /// <summary>
        /// Names of the four SkillDescriptionValueListEnumRaw members, turned into strings once per
        /// recorder instance rather than at each use.
        /// </summary>
        private readonly string _skillDescriptionValueListText = SkillDescriptionValueListEnumRaw.EffectCountList.ToString();
        private readonly string _evoSkillDescriptionValueListText = SkillDescriptionValueListEnumRaw.EvoEffectCountList.ToString();
        private readonly string _copiedSkillDescriptionValueListText = SkillDescriptionValueListEnumRaw.CopiedEffectCountList.ToString();
        private readonly string _copiedEvoSkillDescriptionValueListText = SkillDescriptionValueListEnumRaw.CopiedEvoEffectCountList.ToString();

        /// <summary>
        /// Taken from GameMgr in the constructor. CreateBattleInfoFilter reads both sides' class
        /// and subclass IDs from it, and RecordBattleInfo reads the battle type from it.
        /// </summary>
        private DataMgr _dataMgr;

        /// <summary>
        /// プレイヤーの操作情報を格納するリスト
        /// </summary>
        private readonly List<JsonData> _operationJsonDataList = new List<JsonData>();

        /// <summary>
        /// 現在実行中の操作情報
        /// </summary>
        private List<JsonData> _currentOperationJsonData = new List<JsonData>();

        /// <summary>
        /// リプレイ開始情報
        /// </summary>
        private JsonData _setupJsonData = new JsonData();

        /// <summary>
        /// ファイル名
        /// </summary>
        private string _filePath;

        private List<string> _preLoadResourceList = new List<string>();

        /// <summary>
        /// ターンの操作情報を格納するリスト
        /// </summary>
        private readonly List<JsonData> _turnStartJsonDataList = new List<JsonData>();

        /// <summary>
        /// 試合ログの情報を格納するリスト
        /// </summary>
        private readonly List<JsonData> _battleLogJsonDataList = new List<JsonData>();

        /// <summary>
        /// 現在実行中の試合ログ情報
        /// </summary>
        private List<JsonData> _currentBattleLogJsonDataList = new List<JsonData>();

        /// <summary>
        /// jsonに記録するユニークな破壊カードリスト
        /// </summary>
        private List<BattleCardBase> _destroyCardList = new List<BattleCardBase>();

        /// <summary>
        /// jsonに記録するユニークな破壊カードリスト
        /// </summary>
        private List<BattleCardBase> _banishCardList = new List<BattleCardBase>();

        /// <summary>
        /// 直近の効果発動で召喚されたカードリスト
        /// </summary>
        private List<BattleCardBase> _latestSummonedCardList = new List<BattleCardBase>();

        /// <summary>
        /// カードとバフのペアを記録するペアリスト
        /// </summary>
        private List<BuffAndCard> _buffAndCardList = new List<BuffAndCard>();

        /// <summary>
        /// ターンの開始ログの位置を保管しておくリスト
        /// </summary>
        private List<int> _turnStartIndexList = new List<int>();

        /// <summary>
        /// 試合中に変更された共鳴区分のフラグ
        /// </summary>
        private bool _playerChangeResonance, _enemyChangeResonance;

        private JsonData _effectData = new JsonData();

        /// <summary>
        /// 最後に記録した進化のデータ
        /// </summary>
        private JsonData _latestEvolveData;

        /// <summary>
        /// 最後に記録したスキル進化のデータ
        /// </summary>
        private JsonData _latestSkillEvolveData;

        private JsonData _latestCompSelectData;

        private JsonData _latestCompFusionData;

        private List<JsonData> _processingSkillStartData = new List<JsonData>();

        /// <summary>
        /// _isImmediate is set to true by RecordPlay once the play entry has been appended.
        /// </summary>
        private bool _isImmediate, _isCompSelect;
        private List<JsonData> _skillStartDataDuaringLeaveCard = new List<JsonData>();
        private bool _isReturnEnemyCard;
        private bool _isTurnStart;

        private bool _isDuaringLeaveCard;
        private List<JsonData> _latestAddToHandCardInfoList = new List<JsonData>();
        private List<JsonData> _latestMyRotationBonusInfoList = new List<JsonData>();

        private bool _isAfterTurnEndFinish;

        private List<int> _addToHandCardIndex = new List<int>();

        private bool _isUpdatePlayerMyRotationBonus;
        private bool _isUpdateEnemyMyRotationBonus;

        private List<InplayCardEffectData> _inplayCardEffectDataList = new List<InplayCardEffectData>();

        private int _lastPlayerDrewDeckCount;
        private int _lastEnemyDrewDeckCount;
        #endregion

        #region リプレイ保存に関わるフィルター
        /// <summary>
        /// Limit on replay folders. The constructor deletes the oldest folders until fewer than
        /// this number remain, so once the new battle's folder is added there are at most 30 at the
        /// start of a battle.
        /// </summary>
        private const int REPLAY_MAX = 30;

        /// <summary>
        /// One filter for each master battle-info entry that matches this side's class or subclass.
        /// These lists stay empty until SetupBattleInfoFilter runs.
        /// </summary>
        private List<BattleInfoFilter> _playerBattleInfoFilterList;
        
        private List<BattleInfoFilter> _enemyBattleInfoFilterList;
        #endregion
        
        /// <summary>
        /// Prepares a fresh folder for this battle's replay and removes stale or excess folders, in
        /// that order, before any recording happens.
        /// </summary>
        public NetworkBattleReplayOperationRecorder()
        {
            // The folder name is the current time written as year, month, day, hour, minute and
            // second, so it is exactly 14 characters long. It is kept until
            // RenameDirectoryToBattleId swaps it for the battle ID.
            _filePath = RecordDirectoryPath + PlayerStaticData.UserTime.GetNowTime().ToString("yyyyMMddHHmmss") + "/";
            // The root is created first so that GetDirectories below does not fail on a device
            // that has never saved a replay.
            if (!Directory.Exists(RecordDirectoryPath))
            {
                Directory.CreateDirectory(RecordDirectoryPath);
            }

            //古斯ディレクトリの削除
            var directoryArray = Directory.GetDirectories(RecordDirectoryPath, "*", SearchOption.TopDirectoryOnly);
            for (var i = 0; i < Enumerable.Count(directoryArray); i++)
            {
                // Any folder whose name has 14 or more characters is deleted. This matches every
                // leftover timestamp folder from a battle that was never renamed, and also any
                // other name of that length. It runs before this battle's folder exists, so the
                // new folder cannot be caught.
                if (Path.GetFileName(directoryArray[i]).Length >= 14)
                {
                    Directory.Delete(directoryArray[i], true);
                }
            }
            
            //30件超えたとしてもまだ試合中の場合どうにもできない。終了時、30件を超えている場合は適時古い奴を削除する。
            while (Directory.GetDirectories(RecordDirectoryPath, "*", SearchOption.TopDirectoryOnly).Length >= REPLAY_MAX)
            {
                Directory.Delete(Directory.GetDirectories(RecordDirectoryPath, "*", SearchOption.TopDirectoryOnly).OrderBy(d => Directory.GetLastWriteTime(d)).First(), true);
            }
            
            // Created only after pruning, so the new folder can never be picked as the oldest or
            // matched by the length rule.
            Directory.CreateDirectory(_filePath);
            _dataMgr = GameMgr.GetIns().GetDataMgr();

            // Both lists start empty here; SetupBattleInfoFilter fills them.
            _playerBattleInfoFilterList = new List<BattleInfoFilter>();
            _enemyBattleInfoFilterList = new List<BattleInfoFilter>();
        }

        /// <summary>
        /// Marks that one side's resonance changed during the battle. Each flag is only ever set to
        /// true here, and this method does not reset it.
        /// </summary>
        public void ChangeResonance(bool isPlayer)
        {
            if (isPlayer)
            {
                _playerChangeResonance = true;
            }
            else
            {
                _enemyChangeResonance = true;
            }
        }

        /// <summary>
        /// ディレクトリ名をバトルIDにリネーム
        /// </summary>
        private void RenameDirectoryToBattleId()
        {
            // When the battle ID is empty, the folder keeps its timestamp name and _filePath is
            // left unchanged.
            var battleId = GetBattleId();
            if (battleId == string.Empty)
            {
                return;
            }
            // The DirectoryInfo is taken from the old path before _filePath is switched, so MoveTo
            // moves the existing folder and later uses of _filePath point to the battle-ID folder.
            var directoryInfo = new DirectoryInfo(_filePath);
            _filePath = RecordDirectoryPath + battleId + "/";
            directoryInfo.MoveTo(_filePath);
        }

        /// <summary>
        /// バトルIDを渡す
        /// </summary>
        private string GetBattleId()
        {
            // Chooses the source in priority order. A battle resumed by recovery uses the numeric
            // ID from BattleRecoveryInfo, converted to text. Otherwise a room battle uses
            // RoomBattleMatching, and any other battle uses DoMatchingDetail.
            string battleId;
            if (Data.BattleRecoveryInfo != null)
            {
                battleId = Data.BattleRecoveryInfo.battle_id.ToString();
            }
            else if (GameMgr.GetIns().GetDataMgr().IsRoomBattleType())
            {
                battleId = Data.RoomBattleMatching.data.battleId;
            }
            else
            {
                battleId = Data.DoMatchingDetail.data.battleId;
            }

            return battleId;
        }
        
        public void SetupBattleInfoFilter()
        {
            // Builds the filter lists for both sides from the master battle info; run once the
            // battle's players exist.
            var battleManagerBase = BattleManagerBase.GetIns();

            //リカバリーで始まった試合の場合 一旦バトル開始の情報を記録
            if (battleManagerBase.IsRecovery)
            {
                // A battle resumed by recovery records its start info here, before the filters are
                // built.
                RecordBattleStartInfo();
            }

            // The pair puts the side's own player first, so its filters are set up from that
            // side's point of view. The enemy's call below swaps the order.
            CreateBattleInfoFilter(new BattlePlayerReadOnlyInfoPair(battleManagerBase.BattlePlayer, battleManagerBase.BattleEnemy), battleManagerBase.BattlePlayer.Class, _playerBattleInfoFilterList);
            CreateBattleInfoFilter(new BattlePlayerReadOnlyInfoPair(battleManagerBase.BattleEnemy, battleManagerBase.BattlePlayer), battleManagerBase.BattleEnemy.Class, _enemyBattleInfoFilterList);
        }
        
        private void CreateBattleInfoFilter(BattlePlayerReadOnlyInfoPair playerInfoPair, BattleCardBase classCard, List<BattleInfoFilter> battleInfoFilterList)
        {
            // Master battle-info entries for this side. Each entry is checked against the side's
            // class and subclass.
            var battleInfoList = Data.Master.GetBattleInfo(classCard.IsPlayer);

            // Both IDs are turned into strings because ClanIdList is checked with string
            // arguments. An entry is kept when it lists either the class ID or the subclass ID.
            var classId = classCard.IsPlayer ? _dataMgr.GetPlayerClassId().ToString() : _dataMgr.GetEnemyClassId().ToString();
            var subClassId = classCard.IsPlayer ? _dataMgr.GetPlayerSubClassId().ToString() : _dataMgr.GetEnemySubClassId().ToString();
            
            for (var i = 0; i < battleInfoList.Count; i++)
            {
                // A filter object is created for every entry, but it is only added to the list
                // when the clan check passes.
                var filter = new BattleInfoFilter();
                if (battleInfoList[i].ClanIdList.Contains(classId) || battleInfoList[i].ClanIdList.Contains(subClassId))
                {
                    // The empty option and the condition checker are created only when the entry
                    // has a condition or a card-list target. Entries with neither keep whatever
                    // defaults BattleInfoFilter gives them.
                    if (!string.IsNullOrEmpty(battleInfoList[i].Condition) || !string.IsNullOrEmpty(battleInfoList[i].CardListTarget))
                    {
                        var emptyOption = new SkillOptionValue(SkillOptionStructRaw.EMPTY_LINE);
                        emptyOption.SetupFilterVariable(playerInfoPair, classCard, false, null, null);
                        var checker = new SkillConditionCheckerOption();
                        filter.EmptyOption = emptyOption;
                        filter.CheckerOption = checker;
                    }

                    if (!string.IsNullOrEmpty(battleInfoList[i].Condition))
                    {
                        var contentInfoList = new List<SkillFilterCreator.ContentInfo>();
                        var ifStatementTextList = new List<string>();
                        // The condition text is split into separate if-statement strings. Each
                        // statement is then added into the same ConditionSkillFilterCollection, so
                        // the filter holds all of them together.
                        SkillCreator.ParseCondition(battleInfoList[i].Condition, ref contentInfoList, ref ifStatementTextList);

                        var conditionFilter = new ConditionSkillFilterCollection();
                        for (var j = 0; j < ifStatementTextList.Count; j++)
                        {
                            SkillFilterCreator.SetupCondition(conditionFilter, ifStatementTextList[j], classCard, null);
                        }

                        filter.ConditionFilter = conditionFilter;
                    }
                    else
                    {
                        // With no condition text, ConditionFilter is set to null explicitly.
                        filter.ConditionFilter = null;
                    }

                    if (!string.IsNullOrEmpty(battleInfoList[i].CardListTarget))
                    {
                        var contentInfoList = new List<SkillFilterCreator.ContentInfo>();
                        var targetList = new List<string>();
                        var contentsList = new List<string>();
                        // The card-list target text is parsed into target strings. Each one is
                        // added to a single ApplySkillTargetFilterCollection, in the same way as
                        // the condition above.
                        SkillCreator.ParseTarget(battleInfoList[i].CardListTarget, ref contentInfoList, ref targetList, ref contentsList);

                        var targetFilter = new ApplySkillTargetFilterCollection();
                        foreach (var target in targetList)
                        {
                            SkillFilterCreator.SetupTarget(targetFilter, target, classCard, null);
                        }

                        filter.TargetFilter = targetFilter;
                    }
                    else
                    {
                        filter.TargetFilter = null;
                    }

                    // The entry's value is wrapped as an option string and bound to the same point
                    // of view as the conditions; for example, a Value of 3 becomes "v=3".
                    var option = new SkillOptionValue("v=" + battleInfoList[i].Value);
                    option.SetupFilterVariable(playerInfoPair, classCard, false, null, null);

                    filter.OptionValue = option;
                    // Priority is stored as text, not as a number.
                    filter.Priority = battleInfoList[i].Priority.ToString();
                    
                    battleInfoFilterList.Add(filter);
                }
            }
        }

        /// <summary>
        ///  バトルの状態を記録
        /// </summary>
        private void RecordBattleInfo()
        {
            // Fills the match setup fields of _setupJsonData. Keys ending in 1 describe this
            // client's player, and keys ending in 2 describe the opponent.
            var battleManagerBase = BattleManagerBase.GetIns();
            var infoData = GameMgr.GetIns().GetNetworkUserInfoData();

            _setupJsonData["battleId"] = GetBattleId();
            // The seed is written as a fixed -1 rather than taken from the battle.
            _setupJsonData["seed"] = -1;
            _setupJsonData["fieldId"] = battleManagerBase.BackgroundId;
            // firstTurn holds the viewer ID of the side that moves first: this client's own ID
            // when IsFirst is true, otherwise the opponent's ID.
            _setupJsonData["firstTurn"] = battleManagerBase.IsFirst ? PlayerStaticData.UserViewerID : infoData.GetOpponentUserID();
            _setupJsonData["deck_format"] = (int)_dataMgr.m_BattleType;

            // 自分の情報
            _setupJsonData["vid1"] = PlayerStaticData.UserViewerID;
            _setupJsonData["name1"] = infoData.GetSelfName();
            _setupJsonData["charaId1"] = infoData.GetSelfCharaId();
            _setupJsonData["classId1"] = infoData.GetSelfClassId();
            _setupJsonData["subclassId1"] = infoData.GetSelfSubClassId();
            _setupJsonData["emblemId1"] = infoData.GetSelfEmblemId();
            _setupJsonData["degreeId1"] = infoData.GetSelfDegreeId();
            _setupJsonData["countryCode1"] = infoData.GetSelfCountryCode();
            _setupJsonData["sleeveId1"] = infoData.GetSelfSleeveId();
            _setupJsonData["battlePoint1"] = infoData.GetSelfBattlePoint();
            _setupJsonData["masterPoint1"] = infoData.GetSelfMasterPoint();
            _setupJsonData["rank1"] = infoData.GetSelfRank();
            _setupJsonData["isOfficial1"] = infoData.GetSelfIsOfficialUser();
            _setupJsonData["chaosId1"] = infoData.GetSelfChaosId();
            _setupJsonData["rotationId1"] = infoData.GetSelfMyRotationId();

            // 相手の情報
            _setupJsonData["vid2"] = infoData.GetOpponentUserID();
            _setupJsonData["name2"] = infoData.GetOpponentName();
            _setupJsonData["charaId2"] = infoData.GetOpponentCharaId();
            _setupJsonData["classId2"] = infoData.GetOpponentClassId();
            _setupJsonData["subclassId2"] = infoData.GetOpponentSubClassId();
            _setupJsonData["emblemId2"] = infoData.GetOpponentEmblemId();
            _setupJsonData["degreeId2"] = infoData.GetOpponentDegreeId();
            _setupJsonData["countryCode2"] = infoData.GetOpponentCountryCode();
            _setupJsonData["sleeveId2"] = infoData.GetOpponentSleeveId();
            _setupJsonData["battlePoint2"] = infoData.GetOpponentBattlePoint();
            _setupJsonData["masterPoint2"] = infoData.GetOpponentMasterPoint();
            _setupJsonData["rank2"] = infoData.GetOpponentRank();
            _setupJsonData["isOfficial2"] = infoData.GetOpponentIsOfficialUser();
            _setupJsonData["chaosId2"] = infoData.GetOpponentChaosId();
            _setupJsonData["rotationId2"] = infoData.GetOpponentMyRotationId();
        }

        /// <summary>
        ///  バトル開始の状態を記録
        /// </summary>
        public void RecordBattleStartInfo()
        {
            // Adds the start time and both decks to _setupJsonData. SetupBattleInfoFilter also
            // calls it for battles resumed by recovery.
            var infoData = GameMgr.GetIns().GetNetworkUserInfoData();

            // 自分のデッキ
            _setupJsonData["battle_start_time"] = PlayerStaticData.UserTime.GetNowTime().Ticks.ToString();

            RecordDeck("deck1", infoData.GetSelfDeck());

            // 相手のデッキ
            var oppoDeck = infoData.GetOpponentDeck();
            RecordDeck("deck2", oppoDeck);
            // The opponent deck's size is stored next to deck2.
            _setupJsonData["oppoDeckCount"] = oppoDeck.Count;
            _setupJsonData["card_master_id"] = (int)CardMaster.BatttleCardMasterId;
        }

        /// <summary>
        /// Writes a deck as an array of objects holding idx and cardId, in list order; for example,
        /// a two-card list gives entries with idx 0 and idx 1.
        /// </summary>
        private void RecordDeck(string deckName, List<CardDataModel> cards)
        {
            var jsonList = new JsonData();
            _setupJsonData[deckName] = jsonList;
            // The type is set to array explicitly, so the value is still an array when the deck
            // has no cards.
            jsonList.SetJsonType(JsonType.Array);
            for (var i = 0; i < cards.Count; i++)
            {
                var json = new JsonData();
                json.SetJsonType(JsonType.Object);
                json["idx"] = i;
                json["cardId"] = cards[i].CardId;
                jsonList.Add(json);
            }
        }
        
        /// <summary>
        /// マリガン開始
        /// </summary>
        public void RecordMulliganStart(BattlePlayerBase player, List<BattleCardBase> cards)
        {
            var handCards = new JsonData();
            handCards.SetJsonType(JsonType.Array);

            // The key depends on which side is recorded. The own hand stores each card's index and
            // skill-description values, while the enemy hand stores bare indices.
            var key = string.Empty;

            if (player.IsPlayer)
            {
                key = OperationKey.MulliganHandPlayer.ToString();
                for (var i = 0; i < cards.Count; i++)
                {
                    var card = new JsonData();
                    card[BattleReplayKey.Index.ToString()] = cards[i].Index;
                    RecordSkillDescriptionValueListText(cards[i], card);
                    handCards.Add(card);
                }
            }
            else
            {
                key = OperationKey.MulliganHandEnemy.ToString();

                for (var i = 0; i < cards.Count; i++)
                {
                    handCards.Add(cards[i].Index);
                }
            }

            //相手マリガンのライン
            var latestMulliganJsonData = _currentOperationJsonData.LastOrDefault(d => d.Keys.Contains(BattleReplayKey.OperationKey.ToString()) &&
                                                                                      d[BattleReplayKey.OperationKey.ToString()].ToInt() == (int)OperationKey.MulliganStart);
            // Both sides' hands share one MulliganStart entry. The first call appends a new entry.
            // The second call finds it as the last entry with that key, attaches its hand under
            // its own key and hands the batch to RecordCurrentOperationJsonData. For example, if
            // the player calls first, the entry gets MulliganHandPlayer; when the enemy calls
            // next, the same entry gains MulliganHandEnemy and is recorded.
            if (latestMulliganJsonData != null)
            {
                latestMulliganJsonData[key] = handCards;
                RecordCurrentOperationJsonData(false);
                return;
            }

            // First of the two calls: a new entry that holds only this side's hand and waits for
            // the other side.
            var json = new JsonData();
            json[BattleReplayKey.OperationKey.ToString()] = (int)OperationKey.MulliganStart;
            json[key] = handCards;
            _currentOperationJsonData.Add(json);
        }

        /// <summary>
        /// Playerがマリガンでカード交換をした時
        /// </summary>
        /// <param name="completeCards"></param>
        public void RecordPlayerMulliganReplaceCards(List<BattleCardBase> completeCards)
        {
            // Records the player's cards after the mulligan swap with index and skill-description
            // values. Battle info and deck info are then added before the batch is handed on.
            var json = new JsonData();
            json[BattleReplayKey.OperationKey.ToString()] = (int)OperationKey.MulliganReplacePlayer;
            json[BattleReplayKey.IsPlayer.ToString()] = 1;

            var data = new JsonData();
            data.SetJsonType(JsonType.Array);
            for (var i = 0; i < completeCards.Count; i++)
            {
                var completeCard = new JsonData();
                completeCard[BattleReplayKey.Index.ToString()] = completeCards[i].Index;
                RecordSkillDescriptionValueListText(completeCards[i], completeCard);
                data.Add(completeCard);
            }

            json[BattleReplayKey.MulliganReplaceCardDataList.ToString()] = data;

            _currentOperationJsonData.Add(json);
            
            var battleManagerBase = BattleManagerBase.GetIns();
            RecordBattleInfo(battleManagerBase.BattlePlayer, battleManagerBase.BattleEnemy, (int)OperationKey.MulliganReplacePlayer);
            RecordDeckInfo(battleManagerBase.BattlePlayer);
            RecordCurrentOperationJsonData(false);
        }

        /// <summary>
        /// Enemyがマリガンでカード交換をした時<br/>
        /// </summary>
        public void RecordEnemyMulliganReplaceCards(List<int> completeCards)
        {
            // The enemy side stores only the card indices, under IndexList, and adds no deck info
            // before the batch is handed on.
            var json = new JsonData();
            json[BattleReplayKey.OperationKey.ToString()] = (int)OperationKey.MulliganReplacePlayer;
            json[BattleReplayKey.IsPlayer.ToString()] = 0;

            var data = new JsonData();
            data.SetJsonType(JsonType.Array);
            for (var i = 0; i < completeCards.Count; i++)
            {
                data.Add(completeCards[i]);
            }

            json[BattleReplayKey.IndexList.ToString()] = data;

            _currentOperationJsonData.Add(json);
            
            var battleManagerBase = BattleManagerBase.GetIns();
            RecordBattleInfo(battleManagerBase.BattlePlayer, battleManagerBase.BattleEnemy, (int)OperationKey.MulliganReplaceEnemy);
            RecordCurrentOperationJsonData(false);
        }

        public void RecordPlay(BattleCardBase originalCard, BattleCardBase playCard, bool isChoiceBrave)
        {
            var json = new JsonData();
            json[BattleReplayKey.OperationKey.ToString()] = (int)OperationKey.Evolve;

            // The card info is built from originalCard. When playCard is a different object, its
            // skill-description values overwrite the ones taken from the original.
            var card = CreateCardInfo(originalCard, true, false, true);

            if (originalCard != playCard)
            {
                RecordSkillDescriptionValueListText(playCard, card);
            }

            RecordUnionBurstAndSkyboundArt(playCard, card);

            // The same InplayCardEffectData object is kept in _inplayCardEffectDataList and also
            // serialized into this card's entry.
            var effectData = new InplayCardEffectData(playCard);
            _inplayCardEffectDataList.Add(effectData);
            card[BattleReplayKey.SkillEffectDataList.ToString()] = CreateInplaySkillEffectData(playCard, effectData);
            
            // 誘発元の印となる数値を保存する.
            card[BattleReplayKey.InductionLabelNumber.ToString()] = playCard.GetInductionLabelNumber();

            json[BattleReplayKey.CardData.ToString()] = card;

            // PlayedCost comes from playCard. AfterEvoCardId below is -1 when both cards share a
            // card ID, and otherwise holds playCard's ID; for example, original 100 and played 101
            // give 101.
            json[BattleReplayKey.PlayedCost.ToString()] = playCard.PlayedCost;

            //進化後のカードのIDを保存する
            json[BattleReplayKey.AfterEvoCardId.ToString()] = originalCard.CardId != playCard.CardId ? playCard.CardId : -1;
            json[BattleReplayKey.AfterEvoTransformType.ToString()] = (int)playCard.TransformInfo.Type;

            json[BattleReplayKey.PlayReasonType.ToString()] = (int)PlayReasonType.Evolve;
            json[BattleReplayKey.IsChoiceBrave.ToString()] = isChoiceBrave ? 1 : 0;

            _currentOperationJsonData.Add(json);

            // The flag is set only after the entry has been appended.
            _isImmediate = true;
        }
        
        /// <summary>
        /// 召喚時の効果から直接呼ばれる時のタイプ
        /// </summary>
        public void RecordWhenPlayEffectType(SkillCollectionBase.WhenPlayEffectType whenPlayEffectType, BattleCardBase target, bool isInvoked)
        {
            var json = new JsonData();
            json[BattleReplayKey.OperationKey.ToString()] = (int)OperationKey.WhenPlayType;
            // The target is identified by its side and its index. The two booleans are stored as 1
            // or 0, like the other flags in this class.
            json[BattleReplayKey.IsPlayer.ToString()] = target.SelfBattlePlayer.IsPlayer ? 1 : 0;
            json[BattleReplayKey.Index.ToString()] = target.Index;
            json[BattleReplayKey.WhenPlayEffectType.ToString()] = (int)whenPlayEffectType;
            json[BattleReplayKey.IsWhenPlayEffectInvoked.ToString()] = isInvoked ? 1 : 0;
            
            _currentOperationJsonData.Add(json);
        }

        public void RecordSummonToken(BattleCardBase card, List<BattleCardBase> summonCards, List<BattleCardBase> overflowCards, bool isSelf, bool isOwnerEffect, bool isIgnoreVoice, bool isRandomVoice, bool isEvoVoice)
        {
            var json = new JsonData();
            json[BattleReplayKey.OperationKey.ToString()] = (int)OperationKey.SummonToken;
            json[BattleReplayKey.IsPlayer.ToString()] = isSelf ? 1 : 0;
            json[BattleReplayKey.CardUniqueIDName.ToString()] = card.GetName();

            // Summoned tokens go first, then overflow tokens, each marked with IsOverflow 1. For
            // example, three tokens with one overflowing give two plain items followed by one
            // flagged item.
            var data = new JsonData();
            data.SetJsonType(JsonType.Array);
            for (var i = 0; i < Enumerable.Count(summonCards); i++)
            {
                var tokenData = new JsonData();
                tokenData[BattleReplayKey.CardId.ToString()] = summonCards[i].CardId;
                tokenData[BattleReplayKey.Index.ToString()] = summonCards[i].Index;
                RecordSkillDescriptionValueListText(summonCards[i], tokenData);
                data.Add(tokenData);
            }

            //あふれた分もまとめて追加
            for (var i = 0; i < overflowCards.Count; i++)
            {
                var overflowData = new JsonData();
                overflowData[BattleReplayKey.CardId.ToString()] = overflowCards[i].CardId;
                overflowData[BattleReplayKey.Index.ToString()] = overflowCards[i].Index;
                RecordSkillDescriptionValueListText(overflowCards[i], overflowData);
                overflowData[BattleReplayKey.IsOverflow.ToString()] = 1;
                data.Add(overflowData);
            }

            json[BattleReplayKey.CardDataList.ToString()] = data;

            json[BattleReplayKey.IsOwnerEffect.ToString()] = isOwnerEffect ? 1 : 0;
            json[BattleReplayKey.IsIgnoreVoice.ToString()] = isIgnoreVoice ? 1 : 0;
            json[BattleReplayKey.IsRandomVoice.ToString()] = isRandomVoice ? 1 : 0;
            json[BattleReplayKey.IsEvoVoice.ToString()] = isEvoVoice ? 1 : 0;

            // Only summonCards are added to _latestSummonedCardList; overflow cards are not. The
            // list is appended to, not replaced.
            _latestSummonedCardList.AddRange(summonCards);

            _currentOperationJsonData.Add(json);
        }

        public void RecordSummonCard(BattleCardBase card, List<BattleCardBase> summonCards, bool isSelf, bool isDeckSelf, bool isIgnoreVoice, bool isBurialRite)
        {
            var json = new JsonData();
            json[BattleReplayKey.OperationKey.ToString()] = (int)OperationKey.SummonByEffect;
            json[BattleReplayKey.IsPlayer.ToString()] = isSelf ? 1 : 0;
            json[BattleReplayKey.IsDeckPlayer.ToString()] = isDeckSelf ? 1 : 0;
            json[BattleReplayKey.CardUniqueIDName.ToString()] = card.GetName();
            json[BattleReplayKey.IsBurialRite.ToString()] = isBurialRite ? 1 : 0;

            var summonCardList = new JsonData();
            summonCardList.SetJsonType(JsonType.Array);
            // Each summoned card gets full card info, a new InplayCardEffectData kept in the
            // shared list, and its induction label number.
            for (var i = 0; i < Enumerable.Count(summonCards); i++)
            {
                var summonCard = Enumerable.ElementAt(summonCards, i);
                var jsonSummonCard = CreateCardInfo(summonCard, true, false, false);
                // スキル効果解決中フラグを記録する.
                var effectData = new InplayCardEffectData(summonCard);
                _inplayCardEffectDataList.Add(effectData);
                jsonSummonCard[BattleReplayKey.SkillEffectDataList.ToString()] = CreateInplaySkillEffectData(summonCard, effectData);
                // 誘発元の印となる数値を保存する.
                jsonSummonCard[BattleReplayKey.InductionLabelNumber.ToString()] = summonCard.GetInductionLabelNumber();
                summonCardList.Add(jsonSummonCard);
            }

            json[BattleReplayKey.CardDataList.ToString()] = summonCardList;
            json[BattleReplayKey.IsIgnoreVoice.ToString()] = isIgnoreVoice ? 1 : 0;
            // The summoned cards are appended to the recent-summon list after the JSON has been
            // built, as in RecordSummonToken.
            _latestSummonedCardList.AddRange(summonCards);

            _currentOperationJsonData.Add(json);
        }
        

        public void RecordCostChange(BattleCardBase card, List<BattleCardBase> targetCards, List<int> addList, List<int> setList, List<bool> isCostUpList, bool isHalf, bool isSpellCharge,
                                     bool isOpenCard)
        {
            var json = new JsonData();
            json[BattleReplayKey.OperationKey.ToString()] = (int)OperationKey.CostChange;
            json[BattleReplayKey.IsHalf.ToString()] = isHalf ? 1 : 0;
            json[BattleReplayKey.IsSpellCharge.ToString()] = isSpellCharge ? 1 : 0;
            json[BattleReplayKey.IsOpenCard.ToString()] = isOpenCard ? 1 : 0;
            json[BattleReplayKey.IsPlayer.ToString()] = card.IsPlayer ? 1 : 0;
            json[BattleReplayKey.CardUniqueIDName.ToString()] = card.GetName();

            // Target cards are identified by GetName, not by index.
            var targetCardList = new JsonData();
            targetCardList.SetJsonType(JsonType.Array);
            for (var i = 0; i < targetCards.Count; i++)
            {
                targetCardList.Add(targetCards[i].GetName());
            }

            json[BattleReplayKey.TargetCardNameList.ToString()] = targetCardList;

            // addList, setList and isCostUpList are written as three separate arrays, each in its
            // own order. Their lengths are not checked against each other or against the targets
            // here.
            var jsonAddList = new JsonData();
            jsonAddList.SetJsonType(JsonType.Array);
            for (var i = 0; i < addList.Count; i++)
            {
                jsonAddList.Add(addList[i]);
            }

            json[BattleReplayKey.AddList.ToString()] = jsonAddList;

            var jsonSetList = new JsonData();
            jsonSetList.SetJsonType(JsonType.Array);
            for (var i = 0; i < setList.Count; i++)
            {
                jsonSetList.Add(setList[i]);
            }

            json[BattleReplayKey.SetList.ToString()] = jsonSetList;

            var jsonIsCostUpList = new JsonData();
            jsonIsCostUpList.SetJsonType(JsonType.Array);
            for (var i = 0; i < isCostUpList.Count; i++)
            {
                jsonIsCostUpList.Add(isCostUpList[i] ? 1 : 0);
            }

            json[BattleReplayKey.IsCostUpList.ToString()] = jsonIsCostUpList;

            // Effect data is attached before the entry is appended.
            SetEffectData(json);

            _currentOperationJsonData.Add(json);
        }

        public void RecordRemoveCostChange(List<SkillBase.BuffInfoContainer> targetList, bool isSpellCharge, bool isAdd)
        {
            var json = new JsonData();
            json[BattleReplayKey.OperationKey.ToString()] = (int)OperationKey.RemoveCostChange;
            json[BattleReplayKey.IsSpellCharge.ToString()] = isSpellCharge ? 1 : 0;
            json[BattleReplayKey.IsAdd.ToString()] = isAdd ? 1 : 0;

            var jsonCardUniqueIDNameList = new JsonData();
            jsonCardUniqueIDNameList.SetJsonType(JsonType.Array);
            // The two arrays run in parallel: item i holds the target's name and the position of
            // its cost modifier in that card's CostModifierList at the moment of recording.
            var jsonCostModifierIndexList = new JsonData();
            jsonCostModifierIndexList.SetJsonType(JsonType.Array);
            foreach (var t in targetList)
            {
                jsonCardUniqueIDNameList.Add(t._targetCard.GetName());
                jsonCostModifierIndexList.Add(t._targetCard.CostModifierList.IndexOf(t.CostModifier));
            }

            json[BattleReplayKey.TargetCardNameList.ToString()] = jsonCardUniqueIDNameList;
            json[BattleReplayKey.CostModifierIndexList.ToString()] = jsonCostModifierIndexList;

            _currentOperationJsonData.Add(json);
        }

        public void RecordPowerUp(BattleCardBase card, List<BattleCardBase> targetCards, int attack, int life, int multiplyAttack, int multiplyLife, int maxLife)
        {
            var json = new JsonData();
            json[BattleReplayKey.OperationKey.ToString()] = (int)OperationKey.PowerUp;
            json[BattleReplayKey.IsPlayer.ToString()] = card.IsPlayer ? 1 : 0;
            json[BattleReplayKey.CardUniqueIDName.ToString()] = card.GetName();

            var targetCardList = new JsonData();
            targetCardList.SetJsonType(JsonType.Array);
            for (var i = 0; i < targetCards.Count; i++)
            {
                targetCardList.Add(targetCards[i].GetName());
            }

            json[BattleReplayKey.TargetCardNameList.ToString()] = targetCardList;

            json[BattleReplayKey.Attack.ToString()] = attack;
            json[BattleReplayKey.Life.ToString()] = life;
            json[BattleReplayKey.MultiplyAttack.ToString()] = multiplyAttack;
            json[BattleReplayKey.MultiplyLife.ToString()] = multiplyLife;
            json[BattleReplayKey.MaxLife.ToString()] = maxLife;

            // Destroyed and banished card data is attached before the entry is appended.
            SetDestroyAndBanishCard(json);

            _currentOperationJsonData.Add(json);
        }

        /// <summary>
        /// パワーダウンの開始
        /// </summary>
        public void RecordPowerDownStart()
        {
            // Appends a placeholder entry that holds only the PowerDown key. RecordPowerDown
            // completes it later.
            var json = new JsonData();
            json[BattleReplayKey.OperationKey.ToString()] = (int)OperationKey.PowerDown;
            _currentOperationJsonData.Add(json);
        }

        /// <summary>
        /// パワダウン・セットステータスをまとめた物
        /// </summary>
        public void RecordPowerDown(BattleCardBase card, List<BattleCardBase> targetCards, int attack, int life, int maxLife, bool isSet)
        {
            // Only the last entry that has an OperationKey is checked. If it is missing or is not
            // PowerDown, the call returns and nothing is recorded.
            var json = _currentOperationJsonData.LastOrDefault(j => j.Keys.Contains(BattleReplayKey.OperationKey.ToString()));
            if (json == null || json[BattleReplayKey.OperationKey.ToString()].ToInt() != (int)OperationKey.PowerDown)
            {
                return;
            }

            if (isSet)
            {
                // With isSet, the key is rewritten to SetPower, so a later RecordPowerDown call no
                // longer finds a PowerDown entry and does nothing. Without isSet, the key stays
                // PowerDown, and a later call overwrites these fields.
                json[BattleReplayKey.OperationKey.ToString()] = (int)OperationKey.SetPower;
            }

            json[BattleReplayKey.IsPlayer.ToString()] = card.IsPlayer ? 1 : 0;
            json[BattleReplayKey.CardUniqueIDName.ToString()] = card.GetName();

            var targetCardList = new JsonData();
            targetCardList.SetJsonType(JsonType.Array);
            for (var i = 0; i < targetCards.Count; i++)
            {
                targetCardList.Add(targetCards[i].GetName());
            }

            json[BattleReplayKey.TargetCardNameList.ToString()] = targetCardList;

            json[BattleReplayKey.Attack.ToString()] = attack;
            json[BattleReplayKey.Life.ToString()] = life;
            json[BattleReplayKey.MaxLife.ToString()] = maxLife;

            // Nothing is appended here because the entry is already in _currentOperationJsonData
            // from RecordPowerDownStart.
            SetDestroyAndBanishCard(json);

            SetEffectData(json);
        }
    }
}

/*
 * Builds the battle information tab of the battle log window, a scrolling list of info rows for
 * either the player or the opponent, with two toggle buttons to switch sides. SetUp wires the
 * buttons and has to run before Show, which refreshes the enemy class parameters when needed and
 * then calls Build. Build clears the list and fills it from recorded replay data or from master
 * battle info filtered by class and skill conditions. It then appends the deck skill card row and
 * one block per fusion card. Fusion condition results are cached per side and card index across
 * rebuilds until RemoveCache drops an entry.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.UI
{
    public class BattleLogTabInformation : MonoBehaviour
    {
        /// <summary>
        /// Selects which side every row describes. SetUp resets it to true, and ChangePlayer
        /// changes it before rebuilding.
        /// </summary>
        private bool _isPlayer = true;
        /// <summary>
        /// For each card index, the pass/fail result of each FusionBattleInfo condition in master
        /// order. AddFusionDetailInfo appends one bool per condition, so list position equals the
        /// condition index. AddFusionInfo creates the empty list before first use.
        /// </summary>
        private Dictionary<int, List<bool>> _cacheFusionConditionsPlayer = new Dictionary<int, List<bool>>();
        /// <summary>
        /// Enemy-side counterpart of the player cache, with the same index layout.
        /// </summary>
        private Dictionary<int, List<bool>> _cacheFusionConditionsEnemy = new Dictionary<int, List<bool>>();

        [SerializeField]
        private UIButton _playerButton;
        [SerializeField]
        private UIButton _enemyButton;
        [SerializeField]
        private UILabel _playerLabel;
        [SerializeField]
        private UILabel _enemyLabel;
        [SerializeField]
        private BattleLogInfoTable _content;
        [SerializeField]
        private UIPanel _panel;
        public UIPanel Panel
        {
            get
            {
                return _panel;
            }
        }
        [SerializeField]
        private UIScrollView _scrollview;

        /// <summary>
        /// Read from the toggle buttons in SetUp. ChangePlayer swaps their sprites to show which
        /// side is selected.
        /// </summary>
        private UISprite _playerSprite;
        private UISprite _enemySprite;

        /// <summary>
        /// Owning window, used for the title label, drag and swipe handlers and the card list
        /// panel. It is null until SetUp runs.
        /// </summary>
        private BattleLogWindow _logWindow;

        private const string ITEM_PREFAB = "Prefab/UI/Log/BattleLogInfoItem";

        private const string FUSION_INFO_PREFAB = "Prefab/UI/Log/BattleLogFusionInfoItem";

        private const string SEPARATOR_PREFAB = "Prefab/UI/Log/BattleLogInfoSeparatorItem";

        /// <summary>
        /// Resets the tab to the player side, sets the button captions and replaces both click
        /// handlers.
        /// </summary>
        public void SetUp(BattleLogWindow logWindow)
        {
            _isPlayer = true;

            _logWindow = logWindow;

            GameMgr gameMgr = GameMgr.GetIns();

            // Watching a live room battle (not a replay) uses the room battle captions. Every
            // other case uses the normal captions.
            _playerLabel.text = (gameMgr.IsWatchBattle && !gameMgr.IsReplayBattle) ? Data.SystemText.Get("RoomBattle_0031") : Data.SystemText.Get("BattleLog_0140");
            _enemyLabel.text = (gameMgr.IsWatchBattle && !gameMgr.IsReplayBattle) ? Data.SystemText.Get("RoomBattle_0032") : Data.SystemText.Get("BattleLog_0137");

            var soundMgr = gameMgr.GetSoundMgr();

            _playerSprite = _playerButton.GetComponent<UISprite>();
            // Clearing first keeps repeated SetUp calls from stacking duplicate handlers on the
            // same button.
            _playerButton.onClick.Clear();
            _playerButton.onClick.Add(new EventDelegate(() =>
            {
                // A click on the side already shown does nothing: no sound and no rebuild.
                if (_isPlayer) return;
                soundMgr.PlaySe(Se.TYPE.SYS_TOGGLE_ON);
                ChangePlayer(true);
            }));

            _enemySprite = _enemyButton.GetComponent<UISprite>();
            _enemyButton.onClick.Clear();
            _enemyButton.onClick.Add(new EventDelegate(() =>
            {
                if (!_isPlayer) return;
                soundMgr.PlaySe(Se.TYPE.SYS_TOGGLE_ON);
                ChangePlayer(false);
            }));

            // Copying the chosen sprite into normalSprite makes it the button's resting look.
            // Pressed marks the selected player button and disabled the enemy one, matching
            // _isPlayer = true.
            _playerSprite.spriteName = _playerButton.pressedSprite;
            _playerButton.normalSprite = _playerSprite.spriteName;

            _enemySprite.spriteName = _enemyButton.disabledSprite;
            _enemyButton.normalSprite = _enemySprite.spriteName;
        }

        public void Show()
        {
            _logWindow.SetSwipeEvent();

            _logWindow._mainPanelTitle.text = Data.SystemText.Get("BattleInfo_Title");

            var dataMgr = GameMgr.GetIns().GetDataMgr();
            var enemy = BattleManagerBase.GetIns().BattleEnemy.Class;
            // The enemy's parameters are recreated when the stored enemy character id differs from
            // the enemy class's clan, before any rows read them.
            if (dataMgr.GetEnemyCharaId() != (int)enemy.BaseParameter.Clan)
            {
                enemy.CreateParameter();
            }

            Build();
        }

        /// <summary>
        /// Rebuilds the whole list for the current side, so it is called again on every side
        /// switch.
        /// </summary>
        private void Build()
        {
            // Removes rows from the previous build. LogItemWithButtonList is then replaced so it
            // holds only rows created in this build that carry a card list button.
            NGUITools.DestroyChildren(_content.transform);

            _scrollview.ResetPosition();

            _content.LogItemWithButtonList = new List<BattleLogInfoItem>();

            var systemText = Data.SystemText;

            // Replay branch: rows come from recorded info sorted by Priority. Each is matched to
            // the master entry with the same Priority to get its texts.
            if (GameMgr.GetIns().IsNewReplayBattle)
            {
                var battleMgr = BattleManagerBase.GetIns() as NewReplayBattleMgr;
                var battleInfo = _isPlayer ? battleMgr.PlayerBattleInfoData.OrderBy(d => d.Priority).ToList() : battleMgr.EnemyBattleInfoData.OrderBy(d => d.Priority).ToList();
                for (var i = 0; i < battleInfo.Count; i++)
                {
                    var matchInfo = Data.Master.GetBattleInfo(_isPlayer).FirstOrDefault(b => b.Priority == battleInfo[i].Priority);
                    // Recorded entries whose Priority has no master entry are skipped silently.
                    if (matchInfo != null)
                    {
                        var item = CreateInfoItem();
                        item.SetDescValue(systemText.Get(matchInfo.Desc), battleInfo[i].Value.ToString(), false);
                        // DisplayCardIndexList and DisplayCardIdList are read together by j, so
                        // they must be the same length.
                        if (battleInfo[i].DisplayCardIndexList.Count > 0)
                        {
                            var cardList = new List<BattleCardBase>();
                            for (var j = 0; j < battleInfo[i].DisplayCardIndexList.Count; j++)
                            {
                                var index = battleInfo[i].DisplayCardIndexList[j];
                                var id = battleInfo[i].DisplayCardIdList[j];
                                var card = battleMgr.GetBattleCardIdx(_isPlayer ? battleMgr.BattlePlayer.AllCardsWithSkillIngredient : battleMgr.BattleEnemy.AllCardsWithSkillIngredient, index);
                                // If the card now at the recorded index has another id, a fresh
                                // card is built from the recorded id. The list then shows what was
                                // recorded.
                                if (card.CardId != id)
                                {
                                    var param = CardMaster.GetInstanceForBattle().GetCardParameterFromId(id);
                                    card = battleMgr.CreateBattleCard(id, card.IsPlayer, null, param, card.SelfBattlePlayer, index);
                                }
                                cardList.Add(card);
                            }
                            cardList.Sort(CompareFusionCard);
                            item.SetCardListButton(cardList, systemText.Get(matchInfo.CardListDesc));
                            _content.LogItemWithButtonList.Add(item);
                        }
                    }
                }
            }
            else
            {
                // Live branch: master rows are filtered by the side's main or sub class id,
                // compared as strings.
                var dataMgr = GameMgr.GetIns().GetDataMgr();
                var clanId = _isPlayer ? dataMgr.GetPlayerClassId().ToString(): dataMgr.GetEnemyClassId().ToString();
                var subClanId = _isPlayer ? dataMgr.GetPlayerSubClassId().ToString() : dataMgr.GetEnemySubClassId().ToString();
                // A class id of 0 lets every master row through. Example: clanId "3" and subClanId
                // "5" list a row only if its ClanIdList holds "3" or "5".
                var clanEqNone = clanId == 0.ToString();

                foreach (var info in Data.Master.GetBattleInfo(_isPlayer))
                {
                    if (info.ClanIdList.Contains(clanId) || info.ClanIdList.Contains(subClanId) || clanEqNone)
                    {
                        var desc = systemText.Get(info.Desc);
                        // AddItem may still drop the row if its skill condition fails.
                        AddItem(info.Condition, info.Value, desc, info.CardListTarget, info.CardListDesc);
                    }
                }
            }

            // Deck skill cards come before the fusion blocks. The table and scroll view are laid
            // out after each group so both reflect the newly added children.
            AddDeckSkillCards();

            _content.Reposition();
            _scrollview.ResetPosition();

            AddFusionInfo();

            _content.Reposition();
            _scrollview.ResetPosition();
        }

        /// <summary>
        /// フィールドスキル情報を追加
        /// </summary>
        private void AddItem(string conditionText, string valueText, string desc, string cardListTarget, string cardListDescKey)
        {
            // Adds one master info row if its condition holds for the current side. The value
            // comes from evaluating valueText, and an optional card list button is built from
            // cardListTarget.
            var battleMgr = BattleManagerBase.GetIns();
            var readOnlyInfoPair = battleMgr.GetBattlePlayerInfoPair(_isPlayer);
            var self = battleMgr.GetBattlePlayer(_isPlayer).Class;
            var condCheckOption = new SkillConditionCheckerOption();
            var replaceOption = new SkillOptionValue("");
            replaceOption.SetupFilterVariable(readOnlyInfoPair, self, false, null, null);

            // An empty condition means the row is always shown.
            if (!string.IsNullOrEmpty(conditionText))
            {
                var contentList = new List<SkillFilterCreator.ContentInfo>();
                var condKeys = new List<string>();
                SkillCreator.ParseCondition(conditionText, ref contentList, ref condKeys);
                var filterCollection = new ConditionSkillFilterCollection();
                foreach (var condKey in condKeys)
                {
                    SkillFilterCreator.SetupCondition(filterCollection, condKey, self, null);
                }
                // A failed condition omits the row entirely, including any card list.
                if (!filterCollection.Filtering(readOnlyInfoPair, self, condCheckOption, replaceOption))
                {
                    return;   // フィルター条件にあわなかった
                }
            }

            // valueText is wrapped as option "v=…" so the expression can be evaluated against the
            // current side and read back through the v keyword.
            var valueOption = new SkillOptionValue("v=" + valueText);

            valueOption.SetupFilterVariable(readOnlyInfoPair, self, false, null, null);

            // オプションの置き換えを解除
            var value = valueOption.GetInt(SkillFilterCreator.ContentKeyword.v);

            var item = CreateInfoItem();
            item.SetDescValue(desc, value.ToString());

            if (!string.IsNullOrEmpty(cardListTarget))
            {
                var contentList = new List<SkillFilterCreator.ContentInfo>();
                var targetKeys = new List<string>();
                var targetExceptKeys = new List<string>();
                SkillCreator.ParseTarget(cardListTarget, ref contentList, ref targetKeys, ref targetExceptKeys);
                var filterCollection = new ApplySkillTargetFilterCollection();

                foreach (var targetKey in targetKeys)
                {
                    SkillFilterCreator.SetupTarget(filterCollection, targetKey, self, null);
                }

                // Cards matching the target filters are cast to battle cards and sorted by
                // CompareFusionCard before going into the button.
                var cards = filterCollection.Filtering(readOnlyInfoPair, condCheckOption, replaceOption).Cast<BattleCardBase>().ToList();
                cards.Sort(CompareFusionCard);

                var cardListDesc = Data.SystemText.Get(cardListDescKey);
                item.SetCardListButton(cards, cardListDesc);
                // Only rows with a card target are registered in LogItemWithButtonList.
                _content.LogItemWithButtonList.Add(item);
            }
        }

        /// <summary>
        /// フュージョン情報を追加
        /// </summary>
        private void AddFusionDetailInfo(BattleCardBase card, Transform parent, string conditionText, string valueText, string desc, int conditionIndex)
        {
            // Handles one fusion card against one FusionBattleInfo entry at conditionIndex. The
            // condition is evaluated once per card and index, and later builds reuse the cached
            // bool. A passing entry becomes either the fusion skill use row with ingredient
            // thumbnails or a plain fusion info row under parent.
            var battleMgr = BattleManagerBase.GetIns();
            var readOnlyInfoPair = battleMgr.GetBattlePlayerInfoPair(_isPlayer);
            var self = battleMgr.GetBattlePlayer(_isPlayer).Class;
            var condCheckOption = new SkillConditionCheckerOption();

            if (string.IsNullOrEmpty(conditionText))
            {
                // An empty condition still stores false at its index so later indices stay aligned
                // with master order. Such an entry never produces a row.
                var emptyCondCache = card.SelfBattlePlayer.IsPlayer ? _cacheFusionConditionsPlayer : _cacheFusionConditionsEnemy;
                // Only appends on a cache miss. Example: cache count 2 and conditionIndex 2
                // appends, while conditionIndex 1 leaves it unchanged.
                if (conditionIndex >= emptyCondCache[card.Index].Count)
                {
                    emptyCondCache[card.Index].Add(false);
                }
                return;
            }

            var condCheckCache = card.IsPlayer ? _cacheFusionConditionsPlayer : _cacheFusionConditionsEnemy;
            // Cache miss, so the condition is parsed and evaluated now and appended at position
            // conditionIndex. Example: count 2, index 2 evaluates; index 1 reuses the stored
            // result below.
            if (conditionIndex >= condCheckCache[card.Index].Count)
            {
                var contentList = new List<SkillFilterCreator.ContentInfo>();
                var condKeys = new List<string>();
                SkillCreator.ParseCondition(conditionText, ref contentList, ref condKeys);
                var filterCollection = new ConditionSkillFilterCollection();
                foreach (var condKey in condKeys)
                {
                    SkillFilterCreator.SetupCondition(filterCollection, condKey, self, null);
                }
                var replaceOption = new SkillOptionValue("");
                replaceOption.SetupFilterVariable(readOnlyInfoPair, self, false, null, null);

                condCheckOption.IsSkipPrivateCardCheck = true;  // 既にフィルター情報を絞り込んでいるためインプリズンチェックはスキップ
                // The fusion card itself is the subject of the condition check.
                var cond = filterCollection.Filtering(readOnlyInfoPair, card, condCheckOption, replaceOption);
                condCheckCache[card.Index].Add(cond);

                if (!cond)
                {
                    return; // フィルター条件にあわなかった
                }
            }
            else if (!condCheckCache[card.Index][conditionIndex])
            {
                return; // フィルター条件にあわなかった
            }

            var valueOption = new SkillOptionValue("v=" + valueText);
            // The value is evaluated with the fusion card as subject.
            valueOption.SetupFilterVariable(readOnlyInfoPair, card, false, null, condCheckOption);
            var value = valueOption.GetInt(SkillFilterCreator.ContentKeyword.v);

            // A value based on the ingredient count marks the fusion skill use count row. It is
            // shown with its ingredient cards and returns early, with no plain row.
            if (valueText.Contains("unique_base_card_id_card.count")) // フュージョンスキル自体の発動回数
            {
                var skillItem = CreateInfoItem();
                skillItem.SetDescValue(desc, value.ToString(), true);
                skillItem._summon.SetActive(true);
                skillItem._normalSeparator.SetActive(false);
                skillItem.FusionAliment.SetActive(true);

                var fusionAlimentLogitem = skillItem.GetComponentInChildren<UITable>();

                var addCards = new List<BattleCardBase>();

                // Ingredients are de-duplicated by BaseCardId, keeping the first. Example: A, A2
                // sharing A's base id, then B gives A, B.
                for (var i = 0; i < card.SkillApplyInformation.FusionIngredients.Count; ++i)
                {
                    var addCard = card.SkillApplyInformation.FusionIngredients[i].Card;
                    if (!addCards.Any(c => c.BaseParameter.BaseCardId == addCard.BaseParameter.BaseCardId))
                    {
                        addCards.Add(addCard);
                    }
                }

                addCards.Sort(CompareFusionCard);

                for(var i = 0;i < addCards.Count;++i)
                {
                    var c = addCards[i].Card;
                    var logitem = BattleLogManager.CreateLogItem();

                    // CreateLogItem can return null. That ingredient is then left out and the loop
                    // goes on.
                    if(logitem == null)
                    {
                        continue;
                    }

                    logitem.SetActiveDammyFrame(false);
                    logitem.SetCardTextureColorToGrey();
                    logitem.Setup(c, battleMgr.BattlePlayer, battleMgr, BattleLogManager.GetInstance());
                    logitem.gameObject.name = "0";
                    logitem.SetFusionIngredientInfoList();
                    logitem.transform.parent = fusionAlimentLogitem.transform;
                    logitem.transform.localScale = Vector3.one;
                    logitem.transform.localPosition = Vector3.zero;
                    logitem.gameObject.SetActive(true);

                    fusionAlimentLogitem.Reposition();
                }

                _content.Reposition();

                return;
            }

            // Plain fusion detail rows use the fusion prefab without a separator and are moved
            // under parent, which AddFusionInfo sets to the content table.
            var item = CreateInfoItem(FUSION_INFO_PREFAB);
            item.SetDescValue(desc, value.ToString());
            item.SetActiveSepatator(false);
            item.transform.SetParent(parent);
        }

        /// <summary>
        /// 情報項目を生成する
        /// </summary>
        /// <param name="path">生成するプレハブのパス</param>
        private BattleLogInfoItem CreateInfoItem(string path = ITEM_PREFAB)
        {
            // Loads the prefab from Resources on each call, so rows are not pooled. The row is
            // instantiated under the content table with reset scale and position.
            var prefab = Resources.Load(path);
            var go = Instantiate(prefab) as GameObject;
            var res = go.GetComponent<BattleLogInfoItem>();

            go.transform.parent = _content.gameObject.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;

            // Dragging on a row scrolls this tab's scroll view.
            res._widget.GetComponent<UIDragScrollView>().scrollView = _scrollview;

            // ドラッグイベントを追加
            var eventListener = UIEventListener.Get(res._widget);
            // Drag events on the row are also forwarded to the log window's drag handlers.
            eventListener.onDragStart = _logWindow.LogOnDragStart;
            eventListener.onDrag = _logWindow.LogOnDrag;
            eventListener.onDragEnd = _logWindow.LogOnDragEnd;

            return res;
        }

        /// <summary>
        /// Switches the shown side, swaps the two buttons' looks, clears any selected log item and
        /// closes the card list panel before rebuilding.
        /// </summary>
        private void ChangePlayer(bool isPlayer)
        {
            _isPlayer = isPlayer;

            if (isPlayer)
            {
                _playerSprite.spriteName = _playerButton.pressedSprite;
                _playerButton.normalSprite = _playerSprite.spriteName;

                _enemySprite.spriteName = _enemyButton.disabledSprite;
                _enemyButton.normalSprite = _enemySprite.spriteName;
            }
            else
            {
                _enemySprite.spriteName = _enemyButton.pressedSprite;
                _enemyButton.normalSprite = _enemySprite.spriteName;

                _playerSprite.spriteName = _playerButton.disabledSprite;
                _playerButton.normalSprite = _playerSprite.spriteName;
            }
            //タイトルがクリックの影響を受けてる関係で、
            //クリックしてないと常に表示されてしまう
            //  ↑ログ中にクリックしてたら選択状態を外して～
            var log = BattleLogManager.GetInstance();
            if(log._clickLogItem != null)
            {
                log._clickLogItem.OnUnClickLog();
            }

            // The open card list belongs to the previous side's rows, so it is closed before those
            // rows are destroyed in Build.
            _logWindow.HideCardListPanel();
            Build();
        }

        /// <summary>
        /// Adds one row of grey thumbnails for the current side's deck skill cards with per-card
        /// counts, followed by a separator. The opponent's cards are shown only to admin watchers.
        /// Nothing is added when the list is empty.
        /// </summary>
        public void AddDeckSkillCards()
        {
            if (!_isPlayer && !GameMgr.GetIns().IsAdminWatch)   // 相手PLのデッキスキルカードを表示しない
            {
                return;
            }

            var battleMgr = BattleManagerBase.GetIns();

            var deckSkillCards = battleMgr.GetBattlePlayer(_isPlayer).DeckSkillCardList.ToList();
            if (deckSkillCards.Count == 0)
            {
                return;
            }

            // プレミアム重複は通常カードに置き換える
            var cardDict = new Dictionary<int, BattleCardBase>();
            for (var i = 0; i < deckSkillCards.Count; ++i)
            {
                var card = deckSkillCards[i];
                var id = BattleLogManager.ConvertPremiumIdToNormalId(card.CardId);
                if (!cardDict.ContainsKey(id))
                {
                    cardDict.Add(id, card);
                }
            }

            var skillItem = CreateInfoItem();
            skillItem.SetDescValue(Data.SystemText.Get("Battle_0504"), "");
            skillItem._summon.SetActive(true);
            skillItem._normalSeparator.SetActive(false);

            var fusionAlimentLogitem = skillItem.GetComponentInChildren<UITable>();

            // カードをまとめる
            var cardToCountList = new Dictionary<BattleLogManager.CardLogInfo, BattleCardBase>();
            var cardInfoList = new List<BattleLogManager.CardLogInfo>();
            foreach (var card in deckSkillCards)
            {
                var id = BattleLogManager.ConvertPremiumIdToNormalId(card.CardId);
                var cardInfo = cardInfoList.FirstOrDefault(l => l.CardId == id);
                if (cardInfo != null)
                {
                    cardInfo.Number++;
                }
                else
                {
                    var addCardInfo = new BattleLogManager.CardLogInfo(card);
                    cardInfoList.Add(addCardInfo);
                    cardToCountList.Add(addCardInfo, card);
                }
            }
            // Groups are ordered by BattleLogManager's card log comparison, which also sets the
            // names below.
            cardInfoList.Sort(BattleLogManager.CompareCardLogInfo);

            var logMgr = BattleLogManager.GetInstance();
            var deckSkillLogs = new List<BattleLogItem>();

            var loopIndex = 0;  // objの名前にすることでsortを有効にしている(これをしないと、借金やら何やらでカードの順番がばらばらになる)
            foreach (var info in cardInfoList)
            {
                var logIndex = GetDeckSkillCardObjectIndex(deckSkillLogs, info.CardId);
                var cardCount = info.Number;
                var card = cardToCountList[info];
                if (logIndex != -1)
                {
                    // 同じカードIDのログが見つかったら既にあるものにカードの枚数とカードを追加する
                    var log = deckSkillLogs[logIndex];
                    log.ReplaceDeckSummonLogCard(card);
                    // "D3" pads to three digits, so ordering by name matches list order, e.g.
                    // "009" before "010".
                    log.gameObject.name = loopIndex.ToString("D3");
                    log.UpdateBattleLogCardCount(cardCount);
                }
                else
                {
                    // 同じカードIDが見つからなかったら新しく生成する
                    var logitem = BattleLogManager.CreateLogItem();

                    // A null log item skips the group, and because continue also skips
                    // ++loopIndex, the names stay consecutive.
                    if (logitem == null)
                    {
                        continue;
                    }

                    logitem.SetActiveDammyFrame(false);
                    logitem.SetCardTextureColorToGrey();
                    logitem.Setup(card, battleMgr.BattlePlayer, battleMgr, logMgr);
                    logitem.ReplaceDeckSummonLogCard(card);
                    logitem.gameObject.name = loopIndex.ToString("D3");
                    logitem.SetDeckSummonCardList(cardCount);
                    deckSkillLogs.Add(logitem);
                    logitem.transform.parent = fusionAlimentLogitem.transform;
                    logitem.transform.localScale = Vector3.one;
                    logitem.transform.localPosition = Vector3.zero;
                    logitem.gameObject.SetActive(true);
                }
                ++loopIndex;
            }
            // One reposition after all thumbnails are parented lays out the inner table once.
            fusionAlimentLogitem.Reposition();

            // Separator closes the deck skill block.
            CreateInfoItem(SEPARATOR_PREFAB);
        }

        /// <summary>
        /// フュージョン情報を追加
        /// </summary>
        public void AddFusionInfo()
        {
            // Player side: hand cards with at least one fusion ingredient. Enemy side:
            // BattleLogManager's EnemyFusionCard list. Each card gets a header row with its
            // thumbnail, detail rows for every FusionBattleInfo entry, then a separator.
            var battleMgr = BattleManagerBase.GetIns();

            List<BattleCardBase> fusionCardList;
            if (_isPlayer)
            {
                fusionCardList = battleMgr.BattlePlayer.HandCardList.Where(c => c.SkillApplyInformation.FusionIngredients.Count > 0).ToList();
            }
            else
            {
                fusionCardList = BattleLogManager.GetInstance().EnemyFusionCard.ToList();
            }

            if (fusionCardList.Count == 0)
            {
                return;
            }
            fusionCardList.Sort(CompareFusionCard);

            var logMgr = BattleLogManager.GetInstance();

            foreach (var card in fusionCardList)
            {
                var skillItem = CreateInfoItem();
                skillItem.SetDescValue(Data.SystemText.Get("Battle_0509"), "");
                skillItem._summon.SetActive(true);
                skillItem._normalSeparator.SetActive(false);
                skillItem.FusionAliment.SetActive(true);

                var fusionAlimentLogitem = skillItem.GetComponentInChildren<UITable>();

                var logitem = BattleLogManager.CreateLogItem();
                if (logitem == null)
                {
                    // With no log item, the header row stays but this card gets no details, cache
                    // entry or separator.
                    continue;
                }
                logitem.SetActiveDammyFrame(false);
                logitem.SetCardTextureColorToGrey();
                logitem.Setup(card, battleMgr.BattlePlayer, battleMgr, logMgr);
                logitem.gameObject.name = "0";
                logitem.SetFusionInfoList();
                logitem.transform.parent = fusionAlimentLogitem.transform;
                logitem.transform.localScale = Vector3.one;
                logitem.transform.localPosition = Vector3.zero;
                logitem.gameObject.SetActive(true);

                // The cache list must exist before AddFusionDetailInfo indexes it by card.Index.
                var condCheckCache = card.IsPlayer ? _cacheFusionConditionsPlayer : _cacheFusionConditionsEnemy;
                if (!condCheckCache.ContainsKey(card.Index))
                {
                    condCheckCache[card.Index] = new List<bool>();
                }

                // i is each entry's position in FusionBattleInfo and is used as its cache slot, so
                // master order must not change between builds.
                var i = 0;
                foreach (var info in Data.Master.FusionBattleInfo)
                {
                    // Detail rows are parented to the content table, so they follow this card's
                    // header row.
                    AddFusionDetailInfo(card, _content.transform, info.Condition, info.Value, Data.SystemText.Get(info.Desc), i);
                    i++;
                }

                fusionAlimentLogitem.Reposition();

                _content.Reposition();

                CreateInfoItem(SEPARATOR_PREFAB);
            }
        }

        /// <summary>
        /// Orders cards by the card log comparison first and breaks ties with the fusion ingredient
        /// order.
        /// </summary>
        private static int CompareFusionCard(BattleCardBase a, BattleCardBase b)
        {
            // カード名
            var result = BattleLogManager.CompareCardLogInfo(a, b);
            if (result != 0)
            {
                return result;
            }

            // フュージョン食材カードのソート処理
            return BattleLogManager.GetInstance().GetFusionOrder(a, b);
        }

        /// <summary>
        /// Linear search by normal card id, so premium and normal copies match. Returns -1 when
        /// absent.
        /// </summary>
        private static int GetDeckSkillCardObjectIndex(List<BattleLogItem> logItems, int id)
        {
            for (var i = 0; i < logItems.Count; ++i)
            {
                if (BattleLogManager.ConvertPremiumIdToNormalId(logItems[i].GetCard().CardId) == id)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Linear search by card Index. Returns -1 when absent.
        /// </summary>
        private static int GetFusionCardObjectIndex(List<BattleLogItem> logItems, int index)
        {
            for (var i = 0; i < logItems.Count; ++i)
            {
                if (index == logItems[i].GetCard().Index)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Drops one card's cached condition results so the next build evaluates them again. The
        /// side is chosen by card.IsPlayer, as in AddFusionInfo.
        /// </summary>
        public void RemoveCache(BattleCardBase card)
        {
            var condCheckCache = card.IsPlayer ? _cacheFusionConditionsPlayer : _cacheFusionConditionsEnemy;
            condCheckCache.Remove(card.Index);
        }
    }
}

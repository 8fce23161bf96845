/*
 * Shows a confirmation dialog for a boss rush hidden-boss battle with the chosen deck and its
 * ability cards, and starts that battle when confirmed. Create builds the generic dialog,
 * instantiates this prefab into it and calls Initialize. Initialize shows a loading indicator
 * while LoadResources loads the card images, plus the BossRush atlas for a repeat battle, then
 * builds the card grid and deck view before wiring the two dialog buttons. Confirming sends
 * BossRushHiddenBattleStartTask; on success MoveBattle fades out, ends the running battle when
 * needed, loads the boss AI data, sets up the enemy and switches to the battle scene. OnDestroy
 * releases what LoadResources loaded.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard
{
    using static Cute.Toolbox;
    public class SecretBossDeckConfirmDialog : MonoBehaviour
    {
        public const string LAYER_NAME = "MyPage";
        private const int DIALOG_PANEL_DEPTH = 50;
        /// <summary>
        /// Scale and depth handed to _cardLoader for every card image placed in the grid.
        /// </summary>
        private const float GRID_CARD_SCALE = 0.97f;
        private const int GRID_CARD_DEPTH = 5;

        [SerializeField]
        private UIGrid _cardGrid;
        [SerializeField]
        private CardImageHelpder _cardLoader;
        [SerializeField]
        private DeckViewHelper _deckViewHelper;
        [SerializeField]
        private UILabel _deckNameLabel;
        [SerializeField]
        private UIButton _buttonOriginal;

        private DeckData _deck;
        private List<BossRushLobbyAbilityData> _abilityList;
        /// <summary>
        /// Set when the dialog is opened for a repeat battle; it decides whether the BossRush atlas
        /// is loaded and released here and whether the running battle is ended before moving on.
        /// </summary>
        private bool _isBattleAgain;
        /// <summary>
        /// Asset paths loaded by LoadResources; OnDestroy removes exactly this group and then
        /// clears it.
        /// </summary>
        private List<string> _loadPathList = new List<string>();

        public static void Create(DeckData deck, List<BossRushLobbyAbilityData> abilityList, bool isBattleAgain = false)
        {
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(Data.SystemText.Get("Common_0021"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
            dialog.SetButtonText(Data.SystemText.Get("Common_0004"), Data.SystemText.Get("Card_0210"));
            dialog.ClickSe_Btn2 = Se.TYPE.SYS_BTN_DECIDE;
            dialog.isNotCloseWindowButton2 = true;

            // The prefab root carries this component, which is fetched back below to run
            // Initialize with the dialog it now lives in.
            GameObject obj = Instantiate(Resources.Load("UI/layoutParts/BossRush/SecretBossDeckConfirmDialog")) as GameObject;
            dialog.SetObj(obj);
            dialog.SetLayer(LAYER_NAME);
            dialog.SetPanelDepth(DIALOG_PANEL_DEPTH, false);
            var script = obj.GetComponent<SecretBossDeckConfirmDialog>();
            script.Initialize(dialog, deck, abilityList, isBattleAgain);
        }

        private void Initialize(DialogBase dialog, DeckData deck, List<BossRushLobbyAbilityData> abilityList, bool isBattleAgain)
        {
            _deck = deck;
            _abilityList = abilityList;
            _isBattleAgain = isBattleAgain;

            var cardMaster = CardMaster.GetInstance(CardMaster.CardMasterId.Default);

            // カードリスト
            var cardIdLIst = new List<int>();
            // One id per ability, in abilityList order; InitializeCardList relies on that order to
            // pair loaded card j with _abilityList[j]. Foil abilities show the foil variant of
            // their display card.
            foreach (var ability in abilityList)
            {
                var card = cardMaster.GetCardParameterFromId(ability.DisplayCardId);
                if (ability.IsFoil)
                {
                    cardIdLIst.Add(card.FoilCardId);
                }
                else
                {
                    cardIdLIst.Add(ability.DisplayCardId);
                }
            }
            _deckNameLabel.text = deck.GetDeckName();

            // ローディング表示
            UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
            
            // 素材読み込み
            StartCoroutine(LoadResources(cardIdLIst, () =>
            {
                // ローディング消す
                UIManager.GetInstance().closeInSceneCenterLoading(true);
                
                // カードリスト初期化
                InitializeCardList(cardIdLIst);

                // デッキビュー初期化
                InitializeDeckView();
                
                // ダイアログ
                dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE_TRANS;
                // The button handlers are assigned only after loading has finished and the card
                // list and deck view are built.
                dialog.onPushButton1 = () =>
                {
                    OnClickOkButton();
                };
                dialog.onPushButton2 = () =>
                {
                    OnClickDeckViewButton();
                };
            }));
        }
         
        private void InitializeDeckView()
        {
            // Adds a blue button to the deck view's card list that opens the ability detail
            // dialog, and hides the deck share button.
            _deckViewHelper.Initialize("Detail");

            // 追加のボタン
            _deckViewHelper.UICardList.SetEnableBlueButton(true, Data.SystemText.Get("BossRush_0038"), () =>
            {
                OnClickAbilityView();
            });
            
            // シェアボタンは出さない
            _deckViewHelper.SetEnableDeckShareButton(false);
        }

        private void OnClickAbilityView()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            // Opens the ability detail with no ability preselected, unlike OnClickCard.
            BossRushLobbyAbilityDetailDialog.Create(_abilityList, _abilityList.Count);
        }

        private void OnClickDeckViewButton()
        {
            _deckViewHelper.ShowDeckView(_deck);
        }
        
        private IEnumerator LoadResources(List<int> cardNoList, System.Action onFinish)
        {
            // Only a repeat battle loads the BossRush bundle here and registers its atlas as
            // resident; OnDestroy undoes both under the same flag.
            if (_isBattleAgain)
            {
                _loadPathList.Add(UIManager.GetInstance().GetSceneAssetPath(UIAtlasManager.AssetBundleNames.BossRush, ""));
                yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(_loadPathList));
                UIManager.GetInstance().AddResidentAtlas(UIAtlasManager.AssetBundleNames.BossRush);
            }
            
            var scale = GRID_CARD_SCALE;
            var depth = GRID_CARD_DEPTH;
            var teck = false;
            // The loader reports completion through a callback, so the coroutine polls a flag once
            // per frame until it fires and only then calls onFinish.
            _cardLoader.Load(cardNoList, scale, depth, CardTemplateCustomize, () =>
            {
                teck = true;
            });
            while (!teck) yield return null;
            
            onFinish.Call();
        }

        private void OnDestroy()
        {
            if (_isBattleAgain)
            {
                UIManager.GetInstance().RemoveResidentAtlas(UIAtlasManager.AssetBundleNames.BossRush);
            }
            // Runs whether or not anything was loaded; _loadPathList stays empty unless a repeat
            // battle loaded the BossRush bundle.
            Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadPathList);
            _loadPathList.Clear();
        }

        /// <summary>
        /// Applied by _cardLoader to each card template it builds, switching the normal card
        /// display to the boss rush skill card look.
        /// </summary>
        private void CardTemplateCustomize(CardListTemplate cardTemplate)
        {
            // スキルカードの素材に差し替え
            cardTemplate.SetBossRushSkillFrame();
        
            // カードの枚数について不要なためボタンを非表示にする
            cardTemplate.HideNum();
            
            // スキルカードについてのみの表示する項目以外は非表示にする
            cardTemplate.HideLabelsForBossRushSkill();
            
            // 仮テクスチャを差し替える
            cardTemplate.SetBossRushCardTexture();
        }

        private void InitializeCardList(List<int> cardNoList)
        {
            for (var j = 0; j < cardNoList.Count; j++)
            {
                // Index j pairs the j-th loaded card with the j-th ability because cardNoList was
                // built from _abilityList in the same order; ability is a per-iteration local, so
                // each click handler keeps its own ability.
                var ability = _abilityList[j];
                var buttonObj = NGUITools.AddChild(_cardGrid.gameObject, _buttonOriginal.gameObject);
                var button = buttonObj.GetComponent<UIButton>();
                UIEventListener.Get(button.gameObject).onClick = (g) =>
                {
                    OnClickCard(ability);
                };
                
                // カードオブジェクト移動
                var cardObj = _cardLoader.GetCardObjData(j).CardObj;
                // Reparenting through transform.parent keeps the world scale and changes the local
                // one, so the loader's local scale is saved and restored; the card is also centred
                // on its button.
                var scale = cardObj.transform.localScale;
                cardObj.transform.parent = button.transform;
                cardObj.transform.localPosition = Vector3.zero;
                cardObj.transform.localScale = scale;
            }

            // Laid out once, after every button has been added.
            _cardGrid.Reposition();
        }

        private void OnClickCard(BossRushLobbyAbilityData selectAbility)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            BossRushLobbyAbilityDetailDialog.Create(_abilityList, _abilityList.Count, selectAbility);
        }

        private void OnClickOkButton()
        {
            // The task is built from the deck and abilities; after the request, its QuestBossData
            // and PlayerSkillList are read by MoveBattle.
            var battleStartTask= new BossRushHiddenBattleStartTask(_deck, _abilityList);

            // バトル用データ更新通信
            UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(
                battleStartTask, 
                (ret) =>
                {
                    MoveBattle(battleStartTask);
                },
                null,
                null,
                true,
                false));
        }

        private void MoveBattle(BossRushHiddenBattleStartTask battleStartTask)
        {
            var aiSettingList = Data.Master.QuestAISettingList;
            // The boss's AI id selects the AI setting whose deck, style, emote and logic level
            // configure the enemy below.
            var settingData = aiSettingList.GetSettingData(battleStartTask.QuestBossData.AI);
            GameMgr.GetIns().GetSoundMgr().StopAllBGM(0.5f);
            // Order of steps: fade out, end the running battle if needed, load the AI CSV data,
            // then set up and load the enemy and change to the battle scene.
            UIManager.GetInstance().CreatFadeClose(() =>
            {
                // バトルを一度終了してから遷移
                BattleCleanIfNeed(() =>
                {
                    // バトルシーンへ進む前にAIとAIデッキのCsvを読み込む
                    Data.Master.LoadAICsv(new AICsvLoadingInfo(settingData.DeckId, settingData.StyleId, settingData.EmoteId), () =>
                    {
                        DataMgr gameMgr = GameMgr.GetIns().GetDataMgr();
                        // Boss life comes from the server response, and the player's skill cards
                        // are passed by original card id so the enemy's skills avoid them.
                        gameMgr.SetCurrentEnemyDeckDataFromAIDeck(
                            gameMgr.GetEnemyClassId(), //クエストで選んだ敵のクラス
                            -1,
                            settingData.LogicLevel,
                            battleStartTask.QuestBossData.Life,
                            settingData.DeckId,
                            settingData.StyleId,
                            settingData.EmoteId,
                            settingData.UseInnerEmote,
                            settingData.EnemyAiId,
                            // プレイヤーデッキの必殺技を避ける
                            battleStartTask.PlayerSkillList
                                .Select(s => s.OriginalCardId)
                                .ToList()
                        );

                        gameMgr.LoadEnemy();

                        UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
                        param.IsFadeout = false;
                        param.IsShow_CardIntroduction = true;
                        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Battle, param);
                    });
                });     
            });
        }

        private void BattleCleanIfNeed(System.Action onFinish)
        {
            // On a first battle there is nothing to end, so the flow continues at once; on a
            // repeat battle the battle control's BattleEnd coroutine runs on UIManager and
            // continues when it calls back.
            if (!_isBattleAgain)
            {
                onFinish.Call();
            }
            else
            {
                UIManager.GetInstance().StartCoroutine(BattleManagerBase.GetIns().GetBattleControl().BattleEnd(() =>
                {
                    onFinish();
                }));
            }
        }
    }
}

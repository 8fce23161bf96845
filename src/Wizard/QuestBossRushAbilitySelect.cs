/*
 * Builds the boss rush ability choice screen from a BossRushLobbyData. Init stores the candidate
 * list and lobby data, then InitCoroutine preloads replacement textures, loads one card object per
 * candidate, fills the life labels and clones one selection row per candidate before raising
 * IsReady. Each row's button leads to OnSelectAbility, which sends the chosen id over the network
 * and raises IsSelected in the connect callback. Asset paths gathered during loading are kept in
 * two lists that Final releases, and OnDestroy calls Final so the release also happens when the
 * component is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cute;
using Wizard;
using static Wizard.Data;

namespace Wizard
{
    public class QuestBossRushAbilitySelect : MonoBehaviour
    {
        #region private member
        /// <summary>
        /// Font size for the life title label, applied in SetMyHpLabel only when the text language
        /// is Cht; other languages keep the label's own size.
        /// </summary>
        private const int CHT_MYLIFE_TITLE_SIZE = 21;

        [SerializeField]
        private UIGrid _abilityObjectsGrid;
        [SerializeField]
        private QuestBossRushAbilitySelectObject _abilityObjectOriginal;
        [SerializeField]
        private UIButton _deckButton;
        [SerializeField]
        private UIButton _skillDetailButton;

        [SerializeField]
        private UILabel _myCurrentLifeLabel;
        [SerializeField]
        private UILabel _currentLifeValueLabel;
        [SerializeField]
        private UILabel _myMaxLifeLabel;
        [SerializeField]
        private FlexibleGrid _lifeGrid;
        [SerializeField]
        private CenteringUIWidget _centeringUIWidget;
        [SerializeField]
        private Camera _abilitySelectDetailCamera;

        /// <summary>
        /// Scale and depth offset applied to every loaded card template in
        /// CreateAbilityObjectsCoroutine.
        /// </summary>
        private const float CARD_SCALE = 0.86f;
        private const int CARD_DEPTH_ADD_VALUE = 5;

        // Listオブジェクトに自動的に解放されるアセットをAddしていく。
        // Listの生成/解放はこのクラスに限らず、基本的にはクラスを生成/解放する側が行うべき。
        private readonly List<string> _unloadAssetList = new List<string>();
        
        // BossRushスキル用の差し替えアセット
        private List<string> _unloadBossRushSpecialCardList = new List<string>();

        // スクロール位置が初期化されすぎるのを防ぐために、シーンに配置されているCardListTemplateを利用する。
        private readonly Dictionary<int, CardListTemplate> _abilityObjectsDic = new Dictionary<int, CardListTemplate>();

        /// <summary>
        /// Candidate list read by all three loading steps; each walks it in the same order, so
        /// positions in it line up with cardList and with the loaded card objects.
        /// </summary>
        private List<BossRushLobbyAbilityCandidateData> _abilityInfoList;
        private BossRushLobbyData _lobbyData;
        #endregion

        #region property
        // 準備完了したかどうか
        public bool IsReady
        {
            get;
            private set;
        }
        public bool IsSelected
        {
            get;
            private set;
        }
        #endregion

        #region public method
        public void Init(BossRushLobbyData lobbyData)
        {
            _abilityInfoList = lobbyData.AbilityCandidateData;
            _lobbyData = lobbyData;

            // IsReady stays false until this coroutine reaches its end, so a true value means card
            // objects, life labels and selection rows all exist.
            StartCoroutine(InitCoroutine());
        }
        #endregion

        #region private method
        private IEnumerator InitCoroutine()
        {
            // 先に別途アップロードされているイメージ入れ替えアセットを読み込む。重いのでそんなに先読みしたくない
            LoadSpeicalCardResources();
            
            // Selection rows look up card objects by ability id in _abilityObjectsDic, so the card
            // load must finish before CreateAbilitySelectObjects runs.
            yield return StartCoroutine(CreateAbilityObjectsCoroutine());

            SetMyHpLabel();

            CreateAbilitySelectObjects();

            IsReady = true;
        }

        public void Final()
        {
            // Both lists are cleared after release, so a second call (Final and then OnDestroy)
            // passes empty lists.
            Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_unloadAssetList);
            _unloadAssetList.Clear();
            
            Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_unloadBossRushSpecialCardList);
            _unloadBossRushSpecialCardList.Clear();
        }
        private void OnDestroy()
        {
            Final();
        }

        private void LoadSpeicalCardResources()
        {
            // 差し替え画像を持つBossRushスキルに限り、ロードする
            foreach (var ability in _abilityInfoList)
            {
                // Only ids accepted by IsSpecialCardId get a replacement path; the path is built
                // with false here, while CreateAbilityObjectsCoroutine later loads the path built
                // with true for the same id.
                if( CardImageHelpder.IsSpecialCardId(ability.AbilityId) )
                {
                    _unloadBossRushSpecialCardList.Add( CardImageHelpder.GetBossRushTexturePath(ability.AbilityId, false) );
                }
            }
            
            // ここで当選するスキルを先読みしておく。。
            UIManager.GetInstance().StartCoroutine( Cute.Toolbox.ResourcesManager.LoadAssetGroup(_unloadBossRushSpecialCardList, null, true, false) );
        }

        private void SetMyHpLabel()
        {
            if (CustomPreference.GetTextLanguage() == Global.LANG_TYPE.Cht.ToString())
            {
                _myCurrentLifeLabel.fontSize = CHT_MYLIFE_TITLE_SIZE;
            }
            _myCurrentLifeLabel.text = SystemText.Get("BossRush_0020");
            // With CurrentLife 3 and MaxLife 5, the value label reads "3" and the max label "/5";
            // LabelReposition then lays them out.
            _currentLifeValueLabel.text = _lobbyData.CurrentLife.ToString();
            _myMaxLifeLabel.text = "/" + _lobbyData.MaxLife.ToString();
            // Runs on UIManager's coroutine host rather than on this component, so it is started
            // apart from this object's own coroutines.
            UIManager.GetInstance().StartCoroutine(LabelReposition());
        }

        private IEnumerator LabelReposition()
        {
            // Each label is processed for its new text before the one-frame wait, so the grid and
            // the centering widget reposition against the updated label sizes.
            _myCurrentLifeLabel.ProcessText();
            _myMaxLifeLabel.ProcessText();
            _currentLifeValueLabel.ProcessText();
            yield return null;
            _lifeGrid.Reposition();
            _centeringUIWidget.Reposition();
        }

        private void CreateAbilitySelectObjects()
        {
            foreach (var ability in _abilityInfoList)
            {
                // One clone of _abilityObjectOriginal per candidate, parented under the grid; the
                // lambda below captures the foreach variable, so each row's button reports its own
                // candidate's id and foil flag.
                var abilityObj = NGUITools.AddChild(_abilityObjectsGrid.gameObject, _abilityObjectOriginal.gameObject)
                    .GetComponent<QuestBossRushAbilitySelectObject>();

                // QuestBossRushAbilitySelectObject.Initに渡す
                var initParam = new QuestBossRushSelectObjectInitParam()
                {
                    AbilityObject = _abilityObjectsDic[ability.AbilityId],
                    SelectButtonClickCallback = () => {
                        // Indexing the dictionary throws KeyNotFoundException if
                        // CreateAbilityObjectsCoroutine did not add this id.
                        OnSelectAbility(ability.AbilityId, ability.IsFoil);
                    },
                    AbilityText = ability.AbilityDetail,
                    IsFoil = ability.IsFoil,
                    AbilityName = SystemText.Get("BossRush_0011", ability.CardName) // カード名（アビリティ名）
                };

                abilityObj.Init(initParam);
            }

            // The grid is laid out once, after every row exists.
            _abilityObjectsGrid.Reposition();
        }

        private IEnumerator CreateAbilityObjectsCoroutine()
        {
            var cardMaster = CardMaster.GetInstance(CardMaster.CardMasterId.Default);
            // Holds the ids to display: a foil candidate shows the card master's FoilCardId for
            // its ability, a plain one its own id. Example: candidates [A plain, B foil] give
            // cardList [A, FoilCardId of B].
            var cardList = new List<int>();
            foreach (var info in _abilityInfoList)
            {
                if (info.IsFoil) // フォイルアビリティ
                {
                    var parameter = cardMaster.GetCardParameterFromId(info.AbilityId);
                    cardList.Add(parameter.FoilCardId);
                }
                else
                {
                    cardList.Add(info.AbilityId);
                }
            }

            // bossrushスキルIDから描画情報を持ってくる
            var prevList = new List<UIBase_CardManager.CardObjData>();
            var uiMgr = UIManager.GetInstance();
            bool isLoaded = false;
            // Completion is signalled by the callback setting isLoaded; until then the loop yields
            // one frame at a time.
            uiMgr.CardLoadSelect(null, cardList, gameObject.layer, true, () => isLoaded = true);
            while( ! isLoaded) yield return null;
            // The loaded objects are copied out and the manager's shared list is emptied, so
            // prevList keeps the references and a later load starts from an empty list.
            prevList.AddRange(uiMgr.getCardList2DObjs());
            uiMgr.getCardList2DObjs().Clear();

            // 読み込んだアセットをこのクラスの破棄時に解放するために、アセットのリストをどこか別の場所に確保しておく。
            var newAssetList = Cute.Toolbox.ResourcesManager.CardListAssetPathList;
            // A copy is stored because newAssetList is the manager's own list, and clearing it on
            // the next line would otherwise empty the stored paths too.
            _unloadAssetList.AddRange(new List<string>(newAssetList));
            newAssetList.Clear();

            int i = 0;
            foreach (var info in _abilityInfoList)
            {
                CardListTemplate cardObj = new CardListTemplate();
                // prevList[i], cardList[i] and info are paired by position, so the loaded objects
                // must come back in the order of cardList.
                var cardData = prevList[i].CardObj.GetComponent<CardListTemplate>();
                cardObj = cardData;

                // Keyed by the candidate's AbilityId, not by the displayed foil id; two candidates
                // with the same AbilityId make Dictionary.Add throw ArgumentException.
                _abilityObjectsDic.Add(info.AbilityId, cardObj);
                // The template gets the displayed id, which for a foil candidate differs from its
                // dictionary key.
                cardData.SetId(cardList[i]);
                
                cardData.SetBossRushSkillFrame();
                cardData.SetBossRushCardTexture();    // BossRushスキルの場合のスキル帯設定
                cardData.SetScale(CARD_SCALE);
                cardData.AddDepth(CARD_DEPTH_ADD_VALUE);
                cardData.HideNum();
                cardData.HideLabelsForBossRushSkill();
                
                if(CardImageHelpder.IsSpecialCardId(info.AbilityId) )
                {
                    // The replacement texture is loaded synchronously through LoadObject, only for
                    // ids whose path group was queued in LoadSpeicalCardResources.
                    cardData.AttachCardTexture( Cute.Toolbox.ResourcesManager.LoadObject( CardImageHelpder.GetBossRushTexturePath(info.AbilityId, true), true, false ) as Texture );
                }
                
                i++;
            }
        }

        // アビリティを選んだ場合
        private void OnSelectAbility(int abilityId, bool isFoil)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
            AbilitySelectProcess(abilityId, isFoil);
        }

        // アビリティを選んだ場合通信処理
        private void AbilitySelectProcess(int abilityId, bool isFoil)
        {
            var setAbilityTask = new QuestBossRushSetAbilityTask();
            // レリック専用レリック時はパラメータを追加
            var addLifeValue = 0;
            var resetLifeValue = 0;
            // Only this one ability id sends 5 for both life parameters; every other id sends 0
            // and 0.
            if (abilityId == 117031020)
            {
                addLifeValue = 5;
                resetLifeValue = 5;
            }
            setAbilityTask.SetParameter(abilityId, isFoil, addLifeValue, resetLifeValue);
            
            StartCoroutine(Cute.Toolbox.NetworkManager.Connect(setAbilityTask, (result) =>
            {
                // IsSelected is set only inside the callback passed to Connect, and nothing here
                // resets it, so it stays true once set.
                IsSelected = true;
            }, null, null, true, false, true, true));
        }

        // デッキ変更・スキル詳細ボタンのコールバック設定
        public void SetButtonCallBack(System.Action deckButtonOnClick, System.Action skillDetailButtonOnClick)
        {
            // デッキ変更ボタン
            _deckButton.onClick.Add(new EventDelegate(() =>
            {
                // Each handler is appended to the button's onClick list rather than replacing it,
                // so every SetButtonCallBack call adds one more handler per button.
                deckButtonOnClick();
            }));
            // スキル詳細ボタン
            _skillDetailButton.onClick.Add(new EventDelegate(() =>
            {
                skillDetailButtonOnClick.Call();
            }));
        }

        // 詳細表示用カメラの表示を切り替え
        public void SetDetailCamera(bool isCamera)
        {
            _abilitySelectDetailCamera.gameObject.SetActive(isCamera);
        }
        #endregion
    }
}

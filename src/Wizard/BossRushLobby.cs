/*
 * Runs the boss rush lobby screen. It fetches the lobby state from the server, loads the textures
 * and effects that state calls for, fills the labels and buttons from it, and then slides the
 * panels into view. The lobby status decides which one of the battle, receive-reward and
 * lose-finish buttons is shown. Each of these buttons sends a server request and then changes
 * scene; the battle button first builds the skill and enemy deck data for the fight. Receiving the
 * reward can play a box-opening effect, show a reward dialog, and then play a secret boss reveal.
 * Every loaded asset path is collected in _loadFileList and released on close. _lobbyData is
 * replaced on each fetch and read by most methods, so it must be set before LoadResources and
 * Initialize run.
 */
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
 
namespace Wizard
{
    public class BossRushLobby : UIBase
    {
        private const string BG_TEXTURE_PATH = "bg_boss_rush";
        /// <summary>
        /// Sound sheet that ShowSecretBossAppear loads and must finish loading before the reveal
        /// sound can be played by name.
        /// </summary>
        private const string SECRET_BOSSSE_SHEET_NAME = "se_sys_secretboss_unlock_spcollabo_1";
        /// <summary>
        /// Atlas name used twice: as a load entry in LoadResources, and again when Initialize
        /// fetches it to reassign every sprite in _grandPrixAtlasList.
        /// </summary>
        public const string SPECIAL_ATLAS_NAME = "GrandPrixSpecial";
        /// <summary>
        /// Uniform scale given to the box-open effect parent in OpenBox; it is applied after the
        /// particle is attached, so it shrinks the whole effect hierarchy.
        /// </summary>
        private const float OPEN_BOX_EFFECT_SCALE = 0.6f;
        /// <summary>
        /// Suffixes appended to "cmn_secretboss_unlock_" by GetEffectPath; start, top secret and
        /// aura are instantiated in the reveal, while loop is only loaded.
        /// </summary>
        private const string EFFECT_HUMAN_START = "1";
        private const string EFFECT_HUMAN_LOOP = "2";
        private const string EFFECT_TOP_SECRET = "3";
        private const string EFFECT_AURA = "4";
        /// <summary>
        /// Sorting layer and base order applied by SetEffectParent; each effect adds its own offset
        /// to the base order to set its stacking.
        /// </summary>
        private const string EFFECT_SORT_LAYER = "Default";
        private const int EFFECT_SORT_ORDER = 15;      

        [SerializeField]
        UISpriteAtlasOverwriter _spriteAtlasOverwriter;
        [SerializeField]
        UITexture _bgTexture;

        [SerializeField]
        UILabel _lifeLabel;
        [SerializeField]
        UILabel _lifeValueLabel;
        [SerializeField]
        FlexibleGrid _lifeLabelGrid;
        [SerializeField]
        UILabel _maxLifeLabel;

        [SerializeField]
        BossRushLobbyBossPanel _bossPanel;
        [SerializeField]
        UITexture _classCharacter;

        [SerializeField]
        UIButton _deckViewButton;
        [SerializeField]
        UIButton _skillDetailViewButton;
        [SerializeField]
        DeckViewHelper _deckViewHelper;

        [SerializeField]
        UIButton _battleButton;
        [SerializeField]
        UIButton _retireButton;
        [SerializeField]
        UIButton _detailButton;
        [SerializeField]
        UILabel _battleStartLabel;

        [SerializeField]
        UIButton _loseButton;

        [SerializeField]
        UIButton _receiveRewardButton;
        [SerializeField]
        UILabel _receiveRewardText;

        [SerializeField]
        GameObject _animationFromRight;
        [SerializeField]
        GameObject _animationFromLeft;
        [SerializeField]
        GameObject _animationFromRight2;
        [SerializeField]
        UIPanel _rootPanel;

        /// <summary>
        /// Created hidden by InitializeBattleButton under whichever button matches the status, and
        /// switched on only at the end of StartAnimationUI.
        /// </summary>
        private GameObject _battleButtonEffect;

        [SerializeField]
        UISprite _windowSprite;

        [SerializeField]
        GameObject _orbPrefab;
        [SerializeField]
        UIGrid _orbGrid;
        [SerializeField]
        UILabel _nextBattleCount;
        [SerializeField]
        UILabel _winCount;
        [SerializeField]
        UILabel _winTitleLabel;

        [SerializeField]
        QuestBossRushAbilitySelect _abilitySelectPrefab;

        [SerializeField]
        GameObject _stageSelectPrefab;
        [SerializeField]
        UIButton _stageSelectButton;
        [SerializeField]
        UISprite _treasureBoxSprite;
        [SerializeField]
        UILabel _winRewardLabel;
        [SerializeField]
        GameObject _alreadyGetReward;
        [SerializeField]
        UIButton _rewardPreviewButton;
        /// <summary>
        /// Input blocker enabled for the duration of OpenBox so no button can be pressed while the
        /// box animation plays.
        /// </summary>
        [SerializeField]
        GameObject _notColliderObject;

        /// <summary>
        /// Sprites whose atlas is replaced with the special atlas in Initialize; a null array skips
        /// that step.
        /// </summary>
        [SerializeField]
        UISprite[] _grandPrixAtlasList;
        [SerializeField]
        CardDetailUI _cardDetailPrefab;

        [SerializeField]
        GameObject _boxOpenEffectParent;

        [SerializeField]
        private UILabel _totalTurn;

        [SerializeField]
        private UIPanel _secretBossAppearPanel;
        [SerializeField]
        private UISprite _secretBossBlackOut;
        [SerializeField]
        private GameObject _secretBossNotifyAnimationRoot;
        [SerializeField]
        private GameObject _secretBossNotifyUnderAnimationRoot;
        [SerializeField]
        private UIButton _secretBossAnyTouchButton;
        [SerializeField]
        private GameObject _secretBossEffectRoot;
        [SerializeField]
        private GameObject _secretBossBottomEffectRoot;
        [SerializeField]
        private UIAnchor _secretBossBottomAnchor;
        [SerializeField]
        private GameObject _secretBossTextOriginal;
        [SerializeField]
        private TweenPositionY _secretBossAnimation1;
        [SerializeField]
        private TweenPositionY _secretBossAnimation2;
        [SerializeField]
        private TweenPositionY _secretBossAnimation3;
        [SerializeField]
        private TweenRotation _secretBossRotation1;
        [SerializeField]
        private TweenRotation _secretBossRotation2;
        [SerializeField]
        private TweenRotation _secretBossRotation3;
        [SerializeField]
        private UITexture _secretBossTexture;
        [SerializeField]
        GameObject _secretBossScalingTarget;

        /// <summary>
        /// Start and end local positions for _secretBossScalingTarget, interpolated by aspect ratio
        /// in DecideSecretBossScaleAndPosition.
        /// </summary>
        private readonly Vector3 BASE_OFFSET = new Vector3(0f, 150f, 0f);
        private readonly Vector3 GOAL_OFFSET = new Vector3(0f, 125f, 0f);
        /// <summary>
        /// Extra offset added to the bottom effect root at the goal aspect; it is scaled by the
        /// same interpolation factor.
        /// </summary>
        private readonly Vector3 GOAL_EFFECT_OFFSET = new Vector3(0, 89f, 0);

        /// <summary>
        /// Height divided by width: at or below 0.5625 (for example 1080/1920) no scaling is
        /// applied, and at 0.75 (768/1024) the full 1.25 scale and goal offsets are used.
        /// </summary>
        private const float SCALE_START_ASPECT = 0.5625f;
        private const float SCALE_GOAL_ASPECT = 0.75f;
        private const float BASE_SCALE = 1f;
        private const float GOAL_SCALE = 1.25f;

        /// <summary>
        /// Set by the full-screen secret boss touch button and polled by ShowSecretBossAppear; it
        /// is reset just before polling so earlier touches are ignored.
        /// </summary>
        private bool _isAnyTouched;
        private CardDetailUI _cardDetail;
        private BossRushLobbyData _lobbyData;
        /// <summary>
        /// Every asset path this screen loads, plus the shader paths returned by the effect
        /// manager, accumulates here so onClose can release them as one group.
        /// </summary>
        private List<string> _loadFileList = new List<string>();

        /// <summary>
        /// Horizontal start offset for the second right-side group in StartAnimationUI; it tweens
        /// back from 700 units right to its laid-out position.
        /// </summary>
        public static readonly Vector3 RIGHT2_ENTRY_POSITION = Vector3.right * 700;   

        public override void onFirstStart()
        {
            // Both panels start transparent, so nothing is visible until the reveal or
            // StartAnimationUI sets alpha to 1.
            base.onFirstStart();
 
            _notColliderObject.SetActive(false);

            _secretBossAppearPanel.alpha = 0f;           
            _rootPanel.alpha = 0f;
             
            _animationFromLeft.SetActive(false);

            _secretBossTextOriginal.SetActive(false);
           
            // The bottom anchor of the secret boss layer is tied to the UI camera so it lays out
            // against the screen the UI is drawn on.
            _secretBossBottomAnchor.uiCamera = UIManager.GetInstance().getCamera();

            _secretBossTexture.enabled = false;

            // Records boss rush as the first selection type for the quest selection page.
            GameMgr.GetIns().GetDataMgr().QuestFirstSelectType = QuestSelectionPage.FirstSelectType.BOSS_RUSH;

            // Chain of steps: fetch lobby info, load assets, build the UI, mark the scene ready,
            // optionally run ability selection, then animate in. Each step starts only from the
            // callback of the previous one.
            BossRushLobbyInfoTask task = new BossRushLobbyInfoTask();
            StartCoroutine(Cute.Toolbox.NetworkManager.Connect(
                task,
                resultCode =>
                {
                    // _lobbyData must be stored before LoadResources, because building the
                    // character texture path and the boss thumbnail path reads the deck and the
                    // current boss.
                    _lobbyData = task.Data;
                    StartCoroutine(LoadResources(() =>
                    {
                        Initialize(() =>
                        {
                            UIManager.GetInstance().OnReadyViewScene(true);

                            // When the server says an ability choice is pending, the selection
                            // overlay runs first and the entry animation waits until it completes.
                            if (_lobbyData.NeedAbilityDecideFinish)
                            {
                                StartCoroutine(AbilitySelect(() =>
                                {
                                    StartCoroutine(StartAnimationUI());
                                }));
                            }
                            else
                            {
                                StartCoroutine(StartAnimationUI());
                            }
                        });
                    }));
                }));
        }

        protected override void onClose()
        {
            base.onClose();

            // Releases every path recorded during the screen's life, including those added by
            // OpenBox and the secret boss reveal, and then empties the list so nothing is released
            // twice.
            Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadFileList);
            _loadFileList.Clear();

            // Reverses the footer color overwrite applied in Initialize.
            UIManager.GetInstance()._Footer.CancelOverwriteLabelColors();
        }

        private System.Collections.IEnumerator LoadResources(System.Action callBack)
        {
            // Paths here are built with isFetch false for loading; the matching paths built with
            // true are later passed to LoadObject in the Initialize helpers.
            List<string> loadList = new List<string>();
            loadList.Add(GetCharacterTexturePath(false));
            loadList.Add(GetBackGroundTexturePath(false));
            
            // "cmn_ui_btn_1" is the button glow created in InitializeBattleButton, and the other
            // two are the orb win and lose effects.
            string[] loadEffectNameList = new string[] { "cmn_ui_btn_1", BossRushOrb.WIN_EFFECT_NAME, BossRushOrb.LOSE_EFFECT_NAME, };
            foreach (string loadEffectName in loadEffectNameList)
            {
                loadList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(loadEffectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, false));
            }

            // The current boss's character parameters give the skin id used to load that boss's
            // thumbnail.
            var charaPrm = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(_lobbyData.CurrentBattleBossData.CharacterId);
            var skinId = (int)charaPrm.skin_id;
            loadList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(skinId.ToString(), Cute.ResourcesManager.AssetLoadPathType.ClassCharaSkinThumbnail, false));
            loadList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(SPECIAL_ATLAS_NAME, Cute.ResourcesManager.AssetLoadPathType.GrandPrixSpecialAtlas, false));

            yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(loadList));

            // Paths are recorded only after the group load completes, then the caller continues.
            _loadFileList.AddRange(loadList);

            callBack.Call();
        }

        private System.Collections.IEnumerator AbilitySelect(System.Action onFinish)
        {
            UIManager.GetInstance().ShowFooterMenu(false);
            // The selection overlay is spawned as a child of this screen. It is given deck-view
            // and ability-detail callbacks so those buttons behave as they do in the lobby.
            QuestBossRushAbilitySelect abilitySelect = NGUITools.AddChild(this.gameObject, _abilitySelectPrefab.gameObject).GetComponent<QuestBossRushAbilitySelect>();
            abilitySelect.Init(_lobbyData);
            abilitySelect.SetButtonCallBack(OnClickDeckViewButton, OnClickAbilities);
            abilitySelect.SetDetailCamera(false);

            // Polls once per frame until the player confirms a choice; there is no timeout.
            while(!abilitySelect.IsSelected)
            {
                yield return null;
            }

            abilitySelect.Final();
            Destroy(abilitySelect.gameObject);

            // After a choice the lobby state is fetched again, but only the life labels are
            // refreshed from the new data before continuing.
            BossRushLobbyInfoTask task = new BossRushLobbyInfoTask();
            StartCoroutine(Cute.Toolbox.NetworkManager.Connect(
                task,
                resultCode =>
                {
                    _lobbyData = task.Data;
                    InitializeLifeLabel();
                    onFinish.Call();
                }));
        }

        private void Initialize(System.Action onFinish)
        {
            UIManager.GetInstance().ShowFooterMenu(true);
            UIManager.GetInstance()._Footer.UpdateCurrentIndex(1);
            UIManager.GetInstance()._Footer.OverwriteLabelColors(eColorCodeId.QuestFooterGradientTop, eColorCodeId.QuestFooterGradientBottom, eColorCodeId.QuestFooterOutline);

            // Listeners are added here, and Initialize is reached once per onFirstStart, so each
            // button gets a single handler.
            _deckViewButton.onClick.Add(new EventDelegate(() => { OnClickDeckViewButton(); }));
			_receiveRewardButton.onClick.Add(new EventDelegate(() => { OnClickReceiveRewardButton(); }));
			_battleButton.onClick.Add(new EventDelegate(() => { OnClickBattleButton(); }));
            _skillDetailViewButton.onClick.Add(new EventDelegate(() => { OnClickAbilities(); }));
            _retireButton.onClick.Add(new EventDelegate(() => { OnClickRetireButton(); }));
            _loseButton.onClick.Add(new EventDelegate(() => { OnClickLoseFinishButton(); }));
            _stageSelectButton.onClick.Add(new EventDelegate(() => { OnClickStageSelectButton(); }));
            _detailButton.onClick.Add(new EventDelegate(() => { OnClickDetailButton(); }));
            _rewardPreviewButton.onClick.Add(new EventDelegate(() => { OnClickRewardPreviewButton(); }));
            _secretBossAnyTouchButton.onClick.Add(new EventDelegate(() => { OnClickSecretBossAnyTouchButton(); }));

            // These calls all read _lobbyData. InitializeBattleButton must run before
            // StartAnimationUI, which activates the effect it creates.
            InitializeLifeLabel();
            InitializeWinCountLabel();
            InitializeTopBar();
            InitializeBattleButton(_lobbyData);
            InitializeOrbGrid(_lobbyData);
            InitializeNextBossDisplay(_lobbyData);
            InitializeClassCharacter();
            InitializeTreasureBox(_lobbyData);
            InitializeBackGround();
            InitSpriteAtlasOverwriter();
            InitializeCardDetail();

            // After a loss the total turn label shows fixed system text instead of a number; any
            // other status shows TotalTurn.
            if(_lobbyData.Status == BossRushLobbyData.BossRushStatus.FINISH_LOSE)
            {
                this._totalTurn.text = Data.SystemText.Get("BossRush_0040");

            } else {

                this._totalTurn.text = _lobbyData.TotalTurn.ToString();

            }

            if (_grandPrixAtlasList != null)
            {
                // The atlas was loaded in LoadResources, so here it is only fetched with the
                // isFetch path and its UIAtlas component is shared by all listed sprites.
                UIAtlas specialAtlas = Cute.Toolbox.ResourcesManager.LoadObject<GameObject>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(SPECIAL_ATLAS_NAME, Cute.ResourcesManager.AssetLoadPathType.GrandPrixSpecialAtlas, true)).GetComponent<UIAtlas>();
                foreach (UISprite atlasSprite in _grandPrixAtlasList)
                {
                    atlasSprite.atlas = specialAtlas;
                }
            }

            // The boss panel receives CreateEnemySkillDialog so tapping the boss opens its skill
            // detail.
            _bossPanel.Initialize(_lobbyData.CurrentBattleBossData, new System.Action<BossRushLobbyBossData>(CreateEnemySkillDialog));

            _deckViewHelper.Initialize("Detail");

            // Runs synchronously, so the caller's continuation happens within the same frame.
            onFinish.Call();
        }

        /// <summary>
        /// Also called from AbilitySelect after the refetch. ProcessText forces each label to
        /// rebuild its size before the grid repositions them, so the life text, value and "/max"
        /// sit side by side.
        /// </summary>
        private void InitializeLifeLabel()
        {
            _lifeLabel.text = Data.SystemText.Get("BossRush_0020");
            _lifeValueLabel.text = _lobbyData.CurrentLife.ToString();
            // For example MaxLife 5 renders as "/5" next to the current value.
            _maxLifeLabel.text = string.Format("/{0}", _lobbyData.MaxLife);

            _lifeLabel.ProcessText();
            _lifeValueLabel.ProcessText();
            _maxLifeLabel.ProcessText();
            _lifeLabelGrid.Reposition();
        }

        /// <summary>
        /// Both the win count and its unit label get a gradient and an 8-direction outline from
        /// color codes; only the count's text comes from data.
        /// </summary>
        private void InitializeWinCountLabel()
        {
            _winCount.text = _lobbyData.WinCount.ToString();

            _winCount.applyGradient = true;
            _winCount.gradientTop = ColorCode.Get(eColorCodeId.GP_SP_WIN_NUM_GRAD_TOP);
            _winCount.gradientBottom = ColorCode.Get(eColorCodeId.GP_SP_WIN_NUM_GRAD_BOTTOM);
            _winCount.effectStyle = UILabel.Effect.Outline8;
            _winCount.effectColor = ColorCode.Get(eColorCodeId.GP_SP_WIN_NUM_OUTLINE);

            _winTitleLabel.applyGradient = true;
            _winTitleLabel.gradientTop = ColorCode.Get(eColorCodeId.GP_SP_WIN_NUM_UNIT_GRAD_TOP);
            _winTitleLabel.gradientBottom = ColorCode.Get(eColorCodeId.GP_SP_WIN_NUM_UNIT_GRAD_BOTTOM);
            _winTitleLabel.effectStyle = UILabel.Effect.Outline8;
            _winTitleLabel.effectColor = ColorCode.Get(eColorCodeId.GP_SP_WIN_NUM_UNIT_OUTLINE);
        }

        private void InitializeBackGround()
        {
            _bgTexture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(GetBackGroundTexturePath(true)) as Texture;
        }

        private void InitSpriteAtlasOverwriter()
        {
            // Fetches the quest atlas, which the load path type selects under the name "dummy",
            // and hands it to the overwriter along with the two UI roots it should cover.
            UIAtlas quest_atlas = Cute.Toolbox.ResourcesManager.LoadObject<GameObject>(Cute.Toolbox.ResourcesManager.GetAssetTypePath("dummy", Cute.ResourcesManager.AssetLoadPathType.QuestAtlas, true)).GetComponent<UIAtlas>();
            UISpriteAtlasOverwriter.TargetObject[] atlasTarget =
            {
                new UISpriteAtlasOverwriter.TargetObject(UIManager.GetInstance().UIManagerRoot.gameObject, true),
                new UISpriteAtlasOverwriter.TargetObject(UIManager.GetInstance().UIRootSystem.gameObject, true),
            };
            _spriteAtlasOverwriter.Init(quest_atlas, atlasTarget);
        }


        /// <summary>
        /// Plays the treasure box opening. Input and the back key stay blocked from the start until
        /// after onFinish has been called.
        /// </summary>
        public System.Collections.IEnumerator OpenBox(System.Action onFinish)
        {
            _notColliderObject.SetActive(true);
            GameMgr.GetIns().GetInputMgr().isBackKeyEnable = false;

            List<string> loadList = new List<string>();

            // Grade is offset by one for the effect name, so grade 0 loads
            // "cmn_arena_treasure_gp_1", while the box sprite names in InitializeTreasureBox use
            // the grade as is.
            var loadEffectName = string.Format("cmn_arena_treasure_gp_{0}", _lobbyData.TreasureBoxGrade + 1);
            loadList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(loadEffectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, false));

            //エフェクト読み込み
            yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(loadList));

            //まずは演出を再生
            Se.TYPE seType = Se.TYPE.SYS_2PICK_BOX_OPEN;
            GameMgr.GetIns().GetSoundMgr().PlaySe(seType, false);
            // The opening sound leads the visual by one second.
            yield return new WaitForSeconds(1);

            // The effect path is recorded for release only once its load has finished.
            _loadFileList.AddRange(loadList);

	        GameObject particle = Instantiate(Cute.Toolbox.ResourcesManager.LoadObject(
		        Cute.Toolbox.ResourcesManager.GetAssetTypePath(loadEffectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true)) as GameObject);
            // The particle is placed at the effect parent's origin, and the 0.6 scale is then set
            // on the parent rather than on the particle.
            particle.transform.SetParent(_boxOpenEffectParent.gameObject.transform);
            particle.transform.localPosition = Vector3.zero;
            _boxOpenEffectParent.transform.localScale = new Vector3(OPEN_BOX_EFFECT_SCALE, OPEN_BOX_EFFECT_SCALE, OPEN_BOX_EFFECT_SCALE);

            // Shader asset paths returned by the effect manager are also recorded so onClose can
            // release them.
            _loadFileList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(particle, null, false));

            //シェーダーを差し替える都合上、エフェクトのゲームオブジェクト を　OFF → ON にする
            particle.SetActive(false);
            // The static box sprite is hidden at the moment the effect is shown, so the effect
            // takes its place.
            _treasureBoxSprite.enabled = false;
            particle.SetActive(true);
            // The effect gets 2.5 seconds before the reward dialog opens.
            yield return new  WaitForSeconds(2.5f);         

            onFinish.Call();
            _notColliderObject.SetActive(false);
            GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;
        }

        private string GetBackGroundTexturePath(bool isFetch)
        {
            return Cute.Toolbox.ResourcesManager.GetAssetTypePath(BG_TEXTURE_PATH, Cute.ResourcesManager.AssetLoadPathType.Background, isFetch);
        }

        /// <summary>
        /// Sprite names zero-pad the grade: grade 3 with the reward taken gives
        /// "box_2pick_03_open", otherwise "box_2pick_03_close".
        /// </summary>
        private void InitializeTreasureBox(BossRushLobbyData lobbyData)
        {
            if (lobbyData.IsAlreadyGetReward)
            {
                _treasureBoxSprite.spriteName = "box_2pick_" + lobbyData.TreasureBoxGrade.ToString("00") + "_open";
            }
            else
            {
                _treasureBoxSprite.spriteName = "box_2pick_" + lobbyData.TreasureBoxGrade.ToString("00") + "_close";
            }

            // The reward caption is formatted with the number of bosses in the run. It is shown
            // only while the reward is unclaimed, and the already-received marker replaces it
            // otherwise.
            _winRewardLabel.text = Data.SystemText.Get("BossRush_0006", lobbyData.BossDataList.Count.ToString());
            _alreadyGetReward.SetActive(lobbyData.IsAlreadyGetReward);

            _winRewardLabel.gameObject.SetActive(!lobbyData.IsAlreadyGetReward);

            // A claimed box is also greyed out on top of using the open sprite.
            if (lobbyData.IsAlreadyGetReward)
            {
                UIManager.SetObjectToGrey(_treasureBoxSprite.gameObject, true);
            }
        }  

        private void InitializeNextBossDisplay(BossRushLobbyData lobbyData)
        {
            _nextBattleCount.text = Data.SystemText.Get("BossRush_0002",lobbyData.NextBattleCount.ToString());
        }

        /// <summary>
        /// Chooses which action button is visible from the status and places the glow effect on it.
        /// Any status other than the three handled ones leaves the glow on the battle button and
        /// shows none of the three buttons.
        /// </summary>
        private void InitializeBattleButton(BossRushLobbyData lobbyData)
        {
            _battleStartLabel.text = Data.SystemText.Get("BossRush_0017", lobbyData.NextBattleCount.ToString());
            eColorCodeId effectColorCode = eColorCodeId.GP_SP_DECISION_BTN_2_COLOR;       
            GameObject effectParent = _battleButton.gameObject;
            
            switch (lobbyData.Status)
            {
                case BossRushLobbyData.BossRushStatus.BATTLE:
                {
                    effectParent = _battleButton.gameObject;
                    break;
                }
                case BossRushLobbyData.BossRushStatus.FINISH_WIN:
                {
                    effectParent = _receiveRewardButton.gameObject;
                    break;
                }
                case BossRushLobbyData.BossRushStatus.FINISH_LOSE:
                {
                    effectParent = _loseButton.gameObject;
                    break;
                }
                default:
                {
                    break;
                }
            }
            
            // The effect starts inactive, and the shared unload list is passed in with it.
            _battleButtonEffect = EffectUtility.CreateEffect2D(new Effect2dCreateParam()
            {
                Parent = effectParent,
                EffectName = "cmn_ui_btn_1",
                ColorCode = effectColorCode,
                InitActive = false,
                UnloadAssetList = _loadFileList
            });

            _battleButton.gameObject.SetActive(lobbyData.Status == BossRushLobbyData.BossRushStatus.BATTLE);
            _receiveRewardButton.gameObject.SetActive(lobbyData.Status == BossRushLobbyData.BossRushStatus.FINISH_WIN);
            _loseButton.gameObject.SetActive(lobbyData.Status == BossRushLobbyData.BossRushStatus.FINISH_LOSE);

            // Retire is only meaningful mid-run, so it is greyed out for every status except
            // BATTLE.
            if (_lobbyData.Status != BossRushLobbyData.BossRushStatus.BATTLE)
            {
                UIManager.SetObjectToGrey(_retireButton.gameObject, true);
            }

            // When the reward was already taken the receive button keeps working but gets
            // different text; its handler then skips the box animation.
            if (_lobbyData.IsAlreadyGetReward)
            {
                _receiveRewardText.text = Data.SystemText.Get("BossRush_0019");
            }

        }

        private void InitializeTopBar()
        {
            // The top bar's back target is the quest selection page; the bar is moved to the
            // FrontUI layer so it draws with the front UI.
            UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
            param.MyPageMenuIndex = 1;
            param.IsCutCardMotion = true;

            string titleTextId = Data.SystemText.Get("BossRush_0001");

            UIManager.GetInstance().CreateTopBar(this.gameObject, titleTextId, UIManager.ViewScene.QuestSelectionPage, false, param).gameObject.layer = LayerMask.NameToLayer("FrontUI");
        }

        private string GetCharacterTexturePath(bool isFetch)
        {  
            // The player's class character texture comes from the deck's skin id, padded to two
            // digits, for example 7 becomes "07".
            int skinId = _lobbyData.Deck.GetSkinId();

            return Cute.Toolbox.ResourcesManager.GetAssetTypePath(skinId.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, isFetch);
        }

        private void InitializeClassCharacter()
        {
            _classCharacter.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(GetCharacterTexturePath(true)) as Texture;            
        }



        /// <summary>
        /// Passed to the boss panel as its tap callback; plays the decide sound and opens the boss
        /// detail dialog.
        /// </summary>
        private void CreateEnemySkillDialog(BossRushLobbyBossData bossData)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            BossRushBossDetailDialog.Create(bossData);
        }

        private void OnClickDeckViewButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            _deckViewHelper.ShowDeckView(_lobbyData.Deck);
        }

        private void OnClickAbilities()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            // The ability dialog also receives the boss count of the run.
            BossRushLobbyAbilityDetailDialog.Create(_lobbyData.AbilityList, _lobbyData.BossDataList.Count);
        }

        private void OnClickRetireButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // Only the red first button triggers Retire; the cancel button just closes the dialog.
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            dialog.SetText(Data.SystemText.Get("BossRush_0027"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
            dialog.SetButtonText(Data.SystemText.Get("Common_0051"));
            dialog.onPushButton1 = () => { this.Retire(); };
        }

        private void OnClickLoseFinishButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            // The run is closed on the server before returning to quest selection; navigation
            // waits for the request's callback.
            BossRushLoseFinishTask task = new BossRushLoseFinishTask();
            StartCoroutine(Cute.Toolbox.NetworkManager.Connect(
                task,
                resultCode =>
                {
                    UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.QuestSelectionPage);
                }));
        }

        private void Retire()
        {            
            BossRushRetireTask task = new BossRushRetireTask();
            StartCoroutine(Cute.Toolbox.NetworkManager.Connect(
                task,
                resultCode =>
                {
                    // After the server accepts the retire, a confirmation is shown and the scene
                    // changes only when that dialog closes.
                    DialogBase dialog = UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("BossRush_0030"));
                    dialog.OnClose = () => 
                    {
                        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.QuestSelectionPage);
                    };
                }));
        }

        private void OnClickSecretBossAnyTouchButton()
        {
            _isAnyTouched = true;
        }

        private string GetStampPath(bool isFetch)
        {          
            return Cute.Toolbox.ResourcesManager.GetAssetTypePath("quest_secretboss_unlock", Cute.ResourcesManager.AssetLoadPathType.UiOtherTexture, isFetch);
        }

        private string GetAppearTexturePath(bool isFetch)
        {
            return Cute.Toolbox.ResourcesManager.GetAssetTypePath("ef_unique105_tra_nor_1", Cute.ResourcesManager.AssetLoadPathType.UiOtherTexture, isFetch);
        }

        private string GetEffectPath(string footer, bool isFetch)
        {
            return Cute.Toolbox.ResourcesManager.GetAssetTypePath("cmn_secretboss_unlock_" + footer, Cute.ResourcesManager.AssetLoadPathType.Effect2D, isFetch);
        }

        /// <summary>
        /// Reparents an effect, resets its position, scales it by 320 times the given factor, and
        /// copies the secret boss layer. The sort offset places the aura at order 15, the human
        /// start at 16 and top secret at 17.
        /// </summary>
        private void SetEffectParent(GameObject parent, GameObject effect, int sortOffset, float scale = 1f)
        {
            effect.transform.parent = parent.transform;
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localScale = Vector3.one * 320 * scale;
            effect.SetLayer(_secretBossEffectRoot.layer);

            // エフェクトをUI前面に表示するため、ソートレイヤーを操作
            var renderers = effect.GetComponentsInChildren<Renderer>();
            foreach (Renderer renderer in renderers)
            {
                renderer.sortingLayerName = EFFECT_SORT_LAYER;
                renderer.sortingOrder = EFFECT_SORT_ORDER + sortOffset;
            }
        }

        /// <summary>
        /// Small timer helper; several of these run in parallel in ShowSecretBossAppear to fire
        /// steps at fixed times.
        /// </summary>
        private System.Collections.IEnumerator Delay(float second, System.Action onFinish)
        {
            yield return new WaitForSeconds(second);
            onFinish.Call();
        }

        /// <summary>
        /// 現在の縦横比から座標とスケールを制御するためのスケール値を算出
        /// </summary>
        private float DecideSecretBossScaleAndPosition()
        {
            // Uses pixel size of the front camera. Example: 1920 wide by 1080 high gives 0.5625
            // and returns 1 with no transforms touched.
            var camera = UIManager.GetInstance().FrontCamera;
            float currentHeight = camera.pixelHeight;
            float currentWidth= camera.pixelWidth;
            float currentAspect = currentHeight / currentWidth;

            // 基準よりも横長な縦横比なら
            if (currentAspect <= SCALE_START_ASPECT)
            {
                return 1;
            }

            // t is 0 at the start aspect and 1 at the goal aspect. For aspect 0.65625, t is 0.5,
            // giving scale 1.125, position (0, 137.5, 0) and an effect shift of 44.5. Aspects
            // above 0.75 push t past 1 and extrapolate, for example 0.8 gives scale 1.3.
            var t = (currentAspect - SCALE_START_ASPECT) / (SCALE_GOAL_ASPECT - SCALE_START_ASPECT);
            var scale = BASE_SCALE + (GOAL_SCALE - BASE_SCALE) * t;
            _secretBossScalingTarget.transform.localScale = new Vector3(scale, scale, 1f);
            _secretBossScalingTarget.transform.localPosition = (BASE_OFFSET + (GOAL_OFFSET - BASE_OFFSET) * t);

            Vector3 effectPositionScaling = (GOAL_EFFECT_OFFSET - Vector3.zero) * t;
            // The shift is added to the bottom effect root's current position rather than
            // replacing it.
            _secretBossBottomEffectRoot.transform.localPosition = _secretBossBottomEffectRoot.transform.localPosition + effectPositionScaling;
            _secretBossBottomEffectRoot.transform.localScale = new Vector3(scale, scale, 1f);

            return scale;
        }

        /// <summary>
        /// Plays the secret boss reveal and then leaves for quest selection after a touch. Sound
        /// loading, the blackout fade, asset loading and shader loading are each awaited through
        /// local flags or a counter polled every frame.
        /// </summary>
        private System.Collections.IEnumerator ShowSecretBossAppear()
        {
            bool isLoadSeFinish = false;
            GameMgr.GetIns().GetSoundMgr().LoadSe(SECRET_BOSSSE_SHEET_NAME, () =>
            {
                isLoadSeFinish = true;
            });

            // The reveal sound is played by sheet name only after its sheet has loaded.
            while (isLoadSeFinish == false)
            {
                yield return null;
            }

            GameMgr.GetIns().GetSoundMgr().PlaySeByStr(SECRET_BOSSSE_SHEET_NAME, 0f);

            bool finishFade = false;
            bool finishLoad = false;
            // The blackout fade and the asset loads run at the same time; the fade is awaited
            // later together with the shader loads.
            FadeUtility.FadeInGameObject(
                _secretBossBlackOut.gameObject,
                () => { finishFade = true;  });

            List<string> loadList = new List<string>();
            loadList.Add(GetStampPath(false));
            loadList.Add(GetEffectPath(EFFECT_HUMAN_START, false));
            loadList.Add(GetEffectPath(EFFECT_HUMAN_LOOP, false));
            loadList.Add(GetEffectPath(EFFECT_TOP_SECRET, false));
            loadList.Add(GetEffectPath(EFFECT_AURA, false));
            loadList.Add(GetAppearTexturePath(false));

            StartCoroutine(
                Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(loadList, () => { finishLoad = true; }));
            // These paths are added to the release list as soon as loading starts, not after it
            // finishes.
            _loadFileList.AddRange(loadList);

            while (finishLoad == false)
            {
                yield return null;
            }

            // Adjusts the scaling target and bottom effect root to the screen shape before any
            // effect is attached to them.
            float scale = DecideSecretBossScaleAndPosition();

            // The three instantiated effects are shown later by SetActive(true) calls at set
            // times; the loop effect is loaded but never instantiated here.
            GameObject humanStartEffect = Instantiate(Cute.Toolbox.ResourcesManager.LoadObject(GetEffectPath(EFFECT_HUMAN_START, true))) as GameObject;
            GameObject topSecretEffect = Instantiate(Cute.Toolbox.ResourcesManager.LoadObject(GetEffectPath(EFFECT_TOP_SECRET, true))) as GameObject;
            GameObject auraEffect = Instantiate(Cute.Toolbox.ResourcesManager.LoadObject(GetEffectPath(EFFECT_AURA, true))) as GameObject;

            _secretBossTexture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(GetAppearTexturePath(true));

            SetEffectParent(_secretBossBottomEffectRoot, humanStartEffect, 1);
            SetEffectParent(_secretBossEffectRoot, topSecretEffect, 2); 
            SetEffectParent(_secretBossEffectRoot, auraEffect, 0);    
            
            // エフェクト用のシェーダーに置き換え
            int loadEffectCounter = 3;
            // Each shader load decrements the counter from 3 in its callback, so the wait loop
            // below ends only after all three have reported.
            _loadFileList.AddRange(GameMgr.GetIns().GetEffectMgr().LoadUIParticleShader(humanStartEffect, () => { --loadEffectCounter; }));
            _loadFileList.AddRange(GameMgr.GetIns().GetEffectMgr().LoadUIParticleShader(topSecretEffect, () => { --loadEffectCounter; }));
            _loadFileList.AddRange(GameMgr.GetIns().GetEffectMgr().LoadUIParticleShader(auraEffect, () => { --loadEffectCounter; }));

            // ブラックアウト開始
            _secretBossAppearPanel.alpha = 1;

            // Continues only when both the fade has completed and all three shader callbacks have
            // fired.
            while (finishFade == false || loadEffectCounter > 0)
            {
                yield return null;
            }

            // シェーダー再設定（エフェクトのシェーダーを正しく切り替えるために必要な工程）
            GameMgr.GetIns().GetEffectMgr().SetOnlyUIParticleShader(humanStartEffect);
            GameMgr.GetIns().GetEffectMgr().SetOnlyUIParticleShader(topSecretEffect);
            GameMgr.GetIns().GetEffectMgr().SetOnlyUIParticleShader(auraEffect);

            // フェードインしてから演出開始
            yield return new WaitForSeconds(0.74f); // 数値は調整

            // The first tween's object is pushed 1500 units down before the sequence starts.
            _secretBossAnimation1.transform.localPosition = _secretBossAnimation1.transform.localPosition + Vector3.up * -1500;
            humanStartEffect.SetActive(true);

            float acitonStartSecond = 2.6f;

            // 指定タイミングでエフェクト発火
            StartCoroutine(Delay(2.7f, () => { topSecretEffect.SetActive(true); }));
            StartCoroutine(Delay(2.7f, () => { auraEffect.SetActive(true); }));

            // アニメーション登録
            _secretBossAnimation1.onFinished.Add(new EventDelegate(() => 
            {
                // Each finished tween resets its object to the origin and starts the next position
                // and rotation pair, chaining 1 to 2 to 3.
                _secretBossAnimation1.transform.localPosition = Vector3.zero;
                _secretBossAnimation1.transform.localRotation = Quaternion.identity;
                _secretBossAnimation2.PlayForward();
                _secretBossRotation2.PlayForward();
            }));

            _secretBossAnimation2.onFinished.Add(new EventDelegate(() => 
            {
                _secretBossAnimation2.transform.localPosition = Vector3.zero;
                _secretBossAnimation2.transform.localRotation = Quaternion.identity;
                _secretBossAnimation3.PlayForward();
                _secretBossRotation3.PlayForward();
            }));

            StartCoroutine(Delay(acitonStartSecond, () => 
            {
                _secretBossTexture.enabled = true;
                _secretBossAnimation1.PlayForward();
                _secretBossRotation1.PlayForward();
            }));

            // テキストアニメーション再生
            StartCoroutine(Delay(acitonStartSecond, () => 
            {
                ShowSecretBossText(Data.SystemText.Get("BossRush_0043"), _secretBossNotifyAnimationRoot, 0);
                ShowSecretBossText(Data.SystemText.Get("BossRush_0035"), _secretBossNotifyUnderAnimationRoot, 0.15f);
            }));

            // Touch input is only accepted from 3.1 seconds on, half a second after the animations
            // start.
            yield return new WaitForSeconds(acitonStartSecond + 0.5f);

            _isAnyTouched = false;
            while (_isAnyTouched == false)
            {
                yield return null;
            }

            // A touch ends the reveal and returns to quest selection with the cancel-transition
            // sound.
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL_TRANS);
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.QuestSelectionPage);
        }

        /// <summary>
        /// Clones the hidden text template under the given parent, slides it from x 700 to x 0 over
        /// 0.5 seconds, and fades its label and sprite in with the same delay so motion and fade
        /// start together.
        /// </summary>
        private void ShowSecretBossText(string text, GameObject parent, float delay)
        {
            GameObject gameObj = NGUITools.AddChild(parent, _secretBossTextOriginal);
            gameObj.transform.localPosition = Vector3.right * 700;
            gameObj.SetActive(true);

            UILabel label = gameObj.GetComponentInChildren<UILabel>();
            label.text = text;

            UISprite sprite = gameObj.GetComponentInChildren<UISprite>();
            iTween.MoveTo(gameObj, iTween.Hash("x", 0f, "time", 0.5f, "delay", delay, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));

            // Each widget is made fully transparent first so nothing shows during the delay before
            // the fade starts.
            foreach(UIWidget widget in new UIWidget[] { label, sprite })
            {
                var c = widget.color;
                c.a = 0;
                widget.color = c;

                var alpha = NGUITools.AddMissingComponent<UITweenAlpha>(widget.gameObject);
                // A linear 0 to 1 curve clamped at both ends is created only when the tween
                // component has none, so an existing curve is kept.
                if (alpha._curve == null)
                {
                    alpha._curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
                    alpha._curve.postWrapMode = WrapMode.Clamp;
                    alpha._curve.preWrapMode = WrapMode.Clamp;
                }

                alpha._from = 0;
                alpha._to = 1;
                alpha._endTime = 0.5f;
                alpha._delayTime = delay;

                alpha.PlayForward(false);
            }
        }

        /// <summary>
        /// Claims the reward on the server, then either goes straight to the follow-up or first
        /// plays the box opening and reward dialog.
        /// </summary>
        private void OnClickReceiveRewardButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            BossRushReceiveRewardTask task = new BossRushReceiveRewardTask();
            StartCoroutine(Cute.Toolbox.NetworkManager.Connect(
                task,
                resultCode =>
                {
                    // This checks _lobbyData from when the lobby was loaded, so a reward claimed
                    // earlier skips the box animation and dialog.
                    if (_lobbyData.IsAlreadyGetReward)
                    {
                        OnFinishReceiveReward(task);
                        return;
                    }

                    StartCoroutine(OpenBox(() =>
                    {
                        ShowReceiveRewardDialog(task.RewardList, () =>
                        {
                            OnFinishReceiveReward(task);
                        });
                    }));
                }));
        }

        /// <summary>
        /// The claim response decides whether the secret boss reveal plays; otherwise the screen
        /// returns to quest selection directly.
        /// </summary>
        private void OnFinishReceiveReward(BossRushReceiveRewardTask task)
        {
            if (task.IsSecretBossAppear)
            {
                StartCoroutine(ShowSecretBossAppear());
            }
            else
            {
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.QuestSelectionPage);
            }
        }

        private void ShowReceiveRewardDialog(List<ReceivedReward> rewardList, System.Action onFinish)
        {
            // The dialog is moved to the "Loading" layer, and the reward view is added as its
            // child with one entry per received reward.
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(Data.SystemText.Get("Mail_0021"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            dialog.SetLayer("Loading");

            RewardBase reward = NGUITools.AddChild(dialog.gameObject, UIManager.GetInstance().GetRewardDialogPrefab().gameObject).GetComponent<RewardBase>();
            for (int i = 0; i < rewardList.Count; i++)
            {
                reward.AddReward(rewardList[i]);
            }
            reward.EndCreate();

            // The continuation runs only when the player closes the dialog.
            dialog.OnClose = () => { onFinish.Call(); };
        }

        /// <summary>
        /// Spawns one orb per boss in run order, labelled with 1-based numbers, for example the
        /// third boss gets index 3. All orbs are switched on together once the effect manager
        /// finishes setting their particle shaders.
        /// </summary>
        private void InitializeOrbGrid(BossRushLobbyData lobbyData)
        {
            List<GameObject> orbList = new List<GameObject>();

            for (int i = 0; i < lobbyData.BossDataList.Count; i++)
            {
                BossRushLobbyBossData bossData = lobbyData.BossDataList[i];

                GameObject orbObject = NGUITools.AddChild(_orbGrid.gameObject, _orbPrefab);
                BossRushOrb orb = orbObject.GetComponent<BossRushOrb>();

                string orbNumber = Data.SystemText.Get("Common_0103", (i + 1).ToString());
                orb.Initialize(bossData, orbNumber);
                orbList.Add(orbObject);
            }

            GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(orbList, () => 
            {
                foreach(var orbObject in orbList)
                {
                    orbObject.SetActive(true);
                }
            }, false, false);
            // The grid is repositioned right away, before the shader callback switches the orbs
            // on.
            _orbGrid.Reposition();
        }

        private void OnClickStageSelectButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // A new copy of the stage select view is created on each press and given to the dialog
            // as its content.
            var soruceObject = UnityEngine.Object.Instantiate(_stageSelectPrefab);

            var systemText = Data.SystemText;
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            dialog.SetObj(soruceObject);
            dialog.SetTitleLabel( systemText.Get("Common_0021"));
            dialog.SetButtonLayout( DialogBase.ButtonLayout.OkBtn);
        }

        private void OnClickDetailButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // With no announce id a fixed notice dialog is shown; otherwise the announcement web
            // view opens for that id.
            if (string.IsNullOrEmpty(_lobbyData.AnnounceId)){

                var systemText = Data.SystemText;
                DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
                dialog.SetSize(DialogBase.Size.M);
                dialog.SetTitleLabel(systemText.Get("Quest_0033"));
                dialog.SetText(systemText.Get("Quest_0034"));
                dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

            }else{

                UIManager.GetInstance().WebViewHelper.OpenAnnounceWebView(_lobbyData.AnnounceId);
            }
        }

        /// <summary>
        /// Creates the shared card detail view once; the null check makes repeat calls do nothing.
        /// It is created inactive on the "Detail" layer with the flavor text, voice and evolution
        /// buttons turned off, and later handed to the reward preview dialog.
        /// </summary>
        private void InitializeCardDetail()
        {
            if (_cardDetail != null)
            {
                return;
            }

            int viewLayer = LayerMask.NameToLayer("Detail");
            _cardDetail = Instantiate(_cardDetailPrefab);
            _cardDetail.transform.parent = this.transform;
            _cardDetail.transform.localPosition = Vector3.zero;
            _cardDetail.transform.localScale = Vector3.one;
            _cardDetail.gameObject.SetActive(false);
            _cardDetail.Initialize(viewLayer);
            _cardDetail.IsShowFlavorTextButton = false;
            _cardDetail.IsShowVoiceButton = false;
            _cardDetail.IsShowEvolutionButton = false;
        }

        private static string GetRewardDialogName(UserGoods.Type type, long goodsId , int count)
        {

            // Titles (Degree goods) take their display name from the degree master instead of the
            // generic goods name lookup.
            string goodsName = UserGoods.getUserGoodsName(type, goodsId);

            // 称号
            if (type == UserGoods.Type.Degree)
            {
                goodsName = Data.Master.DegreeMgr.Get((int)goodsId)._name;
            }

            return Data.SystemText.Get("Shop_0121", goodsName, count.ToString());
        }

        /// <summary>
        /// 受け取りダイアログ用に情報を作る
        /// </summary>
        /// <returns>The reward list.</returns>
        private List<PurchaseRewardInfo> GetRewardList()
        {
            // Builds one preview entry per lobby reward; each entry holds exactly that one reward,
            // its formatted name and its claimed flag.
            var rewardList = new List<PurchaseRewardInfo>();
            foreach (ShopCommonRewardInfo r in _lobbyData.RewardList)
            {
                PurchaseRewardInfo purchaseRewardInfo = new PurchaseRewardInfo();
                purchaseRewardInfo.PurchaseNthText = GetRewardDialogName((UserGoods.Type)r.Type, r.UserGoodsId, r.Num);
                purchaseRewardInfo.IsGet = r.IsAlreadyGet;
                purchaseRewardInfo.RewardInfoList.Add(r);
                rewardList.Add(purchaseRewardInfo);
            }
            return rewardList;
        }

        private void OnClickRewardPreviewButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // Opens the reward list preview using the shared card detail view created in
            // InitializeCardDetail.
            var dialog = PurchaseRewardDialog.Create(GetRewardList(), _cardDetail,
                true,
                PurchaseRewardDialog.Layout.TITLE_BOTTOM_LARGE_FONT,
                null,
                null,
                false);
            dialog.SetTitleLabel(Data.SystemText.Get("MyPage_0081"));         // 報酬リスト
        }

        /// <summary>
        /// Prepares global battle state from the lobby deck, builds the player and boss skills,
        /// loads the enemy AI deck, registers the run start on the server, and only then enters the
        /// battle scene.
        /// </summary>
        private void OnClickBattleButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);

            var dataMgr = GameMgr.GetIns().GetDataMgr();

            Data.CurrentFormat = _lobbyData.Deck.Format;
            GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.BossRushQuest;
            // The card master is switched to the one set by the deck format's default behaviour
            // before the deck is saved and data is reloaded.
            CardMaster.SetBattleCardMasterId(FormatBehaviorManager.GetDefaultBehaviour(_lobbyData.Deck.Format).CardMasterId);          

            DeckListUtility.DataMgrSaveLastSelectDeckData(_lobbyData.Deck);

            dataMgr.Load();

            var playerSkillList = new List<BossRushSpecialSkill>();

            // Each selected ability becomes a player skill, keeping its display card, name, skill,
            // description and foil flag in list order.
            for (int i = 0; i < _lobbyData.AbilityList.Count; i++)
            {
                var data = _lobbyData.AbilityList[i];

                var skill = new BossRushSpecialSkill(
                data.DisplayCardId,
                data.Name,
                data.Skill,
                data.SkillDescText,
                data.IsFoil);

                playerSkillList.Add(skill);
            }

            // The boss skill uses -1 as its card id and is never foil.
            var enemySkill = new BossRushSpecialSkill(
                -1,
                _lobbyData.CurrentBattleBossData.Name,
                _lobbyData.CurrentBattleBossData.Skill,
                _lobbyData.CurrentBattleBossData.SkillDescText,
                false);

            var battleData = new BossRushBattleData(_lobbyData.CurrentBattleBossData, playerSkillList, enemySkill, _lobbyData);

            // The enemy character, BGM, 3D field and sleeve are read from BossRushBattleData after
            // it is stored, so this call must come first.
            dataMgr.SetBossRushBattleData(battleData);
            dataMgr.SetEnemyCharaId(dataMgr.BossRushBattleData.CharaId);
            dataMgr.SetStoryBgmID(dataMgr.BossRushBattleData.BgmId);
            dataMgr.SetSoroPlay3DFieldID(dataMgr.BossRushBattleData.Battle3dFieldID);
            dataMgr.SetEnemySleeveId(3000011L);

            // A loading indicator covers the AI CSV load and is closed inside its callback.
            UIManager.GetInstance().createInSceneCenterLoading();

            StoryAISettingData settingData = Data.Master.QuestAISettingList.GetSettingData(_lobbyData.CurrentBattleBossData.AI);
            Data.Master.LoadAICsv(new AICsvLoadingInfo(settingData.DeckId, settingData.StyleId, settingData.EmoteId), () =>
            {
                // The enemy deck is built from the AI setting for the current boss with the boss's
                // own life value, and the player skills' original card ids are passed along.
                dataMgr.SetCurrentEnemyDeckDataFromAIDeck(dataMgr.GetEnemyClassId(), -1, settingData.LogicLevel, _lobbyData.CurrentBattleBossData.Life, settingData.DeckId, settingData.StyleId, settingData.EmoteId, settingData.UseInnerEmote, settingData.EnemyAiId, playerSkillList.Select(s => s.OriginalCardId).ToList());

                dataMgr.LoadEnemy();
                UIManager.GetInstance().closeInSceneCenterLoading(true);

                BossRushStartTask task = new BossRushStartTask(_lobbyData);
                // The start request runs as a coroutine on UIManager rather than on this
                // component. Only its callback switches to the battle scene with the card
                // introduction flag set.
                UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(
                    task,
                    resultCode =>
                    {
                        UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
                        // 紹介イベント
                        param.IsShow_CardIntroduction = true;
                        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Battle, param);
                    }));
            });
        }

        /// <summary>
        /// Waits for any scene fade to finish, offsets each panel group by its entry distance,
        /// makes the root visible, and tweens the groups back to their saved positions with
        /// staggered delays of 0, 0.2 and 0.5 seconds.
        /// </summary>
        private System.Collections.IEnumerator StartAnimationUI()
        {
            UIManager.GetInstance().ShowFooterMenu(true);

            while (UIManager.GetInstance().isFading())
            {
                yield return null;
            }

            // The current positions are the layout targets, so they are captured before the entry
            // offsets move the groups away.
            Vector3 rightPosition = _animationFromRight.transform.localPosition;
            Vector3 leftPosition = _animationFromLeft.transform.localPosition;
            Vector3 right2Position = _animationFromRight2.transform.localPosition;

            _animationFromRight.transform.localPosition = rightPosition + ArenaUIBase.LEADER_ENTRY_POSITION;
            _animationFromLeft.transform.localPosition = leftPosition + ArenaUIBase.WINDOW_ENTRY_POSITION;
            _animationFromRight2.transform.localPosition = right2Position + RIGHT2_ENTRY_POSITION;

            _rootPanel.alpha = 1;
            _animationFromLeft.SetActive(true);

            iTween.MoveTo(
               _animationFromRight,
               iTween.Hash("position", rightPosition, "time", 0.5f, "delay", 0.0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo, "oncomplete", "OnCompleteWindowMoveTween", "oncompletetarget", this.gameObject)
             );
            iTween.MoveTo(
              _animationFromLeft,
              iTween.Hash("position", leftPosition, "time", 0.5f, "delay", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo)
            );

            // The window-move sound is triggered by visibility, not by time.
            StartCoroutine(WindowMoveSePlay());

            iTween.MoveTo(
              _animationFromRight2,
              iTween.Hash("position", right2Position, "time", 0.5f, "delay", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo, "oncompletetarget", this.gameObject)
            );

            // The action button glow becomes visible only once the entry animation has been
            // started.
            _battleButtonEffect.SetActive(true);
        }

        /// <summary>
        /// Checks every frame whether the window sprite is visible in the root panel and plays the
        /// window sound once when it first is; it keeps checking until that happens.
        /// </summary>
        private System.Collections.IEnumerator WindowMoveSePlay()
        {
            while (true)
            {
                if (_rootPanel.IsVisible(_windowSprite))
                {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_WINDOW_MOVE);
                    break;
                }
                yield return null;
            }
        }

    }
}

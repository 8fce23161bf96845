/*
 * Runs the bingo screen: it fetches the sheet state from the server, builds the sheet grid, reward
 * sidebar, ticket count and buy button, and plays the draw sequence for a purchase or a login
 * bonus. A purchase goes from FadeInDark to the purchase spine, the falling balls and their
 * numbers, FadeOutDark, PlayStamp, ShowBingoAnimationAndEffects, the line reward dialog, the
 * treasure box effect, the box reward dialog and finally BingoInfoUpdate. A login bonus skips the
 * balls and goes from its spine straight to FadeOutDark. Each step starts the next from a callback
 * or coroutine. The draw coroutines run on UIManager and, with the spawned animations, are tracked
 * in lists so the skip button can stop them all and show one combined reward dialog. Loaded asset
 * paths collect in _loadedResourceList and are released on close.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;

namespace Wizard.Bingo
{
    /// <summary>
    /// ビンゴページビュー
    /// </summary>
    public class BingoPage : UIBase
    {
        /// <summary>
        /// Starting positions for up to three rows of falling balls: for each row, the local
        /// position of its leftmost ball, how many balls it holds and the x gap between neighbours.
        /// BingoMovement skips rows with a count of zero, so their position and gap are never read.
        /// </summary>
        public struct BallPosData
        {
            public Vector3 Line1LeftPos { get; private set; }

            public Vector3 Line2LeftPos { get; private set; }

            public Vector3 Line3LeftPos { get; private set; }

            public int Line1Num { get; private set; }

            public int Line2Num { get; private set; }

            public int Line3Num { get; private set; }

            public float Line1Space { get; private set; }

            public float Line2Space { get; private set; }

            public float Line3Space { get; private set; }

            public BallPosData(Vector3 line1LeftPos, Vector3 line2LeftPos, Vector3 line3LeftPos,
                               int line1Num, int line2Num, int line3Num,
                               float line1Space, float line2Space, float line3Space)
            {
                Line1LeftPos = line1LeftPos;
                Line2LeftPos = line2LeftPos;
                Line3LeftPos = line3LeftPos;

                Line1Num = line1Num;
                Line2Num = line2Num;
                Line3Num = line3Num;

                Line1Space = line1Space;
                Line2Space = line2Space;
                Line3Space = line3Space;
            }
        }

        // エフェクト時間
        public const float EFFECT_DURATION_TOTAL = 1.0f;

        /// <summary>
        /// Duration in seconds of each ball's dust effect in BingoMovement, and also of the
        /// treasure box slide in RunOpenBoxEffect.
        /// </summary>
        public const float BALL_FALL_TIME = 0.7f;

        /// <summary>
        /// Upper bound on draws per purchase in GetAblePackNumByGachaInfo and the largest key of
        /// _ballPosDataDic; PlayStamp and CreateLoginBonusDialog use the same value of 10 as a
        /// plain number.
        /// </summary>
        private const int MAX_BINGO_GACHA_NUM = 10;

        // ブロック光る速度(delay)
        private const float BLOCK_LIGHT_DELAY = 0.06f;

        // 3*3以下ラインとき、ブロックサイズを変える
        private const float THREE_ROWS_SIZE = 90f;

        // 5*5以上ラインとき、ブロックサイズを変える
        private const float FIVE_ROWS_SIZE = 54f;

        /// <summary>
        /// The three effect names are preloaded as Effect2D assets in LoadResources; this one is
        /// handed to each ball's dust effect in BingoMovement.
        /// </summary>
        public const string BALL_FALL_EFFECT = "cmn_bingo_ball_1";

        /// <summary>
        /// Handed to each ball's PlayEffect in PlayBallEffect, 0.4 s before the numbers appear.
        /// </summary>
        public const string BALL_LIGHT_EFFECT = "cmn_bingo_ball_2";

        /// <summary>
        /// Instantiated under the bingo animation in ShowBingoAnimationAndEffects when at least one
        /// line is completed.
        /// </summary>
        public const string BINGO_EFFECT = "cmn_bingo_cmp_1";

        /// <summary>
        /// Scale applied to every sheet block when the sheet has 5 squares per row; other sizes use
        /// 1.
        /// </summary>
        private float _fiveFiveBlockScale = 0.6f;

        /// <summary>
        /// Multiplier from block size to grid cell size in UpdateBingoSheet: 54 × 1.0889 ≈ 58.8 and
        /// 90 × 1.0889 ≈ 98.0.
        /// </summary>
        private float _bingoBlockGridSizeCoef = 1.0889f;

        /// <summary>
        /// {0} receives the highest treasure grade minus one in RunOpenBoxEffect, so grade 5 gives
        /// box_2pick_04_close.
        /// </summary>
        private const string TREASUREBOX_SPRITE_NAME = "box_2pick_0{0}_close";

        /// <summary>
        /// {0} receives the highest treasure grade itself, so grade 5 gives se_bng_box_open_05.
        /// </summary>
        private const string TREASUREBOX_SE_NAME = "se_bng_box_open_0{0}";

        /// <summary>
        /// {0} receives the highest treasure grade, so grade 5 gives cmn_arena_treasure_gp_5; this
        /// effect is loaded on demand in RunOpenBoxEffect rather than in LoadResources.
        /// </summary>
        private const string TREASUREBOX_EFFECT_NAME = "cmn_arena_treasure_gp_{0}";

        /// <summary>
        /// The three texture names below are preloaded with the Bingo path type in LoadResources
        /// and assigned in SetTextures.
        /// </summary>
        private const string BINGO_LINES_TEXUTRE_NAME = "bingo_lines";

        private const string BINGO_STAMP_TEXUTRE_NAME = "bingo_square_stamp";

        private const string BINGO_SHEET_NAME = "bingosheet";

        /// <summary>
        /// Formatted with "00" to build the ClassCharaBase path; that format only pads short
        /// numbers, so this one keeps all four digits.
        /// </summary>
        private const int BINGO_CHARA_STANDING_PIC_CHARA_ID = 3304;

        /// <summary>
        /// Seconds the login bonus spine is shown before FadeOutDark starts; unlike the purchase
        /// spine, its end is not polled.
        /// </summary>
        private const float LOGIN_ANIMATION_WAIT_TIME = 1.25f;

        /// <summary>
        /// Absolute anchor offsets that FixDialogRibbon applies to the bottom and top of
        /// Quest-atlas ribbon sprites in the open dialog.
        /// </summary>
        private const int DIALOG_RIBBON_ANCHOR_BOTTOM = -5;

        private const int DIALOG_RIBBON_ANCHOR_TOP = 15;

        [SerializeField]
        private UIGrid _gridBingBlockGrid;

        /// <summary>
        /// Hidden template cloned once per square by UpdateBingoSheet; SetTextures gives it the
        /// stamp texture before the clones are made.
        /// </summary>
        [SerializeField]
        private GameObject _originBingoSheetBlock;

        [SerializeField]
        private GachaLayoutPurchaseButton _bingoTicketAreaLayout;

        [SerializeField]
        private BingoSelectBuyNumPopup _prefabDialogSelectBuyNumber;

        [SerializeField]
        private UIButton _questMissionButton;

        [SerializeField]
        private UIButton _rewardsButton;

        [SerializeField]
        private UIButton _detailsButton;

        [SerializeField]
        private GameObject _missionDialogPrefab;

        [SerializeField]
        private GameObject _allRewardsDialogPrefab;

        /// <summary>
        /// Its parent panel is moved under UIManager in Init and destroyed in onClose; the tween
        /// fades the dark background in during FadeInDark, out during FadeOutDark, and is snapped
        /// to zero on skip.
        /// </summary>
        [SerializeField]
        private TweenAlpha _fadeDarkBgTweenAlpha;

        /// <summary>
        /// Enabled while a draw sequence or box effect runs so the page cannot be touched;
        /// EnableTouchAndBackKey, RunOpenBoxEffect, skip and close disable it again.
        /// </summary>
        [SerializeField]
        private BoxCollider _notTouchMypageCollider;

        [SerializeField]
        private UIGrid _bingoRewardsGrid;

        [SerializeField]
        private UIScrollView _bingoRewardsScrollPanel;

        [SerializeField]
        private GameObject _bingoMissionItemPrefab;

        /// <summary>
        /// Template for falling balls; its GetBallMovement vector also sets the base point in
        /// CreateBallPosDataDic and the dust effect height in BingoMovement.
        /// </summary>
        [SerializeField]
        private BingoBall _originBingoBall;

        [SerializeField]
        private UILabel _labelPeriod;

        [SerializeField]
        private UILabel _labelSheetNum;

        /// <summary>
        /// Parent of all cloned balls; emptied before each draw, in FadeOutDark and on skip.
        /// </summary>
        [SerializeField]
        private GameObject _bingoBalls;

        [SerializeField]
        private RewardBase _rewardBase;

        [SerializeField]
        private TweenAnimationGroup _bingoAnimation;

        [SerializeField]
        private TweenAnimationGroup _bingoLineAnimation;

        [SerializeField]
        private UISpriteAtlasOverwriter _spriteAtlasOverwriter;

        [SerializeField]
        private UITexture _bgCharaTexture;

        [SerializeField]
        private UITexture _animationLinesTexture;

        [SerializeField]
        private UIButton _skipButton;

        /// <summary>
        /// Full-screen tap target shown only after the bingo animation to move on to the reward
        /// dialogs; hidden and stripped of handlers on skip.
        /// </summary>
        [SerializeField]
        private UIButton _hiddenFullScreenButton;

        [SerializeField]
        private GameObject _dustEffectContainer;

        [SerializeField]
        private GameObject _bingoTicketButtonEffect;  // 購入ボタンエフェクト

        [SerializeField]
        private UITexture _bingoSheet;

        [SerializeField]
        private GameObject _bingoAnimationFadeDarkBg;

        [SerializeField]
        private TweenAlpha _bingoAnimationFadeDarkTweenAlpha;

        [SerializeField]
        private SpineDisplay _spineDisplayLogin;

        [SerializeField]
        private SpineDisplay _spineDisplayPurchase;

        /// <summary>
        /// Render target shared by both spine displays; shown only while one of them plays.
        /// </summary>
        [SerializeField]
        private UITexture _spineTexture;

        [SerializeField]
        private Camera _uiSpineCamera;

        /// <summary>
        /// ビンゴシートのブロックリスト
        /// </summary>
        private List<BingoSheetBlock> _bingoSheetBlockList;

        /// <summary>
        /// ビンゴ情報API結果
        /// </summary>
        private BingoInfoTask.BingoInfoData _bingoInfoData;

        /// <summary>
        /// Draw result delivered with the page info when a login bonus draw is pending; when
        /// non-null, Init plays the login sequence. BingoInfoUpdate clears it after a successful
        /// refresh.
        /// </summary>
        private BingoDrawTask.BingoDrawTaskData _bingoLoginDrawData;

        /// <summary>
        /// Result of the last purchase draw, kept until BingoInfoUpdate succeeds so that a skip can
        /// still list its rewards.
        /// </summary>
        private BingoDrawTask.BingoDrawTaskData _bingoDrawTaskData;

        /// <summary>
        /// 動的に読むデータなどリソースハンドラー
        /// </summary>
        private ResourceHandler _resourceHandler;

        /// <summary>
        /// ボックスオープンエフェクトのゲームオブジェクト
        /// </summary>
        private GameObject _boxOpenEffectObj;

        /// <summary>
        /// Grade effect instantiated under _boxOpenEffectObj by RunOpenBoxEffect and hidden by
        /// RunHideBoxEffect.
        /// </summary>
        private GameObject _treasureEffectObj;

        /// <summary>
        /// Set from the start of the box effect until RunHideBoxEffect or a skip removes it;
        /// HideBoxEffect starts the hide coroutine only while it is set.
        /// </summary>
        private bool _isPlayBoxOpenEffect;

        /// <summary>
        /// Asset paths loaded by this page, including paths returned by effect setup calls during a
        /// draw, released together by UnloadResources on close.
        /// </summary>
        private List<string> _loadedResourceList = new List<string>();

        /// <summary>
        /// アニメーション中のコルチーンリスト
        /// </summary>
        private List<Coroutine> _inProcessCoroutines = new List<Coroutine>();

        /// <summary>
        /// Instantiated bingo and line-count animations; destroyed on skip or when the full-screen
        /// button is tapped.
        /// </summary>
        private List<TweenAnimationGroup> _inProcessTweenAnimationGroup = new List<TweenAnimationGroup>();

        /// <summary>
        /// PlayerPrefs key holding the campaign id for which the bingo first tips were last
        /// completed.
        /// </summary>
        private static readonly KeyValuePair<string, int> FirstTipsSaveKey = PlayerPrefsWrapper.FIRST_TIPS_BINGO_ID;

        /// <summary>
        /// Spine asset names: the login one plays for a login bonus draw, the purchase one before
        /// the balls fall.
        /// </summary>
        private const string BINGO_LOGIN_ANIMATION = "spine_bingo_01";
        private const string BINGO_PURCHASE_ANIMATION = "spine_bingo_02";
        /// <summary>
        /// Base spacing unit for ball layouts: neighbouring balls in a row sit 4 units (160) apart,
        /// and rows sit 2 or 4 units above or below the base point.
        /// </summary>
        private const float BALL_SPACE = 40f;

        /// <summary>
        /// Cue sheets registered by AddSeCueSheet on each open, so that the PlaySeByStr calls below
        /// can play these names.
        /// </summary>
        private List<string> _bingoSeList = new List<string>()
        {
            "se_sys_bng_ballfall_01",
            "se_sys_bng_number_open_01",
            "se_sys_bng_stamp_01",
            "se_sys_bng_line_01",
            "se_sys_bng_line_02",
            "se_sys_bng_line_03",
            "se_sys_bng_line_04",
            "se_sys_bng_line_05",
            "se_sys_bng_line_06",
            "se_sys_bng_line_07",
            "se_sys_bng_line_08",
            "se_sys_bng_line_09",
            "se_sys_bng_line_10",
            "se_sys_bng_line_11",
            "se_sys_bng_line_12",
            "se_sys_bng_bingo_01",
            "se_sys_bng_number_open_pre_01",
            "se_bng_appear_01",
            "se_bng_lottery_01",
            "se_bng_lottery_voice_01",
            "se_bng_box_open_01",
            "se_bng_box_open_05",
            "se_bng_box_open_06"
        };

        /// <summary>
        /// Ball layout per number of hit squares, keys 1 to 10, built in Init from the template
        /// ball; the row counts of each entry add up to its key.
        /// </summary>
        Dictionary<int, BallPosData> _ballPosDataDic;

        /// <summary>
        /// Balls created for the current draw, in the same order as the hit square ids they
        /// display.
        /// </summary>
        private List<BingoBall> _bingoBallList;

        /// <summary>
        /// Recomputed on every access by filtering the current sheet's squares for IsOpen; empty on
        /// a fresh sheet.
        /// </summary>
        private List<BingoInfoTask.SquareData> GetOpenedBingoBlock
        {
            get
            {
                return _bingoInfoData.SquareDataList.Where(squareData => squareData.IsOpen).ToList();
            }
        }

        /// <summary>
        /// 表示番号を矩形IDから取得
        /// </summary>
        private int GetDisplayIdBySquareId(int squareId)
        {
            // Finds the square with this id and returns its DisplayId, the number shown on the
            // sheet block and on the ball.
            return _bingoInfoData.SquareDataList.Where(squareData => squareData.SquareId == squareId).FirstOrDefault().DisplayId;
        }

        private bool IsGetSomeRewards()
        {
            // True when either pending draw result, purchase or login, carries any line reward or
            // treasure reward; decides whether a skip shows the combined reward dialog or only
            // refreshes.
            return (_bingoDrawTaskData != null && (_bingoDrawTaskData.LineRewardData.Count > 0 || _bingoDrawTaskData.TreasureBoxReawrdList.Count > 0)) ||
                   (_bingoLoginDrawData != null && (_bingoLoginDrawData.LineRewardData.Count > 0 || _bingoLoginDrawData.TreasureBoxReawrdList.Count > 0));
        }

        /// <summary>
        /// beginSquareIdはhitしたSquareIdとし、endSquareIDはラインのゴールしたSquareIdを指定する
        /// </summary>
        private List<int> GetBingoLineBlocks(int beginSquareId, int endSquareID, int squareNum)
        {
            var ret = new List<int>();
            var floatSqNum = squareNum;
            var beginSq = new Vector2(beginSquareId / floatSqNum, beginSquareId % floatSqNum);
            var endSq = new Vector2(endSquareID / floatSqNum, endSquareID % floatSqNum);
            // 縦ライン
            if (beginSq.x == endSq.x)
            {
                for (int i = (int)beginSq.y; i <= endSquareID; i++)
                {
                    ret.Add(i);
                }
            } // 横ライン
            else if (beginSq.y == endSq.y)
            {
                for (int i = (int)beginSq.y; i <= endSquareID; i += squareNum)
                {
                    ret.Add(i);
                }
            } // 斜めライン
            else
            {
                if (beginSq.x == 0)
                {
                    for (int i = 0; i < squareNum * squareNum; i += squareNum + 1)
                    {
                        ret.Add(i);
                    }
                }
                else
                {
                    for (int i = squareNum - 1; i < squareNum * squareNum; i += (squareNum - 1))
                    {
                        ret.Add(i);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// ビンゴページへの遷移
        /// </summary>
        public static void ChangeSceneBingoPage()
        {
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Bingo);
        }

        /// <summary>
        /// 初回呼び
        /// </summary>
        public override void onFirstStart()
        {
            // Keeps the footer visible on this page; the resource handler added here is used by
            // the reward sidebar and unloaded on close.
            IsShowFooterMenu = true;
            _resourceHandler = gameObject.AddMissingComponent<ResourceHandler>();
            base.onFirstStart();
        }

        /// <summary>
        /// onOpen
        /// </summary>
        protected override void onOpen()
        {
            base.onOpen();
            CreateTopBar();
            InitFooter();
            InitSpriteAtlasOverwriter();
            AddSeCueSheet();
            // onOpen fetches with false while BingoInfoUpdate fetches with true; the callback
            // stores both the sheet info and any pending login draw before Init builds the page.
            var bingoInfoTask = new BingoInfoTask();
            bingoInfoTask.SetParameter(false);
            StartCoroutine(Toolbox.NetworkManager.Connect(
                               bingoInfoTask,
                               code =>
            {
                _bingoInfoData = bingoInfoTask.Result;
                _bingoLoginDrawData = bingoInfoTask.BingoLoginDrawResult;
                Init();
            }));
        }

        /// <summary>
        /// onClose
        /// </summary>
        protected override void onClose()
        {
            base.onClose();
            // Releases the sidebar reward resources and every path in _loadedResourceList.
            UnloadResources();
            _notTouchMypageCollider.enabled = false;
            // Undoes the footer colour overwrite applied in InitFooter.
            UIManager.GetInstance()._Footer.CancelOverwriteLabelColors();
            // The dark background panel was reparented under UIManager in Init, so closing this
            // page no longer takes it along and it is destroyed here explicitly.
            Destroy(_fadeDarkBgTweenAlpha.transform.parent.gameObject);
        }

        /// <summary>
        /// Fills _ballPosDataDic. The base point is the negated movement of the template ball; each
        /// row's left x is that point minus an even multiple of BALL_SPACE and the gap is 4 ×
        /// BALL_SPACE, so every row is centred on it. For 3 balls: left = base − 160, gap 160,
        /// giving base − 160, base and base + 160. Counts 1 to 5 use one row at the base y, 6 uses
        /// two rows at +80 and −80, and 7 to 10 use three rows at +160, 0 and −160.
        /// </summary>
        private void CreateBallPosDataDic()
        {
            var originBallPosX = -_originBingoBall.GetBallMovement().x;
            var originBallPosY = -_originBingoBall.GetBallMovement().y;
            _ballPosDataDic = new Dictionary<int, BallPosData> {
                { 1, new BallPosData(new Vector3(originBallPosX, originBallPosY, 0f), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 1, 0, 0, 0f, 0f, 0f) },
                { 2, new BallPosData(new Vector3(originBallPosX - BALL_SPACE * 2, originBallPosY, 0f), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 2, 0, 0, BALL_SPACE * 4, 0f, 0f) },
                { 3, new BallPosData(new Vector3(originBallPosX - BALL_SPACE * 4, originBallPosY, 0f), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 3, 0, 0, BALL_SPACE * 4, 0f, 0f) },
                { 4, new BallPosData(new Vector3(originBallPosX - BALL_SPACE * 6, originBallPosY, 0f), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 4, 0, 0, BALL_SPACE * 4, 0f, 0f) },
                { 5, new BallPosData(new Vector3(originBallPosX - BALL_SPACE * 8, originBallPosY, 0f), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), 5, 0, 0, BALL_SPACE * 4, 0f, 0f) },
                { 6, new BallPosData(new Vector3(originBallPosX - BALL_SPACE * 4 , originBallPosY + BALL_SPACE * 2, 0f), new Vector3(originBallPosX - BALL_SPACE * 4, originBallPosY - BALL_SPACE * 2, 0f), new Vector3(0f, 0f, 0f), 3, 3, 0, BALL_SPACE * 4, BALL_SPACE * 4, 0f) },
                { 7, new BallPosData(new Vector3(originBallPosX - BALL_SPACE * 2 , originBallPosY + BALL_SPACE * 4, 0f), new Vector3(originBallPosX - BALL_SPACE * 4, originBallPosY, 0f), new Vector3(originBallPosX - BALL_SPACE * 2, originBallPosY - BALL_SPACE * 4, 0f), 2, 3, 2, BALL_SPACE * 4, BALL_SPACE * 4, BALL_SPACE * 4) },
                { 8, new BallPosData(new Vector3(originBallPosX - BALL_SPACE * 4 , originBallPosY + BALL_SPACE * 4, 0f), new Vector3(originBallPosX - BALL_SPACE * 2, originBallPosY, 0f), new Vector3(originBallPosX - BALL_SPACE * 4, originBallPosY - BALL_SPACE * 4, 0f), 3, 2, 3, BALL_SPACE * 4, BALL_SPACE * 4, BALL_SPACE * 4) },
                { 9, new BallPosData(new Vector3(originBallPosX - BALL_SPACE * 4 , originBallPosY + BALL_SPACE * 4, 0f), new Vector3(originBallPosX - BALL_SPACE * 4, originBallPosY, 0f), new Vector3(originBallPosX - BALL_SPACE * 4, originBallPosY - BALL_SPACE * 4, 0f), 3, 3, 3, BALL_SPACE * 4, BALL_SPACE * 4, BALL_SPACE * 4) },
                { MAX_BINGO_GACHA_NUM, new BallPosData(new Vector3(originBallPosX - BALL_SPACE * 4 , originBallPosY + BALL_SPACE * 4, 0f), new Vector3(originBallPosX - BALL_SPACE * 6, originBallPosY, 0f), new Vector3(originBallPosX - BALL_SPACE * 4, originBallPosY - BALL_SPACE * 4, 0f), 3, 4, 3, BALL_SPACE * 4, BALL_SPACE * 4, BALL_SPACE * 4) }
            };
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Init()
        {
            // Builds nothing when the fetch produced no data.
            if (_bingoInfoData == null)
            {
                return;
            }
            CreateBallPosDataDic();
            // The dark background's parent panel is reparented under UIManager, put on the MyPage
            // layer and given panel depth 31, which is why onClose destroys it separately.
            _fadeDarkBgTweenAlpha.gameObject.transform.parent.transform.parent =
                UIManager.GetInstance().transform;
            _fadeDarkBgTweenAlpha.gameObject.transform.parent.gameObject.SetLayer(
                LayerMask.NameToLayer("MyPage"));
            _fadeDarkBgTweenAlpha.gameObject.transform.parent.gameObject.GetComponent<UIPanel>().depth = 31;
            _notTouchMypageCollider.enabled = false;
            // The skip button anchors to the MyPage UI camera.
            _skipButton.GetComponent<UIAnchor>().uiCamera = UIManager.GetInstance().MyPageUICameraObj.GetComponent<Camera>();
            UpdatePeriodInfo();
            _bingoSheetBlockList = new List<BingoSheetBlock>();
            _bingoBallList = new List<BingoBall>();

            // Everything that reads loaded textures or spine data waits for the asset group to
            // finish loading.
            StartCoroutine(LoadResources(() =>
            {
                SetTextures();
                UpdateBingoSheet();
                UpdatePurchaseArea();
                UpdateSideBarRewards(true);
                UpdateBingoSheetNum();
                UpdateBuyButton();
                // Both spines are initialised against the shared texture and camera, then hidden
                // with it until a draw plays.
                _spineDisplayPurchase.Initialize(BINGO_PURCHASE_ANIMATION, _spineTexture, _uiSpineCamera);
                _spineDisplayLogin.Initialize(BINGO_LOGIN_ANIMATION, _spineTexture, _uiSpineCamera);
                _spineDisplayPurchase.gameObject.SetActive(false);
                _spineDisplayLogin.gameObject.SetActive(false);
                _spineTexture.gameObject.SetActive(false);

                // Once the scene is ready, a pending login draw starts its sequence; otherwise the
                // first tips may show at once. With a login draw, the tips check runs at the end
                // of that sequence instead.
                UIManager.GetInstance().OnReadyViewScene(true, () =>
                {
                    if (_bingoLoginDrawData != null)
                    {
                        BingoLoginBonusStart();
                    }
                    else
                    {
                        DisplayFirstTips(_bingoInfoData.CampaignId, _bingoInfoData.IsMissionActivePeriod);
                    }
                });
            }));
            // Buttons are wired right after the load starts, not in its callback.
            CreateButtons();
        }

        /// <summary>
        /// トップバー生成
        /// </summary>
        private void CreateTopBar()
        {
            // The top bar's back target is MyPage; the bar is moved to the MyPage layer and its
            // back label takes the quest gradient colours.
            var title = Data.SystemText.Get("Bingo_0023");
            var topBar = UIManager.GetInstance().CreateTopBar(gameObject,
                                                              title,
                                                              UIManager.ViewScene.MyPage,
                                                              false,
                                                              null,
                                                              false);
            topBar.gameObject.layer = LayerMask.NameToLayer("MyPage");
            topBar.OverwriteBackLabelColors(eColorCodeId.QuestBackButtonGradientTop,
                                            eColorCodeId.QuestBackButtonGradientBottom);
        }

        /// <summary>
        /// フッター生成
        /// </summary>
        private void InitFooter()
        {
            // Footer labels take the quest colour set and index 0 is marked as current.
            UIManager.GetInstance()._Footer.OverwriteLabelColors(
                eColorCodeId.QuestFooterGradientTop,
                eColorCodeId.QuestFooterGradientBottom,
                eColorCodeId.QuestFooterOutline);
            UIManager.GetInstance()._Footer.UpdateCurrentIndex(0);
        }

        /// <summary>
        /// Loads the atlas of the QuestAtlas path type and gives it to the overwriter together with
        /// the UIManager root and the system UI root; FixDialogRibbon later adjusts dialog sprites
        /// that end up on that atlas.
        /// </summary>
        private void InitSpriteAtlasOverwriter()
        {
            var uiAtlas = Toolbox.ResourcesManager.LoadObject<GameObject>(
                Toolbox.ResourcesManager.GetAssetTypePath("dummy",
                                                  ResourcesManager.AssetLoadPathType.QuestAtlas,
                                                  true),
                true).GetComponent<UIAtlas>();
            var targetObjects = new[]
            {
                new UISpriteAtlasOverwriter.TargetObject(UIManager.GetInstance().UIManagerRoot.gameObject, true),
                new UISpriteAtlasOverwriter.TargetObject(UIManager.GetInstance().UIRootSystem.gameObject, true),
            };
            _spriteAtlasOverwriter.Init(uiAtlas, targetObjects);
        }

        /// <summary>
        /// Registers one cue sheet per name, using name.acb under "s/"; runs on every open.
        /// </summary>
        private void AddSeCueSheet()
        {
            foreach (var seName in _bingoSeList)
            {
                Toolbox.AudioManager.AddCueSheet(seName, seName + ".acb", "s/");
            }
        }

        /// <summary>
        /// ボタンの設定
        /// </summary>
        private void CreateButtons()
        {
            // Each button's handlers are cleared before adding, so reopening the page does not
            // stack duplicate delegates.
            _questMissionButton.onClick.Clear();
            _questMissionButton.onClick.Add(new EventDelegate(() =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
                // Inside the mission period the mission dialog opens; outside it only a small
                // notice dialog appears.
                if (_bingoInfoData.IsMissionActivePeriod)
                {
                    BingoMissionDialog.Create(_missionDialogPrefab, _bingoInfoData);
                }
                else
                {
                    SystemText systemText = Data.SystemText;
                    var createDialog = UIManager.GetInstance().CreateDialogClose(false, false);
                    createDialog.SetSize(DialogBase.Size.S);

                    createDialog.SetTitleLabel(systemText.Get("Bingo_0005"));
                    createDialog.SetText(systemText.Get("Bingo_0033"));
                    createDialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
                }
            }));

            _detailsButton.onClick.Clear();
            _detailsButton.onClick.Add(new EventDelegate(() =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
                // The details button plays the common button sound and then opens either the
                // announcement or a notice dialog.
                OnClickDetailsButton();
            }));

            _rewardsButton.onClick.Clear();
            _rewardsButton.onClick.Add(new EventDelegate(() =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
                // Opens the full reward list built from the current info data.
                BingoRewardsDialog.Create(_allRewardsDialogPrefab, _bingoInfoData);
            }));

            // Skip stays hidden until FadeInDark finishes its fade; tapping it stops the whole
            // draw sequence and hides itself.
            _skipButton.onClick.Clear();
            _skipButton.gameObject.SetActive(false);
            _skipButton.onClick.Add(new EventDelegate(() =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
                SkipBingoAnimationsAndEffects();
                _skipButton.gameObject.SetActive(false);
            }));

            // The full-screen button gets its handler only in ShowBingoAnimationAndEffects.
            _hiddenFullScreenButton.onClick.Clear();
            _hiddenFullScreenButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// 詳細ボタンタップ
        /// </summary>
        private void OnClickDetailsButton()
        {
            // 期間外
            if (_bingoInfoData.NotificationId == "")
            {
                // Without a notification id a medium OK dialog is shown; otherwise the
                // announcement web view opens. Either way the resulting dialog goes through
                // SetExceptionDialog.
                SystemText systemText = Data.SystemText;
                var createDialog = UIManager.GetInstance().CreateDialogClose(false, false);
                createDialog.SetSize(DialogBase.Size.M);

                createDialog.SetTitleLabel(systemText.Get("Bingo_0007"));
                createDialog.SetText(systemText.Get("Quest_0034"));
                createDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
                SetExceptionDialog(createDialog);
            }
            else
            {
                UIManager.GetInstance().WebViewHelper.OpenAnnounceWebView(
                    _bingoInfoData.NotificationId, SetExceptionDialog);
            }
        }

        /// <summary>
        /// Registers the dialog with the sprite atlas overwriter as an exception object.
        /// </summary>
        private void SetExceptionDialog(DialogBase dialog)
        {
            var exceptionObj = new List<UISpriteAtlasOverwriter.TargetObject>
            {
                new UISpriteAtlasOverwriter.TargetObject(dialog.gameObject, true)
            };
            _spriteAtlasOverwriter.AddExceptionObjects(exceptionObj);
        }

        /// <summary>
        /// ビンゴシートの更新
        /// </summary>
        private void UpdateBingoSheet()
        {
            // Rebuilds the grid from scratch: old blocks are destroyed and the list cleared, so
            // this can run again after each refresh.
            NGUITools.DestroyChildren(_gridBingBlockGrid.transform);
            _bingoSheetBlockList.Clear();
            _originBingoSheetBlock.SetActive(false);
            var squareList = _bingoInfoData.SquareDataList;
            // The sheet is square: 25 squares give 5 per row, scale 0.6 and block size 54; 9
            // squares give 3 per row, scale 1 and size 90. Any row count other than 3 uses 54, and
            // any other than 5 uses scale 1.
            var squareNum = (int)Mathf.Sqrt(_bingoInfoData.MaxSquareNum);
            var blockScale = squareNum == 5 ? _fiveFiveBlockScale : 1f;
            var blockSize = squareNum == 3 ? THREE_ROWS_SIZE : FIVE_ROWS_SIZE;

            // Squares are read by index 0 to MaxSquareNum − 1 from SquareDataList, so block i
            // mirrors square i; PlayStamp relies on square id n being block n − 1.
            for (int i = 0; i < _bingoInfoData.MaxSquareNum; i++)
            {
                var bingoSheetBlock = NGUITools.AddChild(
                    _gridBingBlockGrid.gameObject,
                    _originBingoSheetBlock).GetComponent<BingoSheetBlock>();
                bingoSheetBlock.gameObject.SetActive(true);
                bingoSheetBlock.SetNumLabel(squareList[i].DisplayId, squareNum);
                bingoSheetBlock.SetBlockScale(blockScale);
                bingoSheetBlock.SetPartsVisible(true, squareList[i].TreasureBoxGradeId, squareList[i].IsOpen);
                _bingoSheetBlockList.Add(bingoSheetBlock);
            }
            _originBingoSheetBlock.gameObject.SetActive(false);
            // Cells are block size times the coefficient; repositionNow makes the grid lay out the
            // new children.
            _gridBingBlockGrid.maxPerLine = squareNum;
            _gridBingBlockGrid.cellHeight = blockSize * _bingoBlockGridSizeCoef;
            _gridBingBlockGrid.cellWidth = blockSize * _bingoBlockGridSizeCoef;
            _gridBingBlockGrid.repositionNow = true;
        }

        /// <summary>
        /// シート番号を更新
        /// </summary>
        private void UpdateBingoSheetNum()
        {
            // Fills Bingo_0002 with the sheet number, the sheet count, the opened squares and the
            // total squares, for example 2, 5, 7 and 25.
            _labelSheetNum.text = Data.SystemText.Get(
                "Bingo_0002",
                _bingoInfoData.SheetNum.ToString(),
                _bingoInfoData.MaxSheetNum.ToString(),
                GetOpenedBingoBlock.Count.ToString(),
                _bingoInfoData.MaxSquareNum.ToString());
        }

        /// <summary>
        /// 購入エリアの更新
        /// </summary>
        private void UpdatePurchaseArea(int preCalculatedNum = -1)
        {
            // A non-negative preCalculatedNum overrides the server ticket count, and zero is a
            // valid override; the default −1 shows BingoTicketNum.
            if (preCalculatedNum >= 0)
            {
                _bingoTicketAreaLayout.SetHaveItemLabel(preCalculatedNum);
            }
            else
            {
                _bingoTicketAreaLayout.SetHaveItemLabel(_bingoInfoData.BingoTicketNum);
            }
            // The purchase handler is set again on every update.
            _bingoTicketAreaLayout.SetOnClickPurchaseButton(OnClickPurchaseButton);
        }

        /// <summary>
        /// サイドバーの報酬一覧を更新
        /// </summary>
        private void UpdateSideBarRewards(bool isFirstOpen = false)
        {
            // The sidebar is rebuilt from CurrentLineRewardList; every entry except the last gets
            // true as its fourth argument.
            var rewardList = _bingoInfoData.CurrentLineRewardList;
            NGUITools.DestroyChildren(_bingoRewardsGrid.transform);
            for (int i = 0; i < rewardList.Count; i++)
            {
                var IsLastIndex = i + 1 == rewardList.Count;
                var bingoSideBarReward = NGUITools.AddChild(
                    _bingoRewardsGrid.gameObject,
                    _bingoMissionItemPrefab).GetComponent<AchievementWindowBase>();
                bingoSideBarReward.gameObject.SetActive(true);

                bingoSideBarReward.SetBingoSideBarRewards(
                    rewardList[i].LineNum,
                    rewardList[i].Reward,
                    rewardList[i].IsCleared,
                    !IsLastIndex,
                    _resourceHandler);
            }
            _bingoRewardsGrid.Reposition();
            // The scroll position resets on first open and whenever no square is open yet; other
            // refreshes keep the current scroll.
            if (GetOpenedBingoBlock.Count == 0 || isFirstOpen == true)
            {
                _bingoRewardsScrollPanel.ResetPosition();
            }
        }

        /// <summary>
        /// ビンゴシート開けるアニメーションをスキップ
        /// </summary>
        private void SkipBingoAnimationsAndEffects()
        {
            // The draw coroutines were started on UIManager, so they have to be stopped through
            // UIManager; StopCoroutine on this page would not reach them.
            if (_inProcessCoroutines.Count > 0)
            {
                foreach (var coroutine in _inProcessCoroutines)
                {
                    if (coroutine != null)
                    {
                        UIManager.GetInstance().StopCoroutine(coroutine);
                    }
                }
            }

            // Each ball also stops its own coroutine.
            foreach (var ball in _bingoBallList)
            {
                ball.StopCoroutine();
            }

            // Both spines are reset to NONE and hidden along with the shared texture.
            _spineTexture.gameObject.SetActive(false);
            _spineDisplayPurchase.StartMotion("NONE");
            _spineDisplayLogin.StartMotion("NONE");
            _spineDisplayPurchase.gameObject.SetActive(false);
            _spineDisplayLogin.gameObject.SetActive(false);

            // Stops iTween motions on this page and its children, including the box effect tweens,
            // then clears balls and dust and snaps the dark background to transparent.
            iTween.Stop(gameObject, true);
            NGUITools.DestroyChildren(_bingoBalls.transform);
            NGUITools.DestroyChildren(_dustEffectContainer.transform);
            TweenAlpha.Begin(_fadeDarkBgTweenAlpha.gameObject, 0f, 0f);
            _notTouchMypageCollider.enabled = false;

            // Bingo animations still on screen are stopped and destroyed.
            if (_inProcessTweenAnimationGroup.Count > 0)
            {
                foreach (var tweenAnimationGroup in _inProcessTweenAnimationGroup)
                {
                    tweenAnimationGroup.StopAllCoroutines();
                    Destroy(tweenAnimationGroup.gameObject);
                }
                _inProcessTweenAnimationGroup.Clear();
            }
            // Each sheet block cancels its own pending stamp and light animations.
            foreach (var bingoSheetBlock in _bingoSheetBlockList)
            {
                bingoSheetBlock.CancelAnimations();
            }

            _hiddenFullScreenButton.onClick.Clear();
            _hiddenFullScreenButton.gameObject.SetActive(false);
            _bingoAnimationFadeDarkBg.SetActive(false);

            // Box effect objects are destroyed directly here rather than through RunHideBoxEffect.
            if (_boxOpenEffectObj != null)
            {
                Destroy(_boxOpenEffectObj);
            }
            if (_treasureEffectObj != null)
            {
                Destroy(_treasureEffectObj);
            }
            _isPlayBoxOpenEffect = false;

            // If the interrupted draw brought rewards, one dialog lists them all and its close
            // triggers the refresh; otherwise the refresh runs now, then input returns and the
            // tips may show.
            if (IsGetSomeRewards())
            {
                ShowAllRewardsDialog();
            }
            else
            {
                BingoInfoUpdate(() =>
                {
                    EnableTouchAndBackKey();
                    DisplayFirstTips(_bingoInfoData.CampaignId, _bingoInfoData.IsMissionActivePeriod);
                });
            }
        }

        /// <summary>
        /// Builds one list of asset paths: three effects, the character picture, three bingo
        /// textures and both spines' files. It loads them as a group, records the paths for unload
        /// and then calls back.
        /// </summary>
        private IEnumerator LoadResources(System.Action callBack)
        {
            var loadList = new List<string>();
            var effectList = new[]
            {
                BALL_FALL_EFFECT, BALL_LIGHT_EFFECT, BINGO_EFFECT
            };
            foreach (var name in effectList)
            {
                loadList.Add(Toolbox.ResourcesManager.GetAssetTypePath(
                                 name,
                                 ResourcesManager.AssetLoadPathType.Effect2D));
            }
            loadList.Add(Toolbox.ResourcesManager.GetAssetTypePath(
                             BINGO_CHARA_STANDING_PIC_CHARA_ID.ToString("00"),
                             ResourcesManager.AssetLoadPathType.ClassCharaBase));
            var textureNameList = new[]
            {
                BINGO_LINES_TEXUTRE_NAME, BINGO_STAMP_TEXUTRE_NAME, BINGO_SHEET_NAME
            };
            foreach (var name in textureNameList)
            {
                loadList.Add(Toolbox.ResourcesManager.GetAssetTypePath(
                                 name,
                                 ResourcesManager.AssetLoadPathType.Bingo));
            }
            loadList.AddRange(_spineDisplayPurchase.GetLoadPath(BINGO_PURCHASE_ANIMATION, false));
            loadList.AddRange(_spineDisplayLogin.GetLoadPath(BINGO_LOGIN_ANIMATION, false));

            yield return StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(loadList));
            _loadedResourceList.AddRange(loadList);
            callBack.Call();
        }

        /// <summary>
        /// Called from onClose.
        /// </summary>
        private void UnloadResources()
        {
            _resourceHandler.UnloadAll();

            if (_loadedResourceList.Count > 0)
            {
                Toolbox.ResourcesManager.RemoveAssetGroup(_loadedResourceList);
                _loadedResourceList.Clear();
            }
        }

        private void OnClickPurchaseButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            CreateSelectBuyNumDialog();
        }

        /// <summary>
        /// 購入枚数選択ダイアログを生成
        /// </summary>
        private void CreateSelectBuyNumDialog()
        {
            // A generic closable dialog hosts the count picker at depth 100 with no buttons of its
            // own; the picker gets the purchasable count, the opened count, the info data and
            // BingoPurchase as its confirm action.
            var createDialog = UIManager.GetInstance().CreateDialogClose(false, false);
            createDialog.SetSize(DialogBase.Size.M);
            createDialog.SetTitleLabel(Data.SystemText.Get("Bingo_0014"));
            createDialog.SetButtonLayout(DialogBase.ButtonLayout.NONE);
            createDialog.SetReturnMsg(null);

            createDialog.SetPanelDepth(100);
            int buyablePackNum = GetAblePackNumByGachaInfo();
            var dialog = Instantiate(_prefabDialogSelectBuyNumber);
            dialog.gameObject.SetActive(true);
            createDialog.SetObj(dialog.gameObject);
            dialog.Init(createDialog, buyablePackNum, GetOpenedBingoBlock.Count, _bingoInfoData, BingoPurchase);
        }

        /// <summary>
        /// Shows the bingo tips once per campaign: only during the mission period, and only while
        /// the stored id differs from id. The id is saved in the callback passed to StartFirstTips.
        /// </summary>
        private static void DisplayFirstTips(int id, bool isMissionActivePeriod)
        {
            if (!isMissionActivePeriod)
            {
                return;
            }
            if (PlayerPrefsWrapper.GetValue(FirstTipsSaveKey) != id)
            {
                UIManager.GetInstance().StartFirstTips(FirstTips.TipsType.Bingo, () =>
                {
                    PlayerPrefsWrapper.SetValue(FirstTipsSaveKey, id);
                });
            }
        }

        /// <summary>
        /// Draws the player can buy now: tickets divided by cost with integer division, at least 0
        /// and at most the smaller of 10 and the unopened squares. For example, 25 tickets at cost
        /// 2 give 12, and with 20 of 25 squares open the cap is min(10, 5), so the result is 5.
        /// </summary>
        private int GetAblePackNumByGachaInfo()
        {
            var openedSquareNum = GetOpenedBingoBlock.Count;
            return Mathf.Clamp(_bingoInfoData.BingoTicketNum / _bingoInfoData.BingoDrawCost,
                               0, Mathf.Min(MAX_BINGO_GACHA_NUM,
                                            _bingoInfoData.MaxSquareNum - openedSquareNum));
        }

        /// <summary>
        /// ビンゴ購入
        /// </summary>
        private void BingoPurchase(int buyNum)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            var bingoDrawTask = new BingoDrawTask();
            // Draws buyNum times for the current viewer; the result is kept in _bingoDrawTaskData
            // and starts the dark fade.
            bingoDrawTask.SetParameter(buyNum, Cute.Certification.ViewerId);
            StartCoroutine(Toolbox.NetworkManager.Connect(
                               bingoDrawTask,
                               code =>
            {
                _bingoDrawTaskData = bingoDrawTask.Result;
                FadeInDark(bingoDrawTask.Result);
            }));
        }

        private void BingoLoginBonusStart()
        {
            // A login draw enters the same sequence as a purchase at the dark fade.
            FadeInDark(_bingoLoginDrawData);
        }

        /// <summary>
        /// Locks input through the not-touch overlay, the back key and the page collider, fades the
        /// dark background from 0 to 1 over 0.6 s, then shows skip and starts the login or purchase
        /// coroutine on UIManager.
        /// </summary>
        private void FadeInDark(BingoDrawTask.BingoDrawTaskData result)
        {
            UIManager.GetInstance().OpenNotTouch();
            GameMgr.GetIns().GetInputMgr().isBackKeyEnable = false;
            _notTouchMypageCollider.enabled = true;
            // データを一旦更新する必要が無いプリビューのためにここで計算してセットする
            if (!result.IsBingoLoginBonus)
            {
                // For a purchase, the ticket label shows the server count minus the number of hit
                // squares until the refresh replaces it; for example, 12 tickets and 3 hits show
                // 9.
                UpdatePurchaseArea(_bingoInfoData.BingoTicketNum - result.HitSquareIdList.Count);
            }

            _fadeDarkBgTweenAlpha.from = 0f;
            TweenAlpha.Begin(_fadeDarkBgTweenAlpha.gameObject, 0.6f, 1f);
            _fadeDarkBgTweenAlpha.SetOnFinished(() =>
            {
                _skipButton.gameObject.SetActive(true);
                // Skip is moved to the SystemUI layer.
                _skipButton.gameObject.SetLayer(LayerMask.NameToLayer("SystemUI"));
                if (result.IsBingoLoginBonus)
                {
                    _inProcessCoroutines.Add(UIManager.GetInstance().StartCoroutine(PlayBingoLoginBonusAnimation(result)));
                }
                else
                {
                    _inProcessCoroutines.Add(UIManager.GetInstance().StartCoroutine(PlayPurchaseAnimation(result)));
                }
            });
        }

        /// <summary>
        /// Purchase path: plays the extra motion of the purchase spine, lets one frame pass before
        /// showing the shared texture, plays the two lottery sounds and polls until the motion
        /// ends. It then hides the spine and drops the balls, and the final callback releases input
        /// and may show the tips.
        /// </summary>
        private IEnumerator PlayPurchaseAnimation(BingoDrawTask.BingoDrawTaskData result)
        {
            _spineDisplayPurchase.gameObject.SetActive(true);
            _spineDisplayPurchase.StartMotion(ClassCharaPrm.MotionType.extra.ToString());
            yield return null;
            _spineTexture.gameObject.SetActive(true);
            GameMgr.GetIns().GetSoundMgr().PlaySeByStr("se_bng_lottery_01", "se_bng_lottery_01");
            GameMgr.GetIns().GetSoundMgr().PlaySeByStr("se_bng_lottery_voice_01", "se_bng_lottery_voice_01");

            while (_spineDisplayPurchase.IsPlaying())
            {
                yield return null;
            }
            _spineDisplayPurchase.gameObject.SetActive(false);
            _spineTexture.gameObject.SetActive(false);
            BingoMovement(result, () =>
            {
                EnableTouchAndBackKey();
                DisplayFirstTips(_bingoInfoData.CampaignId, _bingoInfoData.IsMissionActivePeriod);
            });
        }

        /// <summary>
        /// Login path: the anime motion plays for a fixed 1.25 s with the appear sound. No balls
        /// fall; the sequence goes to FadeOutDark with a 0.3 s delay and from there to the stamps.
        /// </summary>
        private IEnumerator PlayBingoLoginBonusAnimation(BingoDrawTask.BingoDrawTaskData result)
        {
            _spineDisplayLogin.gameObject.SetActive(true);
            _spineDisplayLogin.StartMotion("anime");
            yield return null;
            _spineTexture.gameObject.SetActive(true);
            GameMgr.GetIns().GetSoundMgr().PlaySeByStr("se_bng_appear_01", "se_bng_appear_01");

            yield return new WaitForSeconds(LOGIN_ANIMATION_WAIT_TIME);
            _spineDisplayLogin.gameObject.SetActive(false);
            _spineTexture.gameObject.SetActive(false);
            _inProcessCoroutines.Add(UIManager.GetInstance().StartCoroutine(FadeOutDark(0.3f, result, () =>
            {
                EnableTouchAndBackKey();
                DisplayFirstTips(_bingoInfoData.CampaignId, _bingoInfoData.IsMissionActivePeriod);
            })));
        }

        /// <summary>
        /// Ends a sequence: releases the overlay and the page collider, forgets the tracked
        /// coroutines and turns the back key on again.
        /// </summary>
        private void EnableTouchAndBackKey()
        {
            UIManager.GetInstance().offNotTouch();
            _notTouchMypageCollider.enabled = false;
            _inProcessCoroutines.Clear();
            GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;
        }

        /// <summary>
        /// Waits delay seconds, removes the balls and fades the dark background from 1 to 0 over
        /// 0.6 s; when that fade finishes, PlayStamp starts on UIManager.
        /// </summary>
        private IEnumerator FadeOutDark(float delay, BingoDrawTask.BingoDrawTaskData result, System.Action onBingoFinish)
        {
            yield return new WaitForSeconds(delay);
            NGUITools.DestroyChildren(_bingoBalls.transform);
            _fadeDarkBgTweenAlpha.from = 1f;
            TweenAlpha.Begin(_fadeDarkBgTweenAlpha.gameObject, 0.6f, 0f);
            _fadeDarkBgTweenAlpha.SetOnFinished(() =>
            {
                _inProcessCoroutines.Add(UIManager.GetInstance().StartCoroutine(PlayStamp(result, onBingoFinish)));
            });
        }

        /// <summary>
        /// ビンゴシートに一回抽選ごとの穴が空く演出
        /// </summary>
        private void BingoMovement(BingoDrawTask.BingoDrawTaskData result, System.Action onBingoFinish)
        {
            // Uses the layout entry for the hit count; a count without an entry leaves the default
            // struct with zero counts, so no ball is created.
            _bingoBallList.Clear();
            var hitNum = result.HitSquareIdList.Count;

            NGUITools.DestroyChildren(_bingoBalls.transform);
            BallPosData ballPosData;
            _ballPosDataDic.TryGetValue(hitNum, out ballPosData);

            // ボールの生成
            for (var i = 0; i < ballPosData.Line1Num; i++)
            {
                // Row 1 balls go left to right from Line1LeftPos, Line1Space apart, and rows 2 and
                // 3 below do the same; every ball starts with the closed sprite.
                var ball = NGUITools.AddChild(_bingoBalls, _originBingoBall.gameObject).GetComponent<BingoBall>();
                ball.gameObject.transform.localPosition = new Vector3(ballPosData.Line1LeftPos.x + (i * ballPosData.Line1Space),
                                                                      ballPosData.Line1LeftPos.y,
                                                                      0f);
                ball.SetBallSprite(false);
                _bingoBallList.Add(ball);
            }

            for (var i = 0; i < ballPosData.Line2Num; i++)
            {
                var ball = NGUITools.AddChild(_bingoBalls, _originBingoBall.gameObject).GetComponent<BingoBall>();
                ball.gameObject.transform.localPosition = new Vector3(ballPosData.Line2LeftPos.x + (i * ballPosData.Line2Space),
                                                                      ballPosData.Line2LeftPos.y,
                                                                      0f);
                ball.SetBallSprite(false);
                _bingoBallList.Add(ball);
            }

            for (var i = 0; i < ballPosData.Line3Num; i++)
            {
                var ball = NGUITools.AddChild(_bingoBalls, _originBingoBall.gameObject).GetComponent<BingoBall>();
                ball.gameObject.transform.localPosition = new Vector3(ballPosData.Line3LeftPos.x + (i * ballPosData.Line3Space),
                                                                      ballPosData.Line3LeftPos.y,
                                                                      0f);
                ball.SetBallSprite(false);
                _bingoBallList.Add(ball);
            }

            for (int i = 0; i < _bingoBallList.Count; i++)
            {
                // Ball i shows the display number of HitSquareIdList[i]; this pairing needs the
                // layout's row counts to add up to the hit count, which holds for keys 1 to 10.
                _bingoBallList[i].SetBallNum(GetDisplayIdBySquareId(result.HitSquareIdList[i]));
                var ballYmovement = -_originBingoBall.GetBallMovement().y;
                // World y of the ball's position lowered by the template's movement y, passed to
                // the dust effect as its height.
                var ballImageAdjustPosY =
                    _bingoBallList[i].transform.parent.transform.TransformPoint(
                        new Vector3(_bingoBallList[i].transform.localPosition.x,
                            _bingoBallList[i].transform.localPosition.y - ballYmovement,
                            0f));
                // ボールの演出時間を全体の1秒に調整する
                var animationDelay = (1f / _bingoBallList.Count) * i;
                // With 4 balls the delays are 0, 0.25, 0.5 and 0.75 s.
                _bingoBallList[i].PlayTweenAnimation(
                    _bingoBallList[i].transform.localPosition,
                    animationDelay);
                // Paths used by the dust effect join the unload list.
                _loadedResourceList.AddRange(_bingoBallList[i].PlayDustEffect(
                    BALL_FALL_EFFECT, _dustEffectContainer, BALL_FALL_TIME,
                    ballImageAdjustPosY.y, animationDelay));
            }
            // PlayBallEffect waits 1.7 s in total before the numbers appear.
            _inProcessCoroutines.Add(UIManager.GetInstance().StartCoroutine(PlayBallEffect(_bingoBallList, 1.7f, result, onBingoFinish)));
        }

        /// <summary>
        /// 最初の球の色を消して、番号を出す演出
        /// </summary>
        private IEnumerator PlayBallEffect(List<BingoBall> bingoBalls, float delay, BingoDrawTask.BingoDrawTaskData result, System.Action onBingoFinish)
        {
            // Lights every ball 0.4 s before the 1.7 s mark, then switches each to its open sprite
            // and number; the balls then stay for 3 s before FadeOutDark removes them.
            yield return new WaitForSeconds(delay - 0.4f);

            foreach (var ball in bingoBalls)
            {
                _loadedResourceList.AddRange(ball.PlayEffect(BALL_LIGHT_EFFECT, false));
            }
            GameMgr.GetIns().GetSoundMgr().PlaySeByStr("se_sys_bng_number_open_pre_01", "se_sys_bng_number_open_pre_01");

            yield return new WaitForSeconds(0.4f);
            GameMgr.GetIns().GetSoundMgr().PlaySeByStr("se_sys_bng_number_open_01", "se_sys_bng_number_open_01");
            foreach (var ball in bingoBalls)
            {
                ball.SetBallSprite(true);
                ball.SetNumSprite();
            }
            _inProcessCoroutines.Add(UIManager.GetInstance().StartCoroutine(FadeOutDark(3f, result, onBingoFinish)));
        }

        private IEnumerator PlayStamp(BingoDrawTask.BingoDrawTaskData result, System.Action onBingoFinish)
        {
            // 抽選した分のスタンプをビンゴボードに押す
            float delay = 0.05f;
            GameMgr.GetIns().GetSoundMgr().PlaySeByStr("se_sys_bng_stamp_01", "se_sys_bng_stamp_01");

            // Stamp i plays after 0.05 + 0.03 × i seconds; with 4 hits the stamps fall at 0.05,
            // 0.08, 0.11 and 0.14 s and delay ends at 0.17.
            foreach (var hitSquare in result.HitSquareIdList)
            {
                // Square ids count from 1 while the block list counts from 0.
                var idx = hitSquare - 1;
                var block = _bingoSheetBlockList[idx];
                block.ResetStampTexture();
                block.SetStampVisible(true);
                block.StampDown(delay);
                delay += 0.03f;
            }
            var lineDelay = delay;

            // 完成ラインをハイライトする
            var lineBlockDelay = ((int)Mathf.Sqrt(_bingoInfoData.MaxSquareNum) == 3) ?
                                 MAX_BINGO_GACHA_NUM : 8;
            // Each completed line lights its squares in ascending id order, one every 0.06 s,
            // after a pause of lineBlockDelay steps (10 on a 3-row sheet, otherwise 8). For
            // example, a 5-square line on a 5-row sheet after delay 0.17 gives lineDelay 0.17 + 13
            // × 0.06 = 0.95, and block j lights at 0.95 − (5 − j) × 0.06, from 0.65 to 0.89. The
            // next line starts 9 steps after that line's last block.
            for (int i = 0; i < result.CompletedLineConditionList.Count; i++)
            {
                var lineSquareIdList = result.CompletedLineConditionList[i].OrderBy(a => a).ToList();
                lineDelay += (lineSquareIdList.Count + lineBlockDelay) * BLOCK_LIGHT_DELAY;
                for (int j = 0; j < lineSquareIdList.Count; j++)
                {
                    if (j == 0)
                    {
                        // Only the first square of each line plays a sound, given the line index i
                        // and the same time as its light.
                        _bingoSheetBlockList[lineSquareIdList[j] - 1].PlaySe(
                            i, lineDelay - ((lineSquareIdList.Count - j) * BLOCK_LIGHT_DELAY));
                    }
                    _bingoSheetBlockList[lineSquareIdList[j] - 1].LightOn(
                        lineDelay - ((lineSquareIdList.Count - j) * BLOCK_LIGHT_DELAY));
                }
            }

            // lineDelay starts at delay and only grows, so this waits 0.15 s past the last line
            // light or, with no completed line, past the final stamp delay.
            yield return new WaitForSeconds(Mathf.Max(lineDelay, delay) + 0.15f);
            _inProcessCoroutines.Add(UIManager.GetInstance().StartCoroutine(ShowBingoAnimationAndEffects(result, onBingoFinish)));
        }

        /// <summary>
        /// With no completed line, goes straight to the line reward step. Otherwise it plays the
        /// bingo sound and the bingo animation and effect over a faded dark layer. After 0.32 s it
        /// adds a line-count animation when two or more lines completed. After 2 more seconds it
        /// arms the full-screen button, which removes the animations and opens the rewards.
        /// </summary>
        private IEnumerator ShowBingoAnimationAndEffects(BingoDrawTask.BingoDrawTaskData result, System.Action onBingoFinish)
        {
            // ビンゴしていないとき、ビンゴアニメをスキップする
            if (result.CompletedLineConditionList.Count <= 0)
            {
                ShowLineRewardsDialog(result, onBingoFinish);
                yield break;
            }
            GameMgr.GetIns().GetSoundMgr().PlaySeByStr("se_sys_bng_bingo_01", "se_sys_bng_bingo_01");
            var animationInstance = NGUITools.AddChild(
                _bingoAnimationFadeDarkBg, _bingoAnimation.gameObject).GetComponent<TweenAnimationGroup>();
            UIManager.GetInstance().AttachAtlas(animationInstance.gameObject, true);
            animationInstance.Play();
            _inProcessTweenAnimationGroup.Add(animationInstance);

            GameObject bingoEffectObj = Instantiate(
                Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(
                                                BINGO_EFFECT,
                                                ResourcesManager.AssetLoadPathType.Effect2D,
                                                true),
                                            true) as GameObject);
            bingoEffectObj.transform.parent = animationInstance.gameObject.transform;
            bingoEffectObj.transform.localPosition = Vector3.zero;
            // The bingo effect is activated from the callback of the UI particle shader setup; the
            // returned paths join the unload list.
            _loadedResourceList.AddRange(
                GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(bingoEffectObj, () =>
            {
                bingoEffectObj.SetActive(true);
            }));

            _bingoAnimationFadeDarkTweenAlpha.ResetToBeginning();
            _bingoAnimationFadeDarkBg.SetActive(true);
            _bingoAnimationFadeDarkTweenAlpha.PlayForward();
            yield return new WaitForSeconds(0.32f);
            // ビンゴラインが複数ある場合だけ、下のアニメーションを追加する
            if (result.CompletedLineConditionList.Count > 1)
            {
                // The sprite name carries the line count, so 3 lines use bingo_lines_3.
                var bingoLineAnimationInstance = NGUITools.AddChild(
                    _bingoAnimationFadeDarkBg, _bingoLineAnimation.gameObject).GetComponent<TweenAnimationGroup>();
                bingoLineAnimationInstance.gameObject.SetActive(true);
                UIManager.GetInstance().AttachAtlas(bingoLineAnimationInstance.gameObject, true);
                // ビンゴのかずだけテクスチャを設定する
                bingoLineAnimationInstance.GetChildObject(0).GetComponentInChildren<UISprite>().spriteName =
                    string.Format("bingo_lines_{0}", result.CompletedLineConditionList.Count.ToString());
                bingoLineAnimationInstance.Play();
                _inProcessTweenAnimationGroup.Add(bingoLineAnimationInstance);
            }
            yield return new WaitForSeconds(2f);
            // The handler destroys all tracked animations before moving on, so a later skip finds
            // nothing left to destroy.
            _hiddenFullScreenButton.onClick.Clear();
            _hiddenFullScreenButton.onClick.Add(new EventDelegate(() =>
            {
                foreach (var tweenAnimationGroup in _inProcessTweenAnimationGroup)
                {
                    Destroy(tweenAnimationGroup.gameObject);
                }
                _inProcessTweenAnimationGroup.Clear();
                ShowLineRewardsDialog(result, onBingoFinish);
                _hiddenFullScreenButton.gameObject.SetActive(false);
                _bingoAnimationFadeDarkBg.SetActive(false);
            }));
            _hiddenFullScreenButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// ビンゴライン報酬画面
        /// </summary>
        public void ShowLineRewardsDialog(BingoDrawTask.BingoDrawTaskData result, System.Action onBingoFinish)
        {
            // With line rewards, a dialog lists them and its close starts the box effect; without
            // them, the box effect starts at once. Either way the treasure dialog follows, and the
            // box effect itself hands over immediately when there are no treasure rewards.
            if (result.LineRewardData.Count > 0)
            {
                UIManager.GetInstance().createInSceneCenterLoading();
                var createDialog = UIManager.GetInstance().CreateDialogClose(false, false);
                createDialog.SetSize(DialogBase.Size.M);
                createDialog.ResetBackViewAlpha();
                createDialog.SetLayer("MyPage");
                createDialog.SetPanelDepth(34, true);

                createDialog.SetTitleLabel(Data.SystemText.Get("Bingo_0022"));
                createDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
                // Skip is hidden when the line reward dialog opens.
                _skipButton.gameObject.SetActive(false);

                createDialog.OnClose = () =>
                {
                    _inProcessCoroutines.Add(UIManager.GetInstance().StartCoroutine(RunOpenBoxEffect(Data.SystemText.Get("Bingo_0020"),
                        result, () => { ShowTreatureBoxRewardsDialog(result, onBingoFinish); })));
                };
                var rewardBase = NGUITools.AddChild(createDialog.gameObject, _rewardBase.gameObject).GetComponent<RewardBase>();
                for (int i = 0; i < result.LineRewardData.Count; i++)
                {
                    rewardBase.AddReward(result.LineRewardData[i]);
                }
                rewardBase.EndCreate();
            }
            else
            {
                _inProcessCoroutines.Add(UIManager.GetInstance().StartCoroutine(RunOpenBoxEffect(Data.SystemText.Get("Bingo_0020"),
                    result, () => { ShowTreatureBoxRewardsDialog(result, onBingoFinish); })));
            }
        }

        /// <summary>
        /// トレジャーボックス報酬リスト表示
        /// </summary>
        public void ShowTreatureBoxRewardsDialog(BingoDrawTask.BingoDrawTaskData result, System.Action onBingoFinish)
        {
            // Starts hiding the box effect if it is still showing, as the treasure step begins.
            HideBoxEffect();
            // Treasure rewards get a dialog whose close runs the refresh; with none, the refresh
            // runs now.
            if (result.TreasureBoxReawrdList.Count > 0)
            {
                _skipButton.gameObject.SetActive(true);
                UIManager.GetInstance().createInSceneCenterLoading();
                var createDialog = UIManager.GetInstance().CreateDialogClose(false, false);
                createDialog.SetSize(DialogBase.Size.M);
                createDialog.SetLayer("MyPage");
                createDialog.SetPanelDepth(34, false);

                createDialog.SetTitleLabel(Data.SystemText.Get("Bingo_0021"));
                createDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
                _skipButton.gameObject.SetActive(false);

                createDialog.OnClose = () =>
                {
                    BingoInfoUpdate(onBingoFinish);
                };
                var rewardBase = NGUITools.AddChild(createDialog.gameObject, _rewardBase.gameObject).GetComponent<RewardBase>();
                for (int i = 0; i < result.TreasureBoxReawrdList.Count; i++)
                {
                    rewardBase.AddReward(result.TreasureBoxReawrdList[i]);
                }
                rewardBase.EndCreate();
            }
            else
            {
                BingoInfoUpdate(onBingoFinish);
            }
        }

        /// <summary>
        /// Fetches the info again with parameter true. If a daily login bonus is due, only the
        /// back-to-title dialog is shown: data, views and pending results stay as they are and
        /// onBingoFinish is not called. Otherwise every view is rebuilt from the new data,
        /// onBingoFinish runs and both pending draw results are cleared.
        /// </summary>
        private void BingoInfoUpdate(System.Action onBingoFinish)
        {
            _skipButton.gameObject.SetActive(false);
            var bingoInfoTask = new BingoInfoTask();
            bingoInfoTask.SetParameter(true);
            StartCoroutine(Toolbox.NetworkManager.Connect(
                               bingoInfoTask,
                               code =>
            {
                // 初期化情報の更新で毎日ログインボーナスの付与が必要な場合はダイアログを生成して遷移を促す
                if (bingoInfoTask.CanGiveDailyLoginBonus)
                {
                    CreateLoginBonusDialog();
                }
                else
                {
                    _bingoInfoData = bingoInfoTask.Result;
                    UpdateBingoSheet();
                    UpdatePurchaseArea();
                    UpdateSideBarRewards();
                    UpdateBingoSheetNum();
                    UpdateBuyButton();
                    onBingoFinish.Call();
                    _bingoDrawTaskData = null;
                    _bingoLoginDrawData = null;
                }
            }));
        }

        /// <summary>
        /// Login bonus notice with a back-to-title button layout, panel depth 10 and its fade
        /// button disabled.
        /// </summary>
        private void CreateLoginBonusDialog()
        {
            SystemText systemText = Data.SystemText;
            DialogBase createDialog = UIManager.GetInstance().CreateDialogClose(false, false);
            createDialog.SetTitleLabel(systemText.Get("Dia_LoginBonus_001_Title"));
            createDialog.SetText(systemText.Get("Dia_LoginBonus_001_Body"));
            createDialog.SetButtonLayout(DialogBase.ButtonLayout.BackToTitleBtn);
            createDialog.SetPanelDepth(MAX_BINGO_GACHA_NUM);
            createDialog.SetFadeButtonEnabled(false);
        }

        /// <summary>
        /// 購入ボタン起動状態の設定
        /// </summary>
        private void UpdateBuyButton()
        {
            // Here enabled means gray: the button turns gray when the last sheet has every square
            // open or when the ticket count is exactly zero, and the button effect shows only
            // while it is not gray. A positive count below the draw cost leaves it active.
            var enabled = false;
            // ビンゴシートが全部埋まったとき
            enabled |= ((_bingoInfoData.MaxSheetNum == _bingoInfoData.SheetNum) &&
                        (_bingoInfoData.SquareDataList.Where(b => b.IsOpen == false).ToList().Count == 0));
            // ビンゴチケットが無いとき
            enabled |= (_bingoInfoData.BingoTicketNum == 0);
            _bingoTicketAreaLayout.SetToGrayPurchaseButton(enabled);
            _bingoTicketButtonEffect.SetActive(!enabled);
        }

        /// <summary>
        /// During the mission period the label spans StartTime to MissionEndTime with Bingo_0001;
        /// otherwise it spans StartTime to EndTime with Bingo_0032, both in the local long date
        /// format.
        /// </summary>
        private void UpdatePeriodInfo()
        {
            var periodString = "";
            if (_bingoInfoData.IsMissionActivePeriod)
            {
                periodString = ConvertTime.ToLocal(
                    _bingoInfoData.StartTime,
                    _bingoInfoData.MissionEndTime,
                    ConvertTime.FORMAT.TIME_DATE_LONG);
                _labelPeriod.text = Data.SystemText.Get("Bingo_0001", periodString);
            }
            else
            {
                periodString = ConvertTime.ToLocal(
                    _bingoInfoData.StartTime,
                    _bingoInfoData.EndTime,
                    ConvertTime.FORMAT.TIME_DATE_LONG);
                _labelPeriod.text = Data.SystemText.Get("Bingo_0032", periodString);
            }
        }

        /// <summary>
        /// Assigns assets preloaded by LoadResources and is called from that callback: the
        /// character picture as background, the line texture for the animation, the stamp texture
        /// on the block template before UpdateBingoSheet clones it, and the sheet texture.
        /// </summary>
        private void SetTextures()
        {
            _bgCharaTexture.mainTexture = Toolbox.ResourcesManager.LoadObject(
                Toolbox.ResourcesManager.GetAssetTypePath(
                    BINGO_CHARA_STANDING_PIC_CHARA_ID.ToString("00"),
                    ResourcesManager.AssetLoadPathType.ClassCharaBase,
                    true),
                true) as Texture;
            _animationLinesTexture.mainTexture = Toolbox.ResourcesManager.LoadObject(
                Toolbox.ResourcesManager.GetAssetTypePath(
                    BINGO_LINES_TEXUTRE_NAME,
                    ResourcesManager.AssetLoadPathType.Bingo,
                    true),
                true) as Texture;
            _originBingoSheetBlock.GetComponent<BingoSheetBlock>().SetStampTexture(
                Toolbox.ResourcesManager.LoadObject(
                    Toolbox.ResourcesManager.GetAssetTypePath(
                        BINGO_STAMP_TEXUTRE_NAME,
                        ResourcesManager.AssetLoadPathType.Bingo,
                        true),
                    true) as Texture);
            _bingoSheet.mainTexture = Toolbox.ResourcesManager.LoadObject(
                Toolbox.ResourcesManager.GetAssetTypePath(
                    BINGO_SHEET_NAME, ResourcesManager.AssetLoadPathType.Bingo, true),
                true) as Texture;
        }

        /// <summary>
        /// Plays the treasure box reveal for the highest grade among the treasure rewards, then
        /// runs endAction; with no treasure rewards it runs endAction at once.
        /// </summary>
        private IEnumerator RunOpenBoxEffect(string message, BingoDrawTask.BingoDrawTaskData result, System.Action endAction)
        {
            if (result.TreasureBoxReawrdList.Count <= 0)
            {
                endAction.Call();
                yield break;
            }
            _isPlayBoxOpenEffect = true;
            var maxGrade = 0;
            // The grade drives three names: grade 5 gives sprite box_2pick_04_close, effect
            // cmn_arena_treasure_gp_5 and sound se_bng_box_open_05.
            maxGrade = result.TreasureBoxReawrdList.Max(d => d._gradeId).Value;
            UIManager.GetInstance().OpenNotTouch();
            _notTouchMypageCollider.enabled = true;
            // A result panel prefab from Resources hosts the reveal; its NguiObjs lists give the
            // background, window and box sprites and the message label by index.
            _boxOpenEffectObj = NGUITools.AddChild(
                gameObject, Resources.Load("UI/layoutParts/RankWinnerRewardResultPanel") as GameObject);

            var effectObj = (_boxOpenEffectObj).GetComponent<NguiObjs>();
            var bg = effectObj.sprites[0];
            var window = effectObj.sprites[1];
            var box = effectObj.sprites[2];
            box.atlas = UIManager.GetInstance().GetAtlasList().FirstOrDefault(s => s.name == "Bingo");
            var label = effectObj.labels[0];
            label.text = message;

            // The panel stays transparent while the grade effect loads; then each part is hidden
            // and the panel shown, so the parts fade in together.
            var panel = _boxOpenEffectObj.GetComponent<UIPanel>();
            panel.alpha = 0;
            box.spriteName = string.Format(TREASUREBOX_SPRITE_NAME, maxGrade - 1);
            string loadEffectName = string.Format(TREASUREBOX_EFFECT_NAME, maxGrade);
            var loadList = new List<string>();
            loadList.Add(Toolbox.ResourcesManager.GetAssetTypePath(
                             loadEffectName, ResourcesManager.AssetLoadPathType.Effect2D));
            // Waits for the grade effect to load on UIManager and records its path for unload.
            yield return UIManager.GetInstance().StartCoroutine(
                Toolbox.ResourcesManager.LoadAssetGroupAsync(loadList));

            _loadedResourceList.AddRange(loadList);
            _treasureEffectObj = Instantiate(
                Toolbox.ResourcesManager.LoadObject(
                    Toolbox.ResourcesManager.GetAssetTypePath(
                        loadEffectName, ResourcesManager.AssetLoadPathType.Effect2D, true),
                    true)
                as GameObject);
            _treasureEffectObj.transform.parent = _boxOpenEffectObj.transform;
            _loadedResourceList.AddRange(
                GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(_treasureEffectObj));
            _boxOpenEffectObj.SetLayer(LayerMask.NameToLayer("MyPage"));
            bg.alpha = 0;
            box.alpha = 0;
            label.alpha = 0;
            panel.alpha = 1;
            // Over 0.5 s the background fades to 0.65, the label and box fade in, the label slides
            // from x 100 to 20, the window opens from y scale 0.01 to 1 and the box rises from y 0
            // to 20 at x 180.
            TweenAlpha.Begin(bg.gameObject, 0.5f, 0.65f);
            TweenAlpha.Begin(label.gameObject, 0.5f, 1);
            TweenAlpha.Begin(box.gameObject, 0.5f, 1);
            label.transform.localPosition = new Vector3(100f, 0f, 0f);
            window.transform.localScale = new Vector3(1f, 0.01f, 1f);
            box.transform.localPosition = new Vector3(180f, 0f, 0f);

            iTween.MoveTo(label.gameObject, iTween.Hash("x", 20f,
                                                        "time", 0.5f,
                                                        "islocal", true,
                                                        "easetype", iTween.EaseType.easeOutExpo));
            iTween.ScaleTo(window.gameObject, iTween.Hash("y", 1f,
                                                          "time", 0.5f,
                                                          "easetype", iTween.EaseType.easeInOutExpo));
            iTween.MoveTo(box.gameObject, iTween.Hash("y", 20f,
                                                      "time", 0.5f,
                                                      "islocal", true,
                                                      "easetype", iTween.EaseType.easeOutExpo));
            yield return new WaitForSeconds(0.8f);

            //   エフェクト発動で宝箱アニメ発動
            TweenAlpha.Begin(label.gameObject, 0.5f, 0);
            // The box slides to x 0 over BALL_FALL_TIME (0.7 s) while the label fades out and the
            // grade sound plays.
            iTween.MoveTo(box.gameObject, iTween.Hash("x", 0f,
                                                      "time", BALL_FALL_TIME,
                                                      "islocal", true,
                                                      "easetype", iTween.EaseType.easeInOutExpo));
            var boxOpenSeStr = string.Format(TREASUREBOX_SE_NAME, maxGrade);
            GameMgr.GetIns().GetSoundMgr().PlaySeByStr(boxOpenSeStr, boxOpenSeStr);
            yield return new WaitForSeconds(1);
            // After 1 s the effect takes the box's place at scale 320 × 1.75 = 560 and the box is
            // hidden; 1.2 s later endAction runs, and only then is input released.
            _treasureEffectObj.transform.localPosition = box.transform.localPosition;
            _treasureEffectObj.transform.localScale = Vector3.one * 320f * 1.75f;
            _treasureEffectObj.SetActive(true);
            box.gameObject.SetActive(false);
            yield return new WaitForSeconds(1.2f);
            // endAction leads to the treasure step, whose HideBoxEffect call starts hiding this
            // panel.
            endAction.Call();
            UIManager.GetInstance().offNotTouch();
            _notTouchMypageCollider.enabled = false;
        }

        /// <summary>
        /// Acts only while the box effect is showing; the hide runs on UIManager and is tracked so
        /// a skip can stop it.
        /// </summary>
        private void HideBoxEffect()
        {
            if (_isPlayBoxOpenEffect)
            {
                _inProcessCoroutines.Add(UIManager.GetInstance().StartCoroutine(RunHideBoxEffect()));
            }
        }

        /// <summary>
        /// Fades the background and window out over 0.3 s with the effect hidden at once, then
        /// destroys the panel and clears the flag.
        /// </summary>
        private IEnumerator RunHideBoxEffect()
        {
            var effectObj = _boxOpenEffectObj.GetComponent<NguiObjs>();
            var bg = effectObj.sprites[0];
            var window = effectObj.sprites[1];
            TweenAlpha.Begin(bg.gameObject, 0.3f, 0);
            TweenAlpha.Begin(window.gameObject, 0.3f, 0);
            _treasureEffectObj.SetActive(false);
            yield return new WaitForSeconds(0.3f);
            _boxOpenEffectObj.SetActive(false);
            Destroy(_boxOpenEffectObj);
            _isPlayBoxOpenEffect = false;
        }

        /// <summary>
        /// Combined reward dialog used after a skip: it takes the purchase result if there is one,
        /// otherwise the login result, and lists line rewards before treasure rewards. On close it
        /// refreshes the page, restores input and may show the tips.
        /// </summary>
        private void ShowAllRewardsDialog()
        {
            UIManager.GetInstance().createInSceneCenterLoading();
            BingoDrawTask.BingoDrawTaskData result = _bingoDrawTaskData == null ? _bingoLoginDrawData : _bingoDrawTaskData;
            var createDialog = UIManager.GetInstance().CreateDialogClose(false, false);
            createDialog.SetSize(DialogBase.Size.M);
            createDialog.SetLayer("MyPage");
            createDialog.SetPanelDepth(34, false);

            createDialog.SetTitleLabel(Data.SystemText.Get("Bingo_0024"));
            createDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            createDialog.OnClose = () =>
            {
                BingoInfoUpdate(() =>
                {
                    EnableTouchAndBackKey();
                    DisplayFirstTips(_bingoInfoData.CampaignId, _bingoInfoData.IsMissionActivePeriod);
                });
            };
            var rewardBase = NGUITools.AddChild(createDialog.gameObject, _rewardBase.gameObject).GetComponent<RewardBase>();
            for (int i = 0; i < result.LineRewardData.Count; i++)
            {
                rewardBase.AddReward(result.LineRewardData[i]);
            }
            for (int i = 0; i < result.TreasureBoxReawrdList.Count; i++)
            {
                rewardBase.AddReward(result.TreasureBoxReawrdList[i]);
            }
            rewardBase.EndCreate();
        }

        /// <summary>
        /// Every frame, relabels this page and fixes the ribbon of whichever dialog is open at the
        /// time.
        /// </summary>
        public void LateUpdate()
        {
            gameObject.ChangeAllLabel();
            FixDialogRibbon();
        }

        /// <summary>
        /// ダイアログの左下左上の盾が上コメントアウトサイズだと短のでサイズを変更し、表示順をあわせる。
        /// </summary>
        public static void FixDialogRibbon()
        {
            // Checks the window top of the open dialog and the frame top of a card detail inside a
            // story reward panel; only sprites on the Quest atlas get their anchors set to −5 and
            // 15.
            DialogBase dialog = UIManager.GetInstance().NowOpenDialog;
            if (dialog != null)
            {
                Transform normalTransform = dialog.transform.Find("Anchor/WindowBase/WindowTop");
                UISprite sprite;
                if (normalTransform != null)
                {
                    sprite = normalTransform.GetComponent<UISprite>();
                    if (sprite != null && sprite.atlas.name == "Quest")
                    {
                        sprite.bottomAnchor.absolute = DIALOG_RIBBON_ANCHOR_BOTTOM;
                        sprite.topAnchor.absolute = DIALOG_RIBBON_ANCHOR_TOP;
                    }
                }
                Transform cardDetailTransform = dialog.transform.Find("StoryRewardPanel(Clone)/CardDetailRoot/CardDetail(Clone)/DialogParts/Frame/Top");
                if (cardDetailTransform != null)
                {
                    sprite = cardDetailTransform.GetComponent<UISprite>();
                    if (sprite != null && sprite.atlas.name == "Quest")
                    {
                        sprite.bottomAnchor.absolute = DIALOG_RIBBON_ANCHOR_BOTTOM;
                        sprite.topAnchor.absolute = DIALOG_RIBBON_ANCHOR_TOP;
                    }
                }
            }
        }
    }
}

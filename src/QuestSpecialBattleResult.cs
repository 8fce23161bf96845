/*
 * Drives the quest result screen: it counts quest points into a level gauge in up to five stages
 * (base points, win bonus, bonus, common missions, character missions) and plays the boss rush
 * final result. Each Setting* method starts an iTween value tween from 0 to that stage's points.
 * iTween calls the Start*, Update* and Complete* methods by name on this GameObject. Each Update*
 * passes the running value to a Set* method, which rebuilds the gauge from QuestFinish.data by
 * subtracting this stage's and every later stage's points and adding the running value.
 * _questLvPrev carries the last shown level between calls so that a level-up plays its sound and
 * effect once. Init must run before ResultSetupEnd and the asset coroutines, and Unload releases
 * whatever those loads and the boss rush coroutine registered.
 */
using System.Collections;
using System.Collections.Generic;
using static Cute.Toolbox;
using DataAPI;
using UnityEngine;
using static Wizard.Data;
using Wizard.QuestSpecialResult;

public class QuestSpecialBattleResult : MonoBehaviour
{
    /// <summary>
    /// Passed to the card loader in LoadBossRushResource. AddAbilityCardObj keeps the scale the
    /// loader gives each card when it reparents the card into its slot.
    /// </summary>
    private const float CARD_SCALE = 0.86f;
    private const int CARD_DEPTH = 50;
    /// <summary>
    /// The same name is used when building the preload list in LoadBossRushResource and when
    /// instantiating the all-win effect in SettingBossRushFinishResultAnimation.
    /// </summary>
    private const string BOSS_RUSH_EFFECT = "cmn_result_bossrush_1";

    /// <summary>
    /// Shared result controller: it holds the saved default positions, the dimmable background and
    /// the mission dialog reference used below.
    /// </summary>
    [SerializeField] BattleResultUIController _battleResultNewControl = null;

    [Header("クエスト情報")]
    [SerializeField] public GameObject _questPointInfo = null;
    [SerializeField] private Wizard.UIGauge _questPointGaugeBar = null;
    [SerializeField] public ParticleSystem QuestPointGaugeEffect = null;
    [SerializeField] private UILabel _questPointLabel = null;

    [SerializeField] public UILabel _questPointAddLabel = null;
    [SerializeField] public UILabel _questBonusPointAddLabel = null;
    [SerializeField] public UILabel _questBonusTitleLabel = null;
    [SerializeField] public UILabel _questBonusInfoLabel = null;
    [SerializeField] public UILabel _questPointRestLabel = null;
    /// <summary>
    /// The title and point lists are indexed in parallel by mission number. Common and character
    /// missions write into the same slots, so each list needs at least as many entries as the
    /// longer mission list, or the loops index out of range.
    /// </summary>
    [SerializeField] public List<UILabel> _questClearMissionTitleLabelList = null;
    [SerializeField] public List<UILabel> _questClearMissionPointLabelList = null;

    [SerializeField] private UISprite _bossrushFinishTitle;
    [SerializeField] private Wizard.CardImageHelpder _bossRushCardLoader;
    [SerializeField] private GameObject _bossRushCardRoot;
    [SerializeField] private UISprite _bossRushBG = null;
    [SerializeField] private UIGrid _bossRushCardGrid;
    [SerializeField] private GameObject _bossRushEmptyFrameOriginal;
    [SerializeField] private UILabel _bossRushWinCountLabel;
    [SerializeField] private GameObject _bossRushWinCountObj;
    [SerializeField] private UIButton _bossRushTouchCollider;
    [SerializeField] private GameObject _bossRushCardOriginal;
    /// <summary>
    /// Set at the start of boss rush loading. Unload removes the resident boss rush atlas only
    /// while this is true, so other results never touch that atlas.
    /// </summary>
    private bool _isNeedBossRushAtlasRemove;
    /// <summary>
    /// Paths released by Unload. It is replaced by the boss rush preload list, extended with the
    /// entries returned by SetUIParticleShader for the all-win effect, and cleared after release.
    /// </summary>
    private List<string> _loadFileList = new List<string>();
    /// <summary>
    /// Becomes true only as the last step of SettingBossRushFinishResultAnimation, after the tap
    /// and the slide-out. Nothing in this class sets it back to false.
    /// </summary>
    public bool IsBossRushTotalResultFinish { get; private set; }

    [SerializeField] private Wizard.QuestAllConfirmDialog _questAllConfirmDialogOriginal = null;

    [SerializeField] private GameObject _winBonusRoot;
    [SerializeField] private UILabel _winBonusLabel;
    [SerializeField] private UILabel _winBonusTitleLabel;
    [SerializeField] private UILabel _winBonusPointLabel;

    [SerializeField] private UILabel _bossRushClearLife;
    [SerializeField] private UILabel _bossRushClearLifeMax;
    [SerializeField] private FlexibleGrid _bossRushClearLifeGrid;
    [SerializeField] private UILabel _bossRushClearTurn;
    [SerializeField] private UILabel _bossRushClearWinCount;
    [SerializeField] private UILabel _bossRushShortestClearTurn;
    [SerializeField] private UILabel _bossRushClearNewRecordLabel;

    [SerializeField] private GameObject _bossRushAnimationRoot;
    [SerializeField] private Camera _myPageCamera = null;
    public Camera MyPageCamera { get { return _myPageCamera; } }

    /// <summary>
    /// Each counting tween waits DURATION (0.5 s) and then runs for DURATION. Label fades use
    /// DURATION - 0.2 = 0.3 s. Slide-ins start MOVE_DISTANCE (50) units left of the label's resting
    /// position.
    /// </summary>
    private const float QUEST_RESULT_LABEL_DURATION = 0.5f;
    private const float QUEST_RESULT_LABEL_DELAY = 0.1f;
    private const float QUEST_RESULT_LABEL_MOVE_DISTANCE = 50.0f;

    // クエストのレベル
    int _questLvPrev;
    // 演出周りで利用している素材
    private QuestAssetManager _assetManager;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        // LoadCoroutine, PlayAnimationCoroutine and Unload all dereference this manager, so Init
        // has to be called before any of them.
        _assetManager = new QuestAssetManager();

        // Saves the panel's editor position under the key that ResultSetupEnd reads. Calling
        // ResultSetupEnd before Init finds no entry for this key.
        _battleResultNewControl.DefaultPosDict["QuestPointInfo"] = _questPointInfo.transform.localPosition;
        // These originals are templates that AddChild clones. They stay hidden, and each clone is
        // activated on its own.
        _bossRushEmptyFrameOriginal.SetActive(false);
        _bossRushCardRoot.SetActive(false);
        _bossRushCardOriginal.SetActive(false);
        _myPageCamera.gameObject.SetActive(false);
    }

    /// <summary>
    /// 結果画面セットアップ終了時に呼ばれる
    /// </summary>
    public void ResultSetupEnd(Wizard.Format format)
    {
        // ———— クエストポイント ————
        _questPointInfo.transform.localPosition = _battleResultNewControl.DefaultPosDict["QuestPointInfo"] + (Vector3.left * 2000.0f);
        // The panel is now 2000 units left of the position saved in Init, so it starts off to the
        // side.
        _questPointInfo.gameObject.SetActive(true);

        // Every point label starts fully transparent. The Setting* methods raise their alpha or
        // tween it in, and the Complete* callbacks fade them back to 0.
        _questPointAddLabel.alpha = 0.0f;
        _questBonusPointAddLabel.alpha = 0.0f;
        _questBonusTitleLabel.alpha = 0.0f;
        _questBonusInfoLabel.alpha = 0.0f;
        for (int i = 0; i < _questClearMissionTitleLabelList.Count; i++)
        {
            _questClearMissionTitleLabelList[i].alpha = 0.0f;
        }
        for (int i = 0; i < _questClearMissionPointLabelList.Count; i++)
        {
            _questClearMissionPointLabelList[i].alpha = 0.0f;
        }
        _winBonusTitleLabel.alpha = 0.0f;
        _winBonusPointLabel.alpha = 0.0f;
    }

    /// <summary>
    /// サーバーから受け取ったデータを変数にぶち込んで、表示をnewControlに伝える
    /// </summary>
    /// <param name="resultReporter"></param>
    public void GetServerData(IBattleResultReporter resultReporter)
    {
        // Draws the starting gauge before any stage animates. The running value is 0 and the
        // level-up check is off, so _questLvPrev is seeded with the starting level without playing
        // a sound. This runs even when the win bonus branch below returns early.
        SetQuestPoint(0, false);

        var finishData = Wizard.Data.QuestFinish.data;
        // Hides the win bonus panel when the bonus was earned earlier or the quest has no
        // win-count target (a target of 0).
        if (finishData.WinBonusPointStatus == QuestFinishDetail.WinBonusStatus.AlreadyAchieved ||
            finishData.WinCountForWinBonusPoint == 0)
        {
            _winBonusRoot.SetActive(false);
            return;
        }

        _winBonusRoot.SetActive(true);

        if (finishData.WinBonusPointStatus == QuestFinishDetail.WinBonusStatus.NotAchieved)
        {
            // Remaining wins fill the format string. For example, a target of 5 with 3 wins so far
            // shows 2.
            _winBonusLabel.text = string.Format(SystemText.Get("Quest_0039"), finishData.WinCountForWinBonusPoint - finishData.WinCount);
        }
        else if (finishData.WinBonusPointStatus == QuestFinishDetail.WinBonusStatus.NowAchieved)
        {
            // A just-earned bonus shows fixed text. A status other than the three checked here
            // leaves the label text unchanged.
            _winBonusLabel.text = SystemText.Get("Quest_0041");
        }
    }

    /// <summary>
    /// クエスト一覧作成
    /// </summary>
    public void CreateQuestList()
    {
        // 「ミッション」的なやつのダイアログ
        var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
        // A medium dialog with only a close button. The mission list content is attached as its
        // body below.
        dialog.SetSize(DialogBase.Size.M);
        dialog.SetTitleLabel(SystemText.Get("Quest_0005"));
        dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);

        // The content is cloned from the serialized original and filled before it is attached to
        // the dialog.
        var questAllConfirmDialog = Instantiate(_questAllConfirmDialogOriginal);
        questAllConfirmDialog.CreateQuestAllConfirmDialog();
        dialog.SetObj(questAllConfirmDialog.gameObject);
        // The built dialog is stored on the result controller. This method only builds it and does
        // not open it.
        _battleResultNewControl._missionDialog = dialog;
    }

    /// <summary>
    /// クエストのポイント表示テキストのアニメーションを行う時の設定
    /// </summary>
    public void SettingAddQuestPointTextAnimation()
    {
        var questFinishData = Wizard.Data.QuestFinish.data;
        // iTween invokes onstart, onupdate and oncomplete by method name on this GameObject, so
        // the private methods named here must keep these exact names. onupdate receives the
        // running value between 0 and AddPoint. It starts after 0.5 s and finishes 0.5 s later.
        iTween.ValueTo(base.gameObject, iTween.Hash(
            "from", 0,
            "to", questFinishData.AddPoint,
            "time", QUEST_RESULT_LABEL_DURATION,
            "delay", QUEST_RESULT_LABEL_DURATION,
            "onstart", "StartAddQuestPoint",
            "onupdate", "UpdateQuestPoint",
            "oncomplete", "CompleteQuestPoint",
            "easetype", iTween.EaseType.easeOutQuad
            ));

        // AddPoint can be negative. In that case no "+" is prepended, because ToString already
        // supplies the "-" (for example "-15"), and the minus start color is used.
        var isPlus = (questFinishData.AddPoint >= 0);
        _questPointAddLabel.text = (isPlus ? "+" : string.Empty) + questFinishData.AddPoint.ToString();
        _questPointAddLabel.color = (isPlus ? BattleResultUIController.PLUS_START_COLOR : BattleResultUIController.MINUS_START_COLOR);
        // The label fades in over 0.3 s. MoveFrom starts it 10 units below its current spot and
        // eases it back up, so it rises into place.
        TweenAlpha.Begin(_questPointAddLabel.gameObject, QUEST_RESULT_LABEL_DURATION - 0.2f, 1.0f);
        iTween.MoveFrom(_questPointAddLabel.gameObject, iTween.Hash(
            "y", _questPointAddLabel.transform.localPosition.y - 10.0f,
            "time", QUEST_RESULT_LABEL_DURATION - 0.2f,
            "islocal", true,
            "easetype", iTween.EaseType.easeOutExpo
            ));

    }

    /// <summary>
    /// クエストポイントの演出準備
    /// </summary>
    public void AddWinBonusQuestPoint()
    {
        var questFinishData = Wizard.Data.QuestFinish.data;
        // Uses the same counting scheme as the base points, but drives SetWinBonusQuestPoint. That
        // method starts from the total reached once AddPoint has been fully counted.
        iTween.ValueTo(base.gameObject, iTween.Hash(
            "from", 0,
            "to", questFinishData.WinBonusPoint,
            "time", QUEST_RESULT_LABEL_DURATION,
            "delay", QUEST_RESULT_LABEL_DURATION,
            "onstart", "StartAddQuestPoint",
            "onupdate", "UpdateWinBonusQuestPoint",
            "oncomplete", "CompleteWinBonusQuestPoint",
            "easetype", iTween.EaseType.easeOutQuad
            ));

        _winBonusPointLabel.text = "+" + questFinishData.WinBonusPoint.ToString();
        _winBonusPointLabel.color = BattleResultUIController.PLUS_END_COLOR;
        // The title appears at once and slides in from 50 units to the left.
        _winBonusTitleLabel.alpha = 1.0f;
        iTween.MoveFrom(_winBonusTitleLabel.gameObject, iTween.Hash(
            "x", _winBonusTitleLabel.transform.localPosition.x - QUEST_RESULT_LABEL_MOVE_DISTANCE,
            "time", QUEST_RESULT_LABEL_DURATION,
            "islocal", true,
            "easetype", iTween.EaseType.easeOutExpo
            ));

    }

    /// <summary>
    /// クエストボーナスのポイント表示テキストのアニメーションを行う時の設定
    /// </summary>
    public void SettingAddBounusQuestPointTextAnimation()
    {
        var questFinishData = Wizard.Data.QuestFinish.data;
        // Counts from 0 up to the summed bonus points. The Update and Complete callbacks are the
        // bonus-specific ones.
        iTween.ValueTo(base.gameObject, iTween.Hash(
            "from", 0,
            "to", questFinishData.GetTotalBonusPoint(),
            "time", QUEST_RESULT_LABEL_DURATION,
            "delay", QUEST_RESULT_LABEL_DURATION,
            "onstart", "StartAddQuestPoint",
            "onupdate", "UpdateBonusQuestPoint",
            "oncomplete", "CompleteBonusQuestPoint",
            "easetype", iTween.EaseType.easeOutQuad
            ));

        // A "+" is prepended only when the total is zero or more. The color is always the plus end
        // color.
        _questBonusPointAddLabel.text = (questFinishData.GetTotalBonusPoint() >= 0 ? "+" : string.Empty) + questFinishData.GetTotalBonusPoint().ToString();
        _questBonusPointAddLabel.color = BattleResultUIController.PLUS_END_COLOR;
        _questBonusTitleLabel.alpha = 1.0f;
        iTween.MoveFrom(_questBonusTitleLabel.gameObject, iTween.Hash(
            "x", _questBonusTitleLabel.transform.localPosition.x - QUEST_RESULT_LABEL_MOVE_DISTANCE,
            "time", QUEST_RESULT_LABEL_DURATION,
            "islocal", true,
            "easetype", iTween.EaseType.easeOutExpo
            ));
        // The info label fades and slides in 0.1 s after the title, which staggers the two.
        TweenAlpha.Begin(_questBonusInfoLabel.gameObject, QUEST_RESULT_LABEL_DURATION - 0.2f, 1.0f).delay = QUEST_RESULT_LABEL_DELAY;
        iTween.MoveFrom(_questBonusInfoLabel.gameObject, iTween.Hash(
            "x", _questBonusInfoLabel.transform.localPosition.x - QUEST_RESULT_LABEL_MOVE_DISTANCE,
            "time", QUEST_RESULT_LABEL_DURATION,
            "delay", QUEST_RESULT_LABEL_DELAY,
            "islocal", true,
            "easetype", iTween.EaseType.easeOutExpo
            ));
    }

    /// <summary>
    /// クエストの共通ミッションのポイント表示テキストのアニメーションを行う時の設定
    /// </summary>
    public void SettingAddCommonMissionQuestPointTextAnimation()
    {
        var totalPoint = Wizard.Data.QuestFinish.data.GetTotalCommonMissionClearPoint();
        // When character missions follow, the completion callback also fades out the common
        // mission labels, because the character stage writes into the same label slots. With no
        // character missions, the labels stay visible.
        iTween.ValueTo(base.gameObject, iTween.Hash(
            "from", 0,
            "to", totalPoint,
            "time", QUEST_RESULT_LABEL_DURATION,
            "delay", QUEST_RESULT_LABEL_DURATION,
            "onstart", "StartAddQuestPoint",
            "onupdate", "UpdateCommonMissionQuestPoint",
            "oncomplete", Wizard.Data.QuestFinish.data.CharacterMissionClearInfoList.Count > 0 ? "CompleteCommonMissionQuestPointDisappearLabel" : "CompleteCommonMissionQuestPoint",
            "easetype", iTween.EaseType.easeOutQuad
            ));

        var infoList = Wizard.Data.QuestFinish.data.CommonMissionClearInfoList;

        // One title and point pair per cleared common mission, shown at full alpha at once and
        // slid in from the left. Index j selects the shared slot.
        for (int j = 0; j < infoList.Count; j++)
        {
            _questClearMissionTitleLabelList[j].text = infoList[j].MissionText;
            _questClearMissionPointLabelList[j].text = "+" + infoList[j].MissionPoint.ToString();
            _questClearMissionTitleLabelList[j].alpha = 1.0f;
            iTween.MoveFrom(_questClearMissionTitleLabelList[j].gameObject, iTween.Hash(
                "x", _questClearMissionTitleLabelList[j].transform.localPosition.x - QUEST_RESULT_LABEL_MOVE_DISTANCE,
                "time", QUEST_RESULT_LABEL_DURATION,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutExpo
                ));

            _questClearMissionPointLabelList[j].alpha = 1.0f;
            iTween.MoveFrom(_questClearMissionPointLabelList[j].gameObject, iTween.Hash(
                "x", _questClearMissionPointLabelList[j].transform.localPosition.x - QUEST_RESULT_LABEL_MOVE_DISTANCE,
                "time", QUEST_RESULT_LABEL_DURATION,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutExpo
                ));
        }
    }

    /// <summary>
    /// クエストの個別キャラミッションのポイント表示テキストのアニメーションを行う時の設定
    /// </summary>
    public void SettingAddCharacterMissionQuestPointTextAnimation()
    {
        var totalPoint = Wizard.Data.QuestFinish.data.GetTotalCharacterMissionClearPoint();
        // Counts from 0 up to the summed character mission points. Its completion only stops the
        // gauge particle and leaves the labels visible.
        iTween.ValueTo(base.gameObject, iTween.Hash(
            "from", 0,
            "to", totalPoint,
            "time", QUEST_RESULT_LABEL_DURATION,
            "delay", QUEST_RESULT_LABEL_DURATION,
            "onstart", "StartAddQuestPoint",
            "onupdate", "UpdateCharacterMissionQuestPoint",
            "oncomplete", "CompleteCharacterMissionQuestPoint",
            "easetype", iTween.EaseType.easeOutQuad
            ));

        var infoList = Wizard.Data.QuestFinish.data.CharacterMissionClearInfoList;

        // Overwrites the slots the common stage filled. Slots past this list's count keep their
        // earlier text and faded alpha.
        for (int j = 0; j < infoList.Count; j++)
        {
            _questClearMissionTitleLabelList[j].text = infoList[j].MissionText;
            _questClearMissionPointLabelList[j].text = "+" + infoList[j].MissionPoint.ToString();
            _questClearMissionTitleLabelList[j].alpha = 1.0f;
            iTween.MoveFrom(_questClearMissionTitleLabelList[j].gameObject, iTween.Hash(
                "x", _questClearMissionTitleLabelList[j].transform.localPosition.x - QUEST_RESULT_LABEL_MOVE_DISTANCE,
                "time", QUEST_RESULT_LABEL_DURATION,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutExpo
                ));

            _questClearMissionPointLabelList[j].alpha = 1.0f;
            iTween.MoveFrom(_questClearMissionPointLabelList[j].gameObject, iTween.Hash(
                "x", _questClearMissionPointLabelList[j].transform.localPosition.x - QUEST_RESULT_LABEL_MOVE_DISTANCE,
                "time", QUEST_RESULT_LABEL_DURATION,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutExpo
                ));
        }
    }


    /// <summary>
    /// クエストポイント演出の準備
    /// </summary>
    private void StartAddQuestPoint()
    {
        // Every stage uses this onstart, so the same gauge particle is enabled and restarted for
        // each stage, and each Complete* callback stops it.
        QuestPointGaugeEffect.gameObject.SetActive(true);
        QuestPointGaugeEffect.Play();
    }

    /// <summary>
    /// クエストポイント周りの表示を行う
    /// </summary>
    /// <param name="diffPoint"></param>
    /// <param name="isLvUpCheck"></param>
    private void SetQuestPoint(int diffPoint, bool isLvUpCheck)
    {
        // For non-quest battle types the gauge is never touched, including the initial call from
        // GetServerData.
        if (!GameMgr.GetIns().GetDataMgr().IsQuestBattleType())
        {
            return;
        }

        var questFinishData = Wizard.Data.QuestFinish.data;
        // Subtracts every stage's points from the server total, then adds the running value.
        // Example: CurrentPoint 500, AddPoint 50, win bonus 20, bonus 30, common 40, character 10
        // gives 350, which rises to 400 as diffPoint goes from 0 to 50. Each later Set* method
        // starts where this one ends only when the stages play in this order.
        var initPoint = questFinishData.CurrentPoint - questFinishData.AddPoint - questFinishData.WinBonusPoint - questFinishData.GetTotalBonusPoint()
            - questFinishData.GetTotalCommonMissionClearPoint() - questFinishData.GetTotalCharacterMissionClearPoint() + diffPoint;
        // The level is 1-based, so NecessaryPointList[questLv - 1] is the requirement of the
        // current level. An empty list yields level 0 and an index of -1, so the list must not be
        // empty.
        var questLv = this.GetQuestLv(initPoint);
        var pointNow = this.GetQuestPointNow(initPoint);
        // Points still needed for the next level, floored at 0.
        var pointAllowance = Mathf.Max(0, (questFinishData.NecessaryPointList[questLv - 1] - pointNow));

        _questPointLabel.text = initPoint.ToString();
        // Shows what is still left to count. For example, AddPoint 50 with diffPoint 20 shows
        // "+30".
        _questPointAddLabel.text = (questFinishData.AddPoint - diffPoint >= 0 ? "+" : string.Empty) + (questFinishData.AddPoint - diffPoint).ToString();
        _questPointRestLabel.text = pointAllowance.ToString();
        // Progress within the current level, capped at 1. For example, 150 of 200 gives 0.75. A
        // requirement of 0 or less shows a full gauge instead of dividing by it.
        _questPointGaugeBar.Value = (questFinishData.NecessaryPointList[questLv - 1] > 0) ? Mathf.Min((float)pointNow / (float)questFinishData.NecessaryPointList[questLv - 1], 1.0f) : 1.0f;

        // Both branches leave _questLvPrev equal to the current level, so crossing a level plays
        // the level-up sound and gauge effect once. With isLvUpCheck false, no effect plays.
        if (isLvUpCheck && questLv > _questLvPrev)
        {
            GameMgr gameMgr = GameMgr.GetIns();
            gameMgr.GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_LEVELUP, false);
            gameMgr.GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_GAUGE_1, _questPointGaugeBar.GetTransformGaugeStartEdge().position);
            _questLvPrev = questLv;
        }
        else
        {
            _questLvPrev = this.GetQuestLv(initPoint);
        }

    }

    /// <summary>
    /// クエストポイント周りの演出
    /// </summary>
    /// <param name="diffPoint"></param>
    private void SetWinBonusQuestPoint(int diffPoint)
    {
        if (!GameMgr.GetIns().GetDataMgr().IsQuestBattleType())
        {
            return;
        }

        var questFinishData = Wizard.Data.QuestFinish.data;
        // Starts after AddPoint is fully counted. In the 500-point example it goes from 400 to
        // 420.
        var initPoint = questFinishData.CurrentPoint - questFinishData.WinBonusPoint - questFinishData.GetTotalBonusPoint()
            - questFinishData.GetTotalCommonMissionClearPoint() - questFinishData.GetTotalCharacterMissionClearPoint() + diffPoint;
        var questLv = this.GetQuestLv(initPoint);
        var pointNow = this.GetQuestPointNow(initPoint);
        var pointNecessary = questFinishData.NecessaryPointList[questLv - 1];
        var pointAllowance = Mathf.Max(0, (pointNecessary - pointNow));

        _questPointLabel.text = initPoint.ToString();
        // Shows the win bonus still left to count.
        _winBonusPointLabel.text = "+" + (questFinishData.WinBonusPoint - diffPoint).ToString();
        _questPointRestLabel.text = pointAllowance.ToString();
        _questPointGaugeBar.Value = (pointNecessary > 0) ? Mathf.Min((float)pointNow / (float)pointNecessary, 1.0f) : 1.0f;

        // This stage always checks for a level-up. Its first tween update compares against the
        // level the previous stage left in _questLvPrev.
        if (questLv > _questLvPrev)
        {
            GameMgr gameMgr = GameMgr.GetIns();
            gameMgr.GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_LEVELUP, false);
            gameMgr.GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_GAUGE_1, _questPointGaugeBar.GetTransformGaugeStartEdge().position);
            _questLvPrev = questLv;
        }
        else
        {
            _questLvPrev = this.GetQuestLv(initPoint);
        }

    }

    /// <summary>
    /// クエストのボーナスポイント周りの演出
    /// </summary>
    /// <param name="diffPoint"></param>
    private void SetBonusQuestPoint(int diffPoint)
    {
        if (!GameMgr.GetIns().GetDataMgr().IsQuestBattleType())
        {
            return;
        }

        var questFinishData = Wizard.Data.QuestFinish.data;
        // Starts after the base points and win bonus are counted. In the example it goes from 420
        // to 450.
        var initPoint = questFinishData.CurrentPoint - questFinishData.GetTotalBonusPoint()
            - questFinishData.GetTotalCommonMissionClearPoint() - questFinishData.GetTotalCharacterMissionClearPoint() + diffPoint;
        var questLv = this.GetQuestLv(initPoint);
        var pointNow = this.GetQuestPointNow(initPoint);
        var pointAllowance = Mathf.Max(0, (questFinishData.NecessaryPointList[questLv - 1] - pointNow));

        _questPointLabel.text = initPoint.ToString();
        // Shows the bonus still left to count, always with a "+".
        _questBonusPointAddLabel.text = "+" + (questFinishData.GetTotalBonusPoint() - diffPoint).ToString();
        _questPointRestLabel.text = pointAllowance.ToString();
        _questPointGaugeBar.Value = (questFinishData.NecessaryPointList[questLv - 1] > 0) ? Mathf.Min((float)pointNow / (float)questFinishData.NecessaryPointList[questLv - 1], 1.0f) : 1.0f;

        if (questLv > _questLvPrev)
        {
            GameMgr gameMgr = GameMgr.GetIns();
            gameMgr.GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_LEVELUP, false);
            gameMgr.GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_GAUGE_1, _questPointGaugeBar.GetTransformGaugeStartEdge().position);
            _questLvPrev = questLv;
        }
        else
        {
            _questLvPrev = this.GetQuestLv(initPoint);
        }

    }

    /// <summary>
    /// クエストの共通ミッションのポイント周りの演出
    /// </summary>
    /// <param name="diffPoint"></param>
    private void SetCommonMissionQuestPoint(int diffPoint)
    {
        if (!GameMgr.GetIns().GetDataMgr().IsQuestBattleType())
        {
            return;
        }

        var questFinishData = Wizard.Data.QuestFinish.data;
        // Starts after the bonus points. In the example it goes from 450 to 490. This stage has no
        // point label of its own to update.
        var initPoint = questFinishData.CurrentPoint - questFinishData.GetTotalCommonMissionClearPoint()
            - questFinishData.GetTotalCharacterMissionClearPoint() + diffPoint;
        var questLv = this.GetQuestLv(initPoint);
        var pointNow = this.GetQuestPointNow(initPoint);
        var pointAllowance = Mathf.Max(0, (questFinishData.NecessaryPointList[questLv - 1] - pointNow));

        _questPointLabel.text = initPoint.ToString();
        _questPointRestLabel.text = pointAllowance.ToString();
        _questPointGaugeBar.Value = (questFinishData.NecessaryPointList[questLv - 1] > 0) ? Mathf.Min((float)pointNow / (float)questFinishData.NecessaryPointList[questLv - 1], 1.0f) : 1.0f;
        if (questLv > _questLvPrev)
        {
            GameMgr gameMgr = GameMgr.GetIns();
            gameMgr.GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_LEVELUP, false);
            gameMgr.GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_GAUGE_1, _questPointGaugeBar.GetTransformGaugeStartEdge().position);
            _questLvPrev = questLv;
        }
        else
        {
            _questLvPrev = this.GetQuestLv(initPoint);
        }

    }

    /// <summary>
    /// クエストの個別キャラミッションのポイント周りの演出
    /// </summary>
    /// <param name="diffPoint"></param>
    private void SetCharacterMissionQuestPoint(int diffPoint)
    {
        if (!GameMgr.GetIns().GetDataMgr().IsQuestBattleType())
        {
            return;
        }

        var questFinishData = Wizard.Data.QuestFinish.data;
        // The last stage. In the example it goes from 490 to 500, so its final frame shows exactly
        // CurrentPoint.
        var initPoint = questFinishData.CurrentPoint - questFinishData.GetTotalCharacterMissionClearPoint() + diffPoint;
        var questLv = this.GetQuestLv(initPoint);
        var pointNow = this.GetQuestPointNow(initPoint);
        var pointAllowance = Mathf.Max(0, (questFinishData.NecessaryPointList[questLv - 1] - pointNow));

        _questPointLabel.text = initPoint.ToString();
        _questPointRestLabel.text = pointAllowance.ToString();
        _questPointGaugeBar.Value = (questFinishData.NecessaryPointList[questLv - 1] > 0) ? Mathf.Min((float)pointNow / (float)questFinishData.NecessaryPointList[questLv - 1], 1.0f) : 1.0f;
        if (questLv > _questLvPrev)
        {
            GameMgr gameMgr = GameMgr.GetIns();
            gameMgr.GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_LEVELUP, false);
            gameMgr.GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_GAUGE_1, _questPointGaugeBar.GetTransformGaugeStartEdge().position);
            _questLvPrev = questLv;
        }
        else
        {
            _questLvPrev = this.GetQuestLv(initPoint);
        }

    }

    /// <summary>
    /// クエストポイントのアニメーション進行中に呼ばれる
    /// </summary>
    /// <param name="num"></param>
    private void UpdateQuestPoint(int num)
    {
        // num is the tween's current value. Only this stage passes the level-up flag explicitly,
        // as true, while the other Set* methods always check.
        this.SetQuestPoint(num, true);
    }

    /// <summary>
    /// クエストのWin数達成ボーナスポイントのアニメーション進行中に呼ばれる
    /// </summary>
    /// <param name="num"></param>
    private void UpdateWinBonusQuestPoint(int num)
    {
        // Each of these update callbacks only forwards the tween value to the matching Set* method
        // for its stage.
        this.SetWinBonusQuestPoint(num);
    }

    /// <summary>
    /// クエストのミッション達成ボーナスポイントのアニメーション進行中に呼ばれる
    /// </summary>
    /// <param name="num"></param>
    private void UpdateBonusQuestPoint(int num)
    {
        this.SetBonusQuestPoint(num);
    }

    /// <summary>
    /// クエストの共通ミッションのポイントのアニメーション進行中に呼ばれる
    /// </summary>
    /// <param name="num"></param>
    private void UpdateCommonMissionQuestPoint(int num)
    {
        this.SetCommonMissionQuestPoint(num);
    }

    /// <summary>
    /// クエストのキャラ別ミッションのポイントのアニメーション進行中に呼ばれる
    /// </summary>
    /// <param name="num"></param>
    private void UpdateCharacterMissionQuestPoint(int num)
    {
        this.SetCharacterMissionQuestPoint(num);
    }

    /// <summary>
    /// クエストポイントのアニメーション終了時に呼ばれる
    /// </summary>
    private void CompleteQuestPoint()
    {
        // Stops the gauge particle and fades the "+points" label over 0.5 s. The gauge keeps its
        // last value.
        QuestPointGaugeEffect.Stop();
        TweenAlpha.Begin(_questPointAddLabel.gameObject, 0.5f, 0.0f);
    }

    /// <summary>
    /// クエストのWin数達成ボーナスポイントのアニメーション終了時に呼ばれる
    /// </summary>
    private void CompleteWinBonusQuestPoint()
    {
        QuestPointGaugeEffect.Stop();
        // Fades both win bonus labels over 0.5 s once counting ends.
        TweenAlpha.Begin(_winBonusTitleLabel.gameObject, 0.5f, 0.0f);
        TweenAlpha.Begin(_winBonusPointLabel.gameObject, 0.5f, 0.0f);
    }

    /// <summary>
    /// クエストの固有ミッションのポイントのアニメーション終了時に呼ばれる
    /// </summary>
    private void CompleteBonusQuestPoint()
    {
        QuestPointGaugeEffect.Stop();
        // Fades the bonus title and its point label. The info label is left visible.
        TweenAlpha.Begin(_questBonusTitleLabel.gameObject, 0.5f, 0.0f);
        TweenAlpha.Begin(_questBonusPointAddLabel.gameObject, 0.5f, 0.0f);
    }

    /// <summary>
    /// クエストの共通ミッションのポイントのアニメーション終了時に呼ばれる
    /// </summary>
    private void CompleteCommonMissionQuestPointDisappearLabel()
    {
        // Runs the plain completion, then fades only the slots that the common mission list used.
        // The character stage then refills those slots.
        CompleteCommonMissionQuestPoint();
        for (int i = 0; i < Wizard.Data.QuestFinish.data.CommonMissionClearInfoList.Count; i++)
        {
            TweenAlpha.Begin(_questClearMissionTitleLabelList[i].gameObject, 0.5f, 0.0f);
            TweenAlpha.Begin(_questClearMissionPointLabelList[i].gameObject, 0.5f, 0.0f);
        }
    }

    /// <summary>
    /// クエストの共通ミッションのポイントのアニメーション終了時に呼ばれる
    /// </summary>
    private void CompleteCommonMissionQuestPoint()
    {
        QuestPointGaugeEffect.Stop();
    }

    /// <summary>
    /// クエストの個別キャラミッションのポイントのアニメーション終了時に呼ばれる
    /// </summary>
    private void CompleteCharacterMissionQuestPoint()
    {
        QuestPointGaugeEffect.Stop();
    }

    /// <summary>
    /// クエストミッションのレベル取得
    /// </summary>
    /// <param name="initPoint"></param>
    /// <returns></returns>
    private int GetQuestLv(int initPoint)
    {
        // Walks cumulative thresholds. Example: requirements [100, 200, 300] and 250 points. After
        // the first, the sum is 100 and 250 is not below it, so the level becomes 2. After the
        // second, the sum is 300 and 250 is below it, so the loop stops and returns level 2.
        int questLv = 1;
        int pointSum = 0;
        var necessaryPointList = Wizard.Data.QuestFinish.data.NecessaryPointList;
        for (int i = 0; i < necessaryPointList.Count; i++)
        {
            pointSum += necessaryPointList[i];
            if (initPoint < pointSum)
            {
                break;
            }
            questLv++;
        }
        // Clamps the result to the list length, so totals at or past the last cumulative threshold
        // stay at the highest level.
        return Mathf.Min(questLv, necessaryPointList.Count);
    }

    /// <summary>
    /// クエストポイント取得
    /// </summary>
    /// <param name="totalPoint"></param>
    /// <returns></returns>
    private int GetQuestPointNow(int totalPoint)
    {
        // Subtracts each level's requirement while the remainder covers it. Example: [100, 200,
        // 300] with 250 points leaves 250 - 100 = 150, then stops because 150 is below 200. The
        // result is 150 points into level 2.
        var returnPoint = totalPoint;
        var necessaryPointList = Wizard.Data.QuestFinish.data.NecessaryPointList;
        for (int i = 0; i < necessaryPointList.Count; i++)
        {
            if (returnPoint < necessaryPointList[i])
            {
                break;
            }
            returnPoint -= necessaryPointList[i];
        }

        return returnPoint;
    }

    /// <summary>
    /// 演出周りで利用している素材のロードを行うためのコルーチンを行う
    /// </summary>
    /// <returns></returns>
    public IEnumerator LoadCoroutine()
    {
        // Loads through the QuestAssetManager that Init created.
        yield return _assetManager.LoadAllCoroutine();
    }

    /// <summary>
    /// 演出周りで利用した素材のアンロードを行う
    /// </summary>
    public void Unload()
    {
        // Only LoadBossRushResource sets this flag, so results without a boss rush skip removing
        // the atlas.
        if(_isNeedBossRushAtlasRemove)
            UIManager.GetInstance().RemoveResidentAtlas(Wizard.UIAtlasManager.AssetBundleNames.BossRush);

        // Releases the preload list together with any particle shader entries added later.
        // Clearing the list keeps a second Unload from releasing the same paths again.
        ResourcesManager.RemoveAssetGroup(_loadFileList);
        _loadFileList.Clear();
        _assetManager.UnloadAll();
    }

    /// <summary>
    /// 演出周りの素材のロード完了を待つ
    /// </summary>
    /// <returns></returns>
    public IEnumerator PlayAnimationCoroutine()
    {
        // Polls once per frame and finishes on the first frame the manager reports it is loaded.
        while (!_assetManager.IsLoaded)
        {
            yield return null;
        }
    }

    private IEnumerator LoadBossRushResource()
    {
        // Builds one card id per player skill, in PlayerSkillList order. Foil skills use the
        // FoilCardId from the original card's parameters, and the others use the original id.
        // Loader index i therefore matches skill i.
        List<int> cardIdList = new List<int>();
        Wizard.BossRushBattleData bossRushBattleData = GameMgr.GetIns().GetDataMgr().BossRushBattleData;
        Wizard.CardMaster cardMaster = Wizard.CardMaster.GetInstance(Wizard.CardMaster.CardMasterId.Default);
        foreach(var playerSkill in bossRushBattleData.PlayerSkillList)
        {
            Wizard.CardParameter cardParameter = cardMaster.GetCardParameterFromId(playerSkill.OriginalCardId);
            if(playerSkill.IsFoil)
                cardIdList.Add(cardParameter.FoilCardId);
            else
                cardIdList.Add(playerSkill.OriginalCardId);
        }

        //演出の途中でアトラス削除を出来ないようにする
        bool finish = false;
        // Set before the first yield, so Unload removes the atlas even if this coroutine stops
        // partway through.
        _isNeedBossRushAtlasRemove = true;

        List<string> loadList = new List<string>();
        loadList.Add(UIManager.GetInstance().GetSceneAssetPath(Wizard.UIAtlasManager.AssetBundleNames.BossRush));

        string[] effectPathArray = { BOSS_RUSH_EFFECT };
        foreach (var effectPath in effectPathArray)
        {
            loadList.Add(ResourcesManager.GetAssetTypePath(effectPath, Cute.ResourcesManager.AssetLoadPathType.Effect2D));
        }

        // Waits until the atlas bundle and the effect are loaded. The list is then kept so Unload
        // can release it.
        yield return StartCoroutine(ResourcesManager.LoadAssetGroupAsync(loadList));
        _loadFileList = loadList;

        // The atlas is registered as resident only after its bundle is loaded. The card load that
        // follows needs it.
        UIManager.GetInstance().AddResidentAtlas(Wizard.UIAtlasManager.AssetBundleNames.BossRush);
        // The loader reports completion through this closure. The loop below yields once per frame
        // until the closure sets finish.
        _bossRushCardLoader.Load(cardIdList, CARD_SCALE, CARD_DEPTH, CardTemplateCustomize, () => { finish = true; });

        while (!finish)
        {
            yield return null;
        }
    }

    private void CardTemplateCustomize(CardListTemplate template)
    {
        // Applied by the loader to each card template, giving it the boss rush skill look without
        // a count or extra labels.
        template.SetBossRushSkillFrame();
        template.HideNum();
        template.HideLabelsForBossRushSkill();
        template.SetBossRushCardTexture();
    }

    private void InitializeCard()
    {
        Wizard.BossRushBattleData battleData = GameMgr.GetIns().GetDataMgr().BossRushBattleData;
        
        // Fills one slot per possible battle. Example: MaxBattleCount 5 with 3 skills gives cards
        // at slots 0 to 2 and empty frames at slots 3 and 4.
        for(int i = 0; i < battleData.MaxBattleCount; i++)
        {
            if(i >= battleData.PlayerSkillList.Count)
            {
                this.AddEmptyAbilityFrame();
            }
            else
            {
                this.AddAbilityCardObj(i);
            }

        }
        // Lays out the grid once all slots are added.
        _bossRushCardGrid.Reposition();
    }

    private void AddEmptyAbilityFrame()
    {
        GameObject emptyCardObj = NGUITools.AddChild(_bossRushCardGrid.gameObject, _bossRushEmptyFrameOriginal);
        emptyCardObj.SetActive(true);
    }

    private void AddAbilityCardObj(int index)
    {
        GameObject abilityCardObj = NGUITools.AddChild(_bossRushCardGrid.gameObject, _bossRushCardOriginal);
        abilityCardObj.SetActive(true);

        GameObject cardObjData = _bossRushCardLoader.GetCardObjData(index).CardObj;
        // Setting transform.parent keeps the world scale, which would change the local scale. The
        // loaded local scale is saved before reparenting and restored afterwards.
        Vector3 scale = cardObjData.transform.localScale;
        cardObjData.transform.parent = abilityCardObj.transform;
        cardObjData.transform.localPosition = Vector3.zero;
        cardObjData.transform.localScale = scale;

        Wizard.BossRushBattleData battleData = GameMgr.GetIns().GetDataMgr().BossRushBattleData;
        // The skill name goes into the first UILabel that GetComponentInChildren finds under the
        // new slot. It is styled according to whether the skill is foil.
        UILabel skillName = abilityCardObj.GetComponentInChildren<UILabel>();
        skillName.text = battleData.PlayerSkillList[index].Name;
        UIManager.GetInstance().getUIBase_CardManager().SetNameLabelStyle(skillName, battleData.PlayerSkillList[index].IsFoil);
    }

    private bool IsBossRushAllWin(bool isWin)
    {
        // Only boss rush quests can count as all-win. For any other battle type the result is
        // false.
        if (GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.BossRushQuest)
        {
            Wizard.BossRushBattleData battleData = GameMgr.GetIns().GetDataMgr().BossRushBattleData;
            // CurrentWinCount does not yet include this battle, so a win adds 1. Example: 4 wins
            // with a maximum of 5 and isWin true gives 5 >= 5, which is true.
            return isWin && (battleData.CurrentWinCount + 1 >= battleData.MaxBattleCount);
        }
        return false;
    }

    public IEnumerator SettingBossRushFinishResultAnimation(bool isWin)
    {
        Wizard.BossRushBattleData battleData = GameMgr.GetIns().GetDataMgr().BossRushBattleData;

        // Resting positions are captured before the offsets are applied. The entry slides return
        // to them and the exit slides move away from them.
        Vector3 finishTitleDefaultPosition = _bossrushFinishTitle.transform.localPosition;
        Vector3 winObjDefaultPosition = _bossRushWinCountObj.transform.localPosition;
        Vector3 cardGridDefaultPosition = _bossRushCardGrid.transform.localPosition;

        _bossrushFinishTitle.gameObject.SetActive(false);
        _bossRushWinCountObj.gameObject.SetActive(false);
        _bossRushCardGrid.gameObject.SetActive(false);
        _bossRushBG.gameObject.SetActive(false);

        // This array is captured once and reused for the fade-in and the fade-out. Widgets added
        // under the root after this point are not faded.
        var allWinCountWidget = _bossRushAnimationRoot.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget widget in allWinCountWidget)
        {
            widget.alpha = 0.0f;
        }

        // Start offsets: the title is 500 units up, the win count 100 units down and the card grid
        // 500 units down.
        _bossrushFinishTitle.transform.localPosition = finishTitleDefaultPosition + Vector3.up * 500.0f;
        _bossRushWinCountObj.transform.localPosition = winObjDefaultPosition + Vector3.down * 100.0f;
        _bossRushCardGrid.transform.localPosition = cardGridDefaultPosition + Vector3.down * 500.0f;

        _bossRushCardRoot.SetActive(true);

        //ボスラッシュ中に勝った回数
        int currentWinCount = isWin ? battleData.CurrentWinCount + 1 : battleData.CurrentWinCount;

        // The same win count, including this battle when it was won, goes to both labels.
        _bossRushWinCountLabel.text = currentWinCount.ToString();
        _bossRushClearWinCount.text = currentWinCount.ToString();
        _bossRushClearLife.text = Wizard.Data.QuestFinish.data.CurrentLife.ToString();
        _bossRushClearLifeMax.text = "/" + Wizard.Data.QuestFinish.data.MaxLife.ToString();
        // Updates both labels' text layout before the grid repositions, so the spacing uses the
        // new text.
        _bossRushClearLife.ProcessText();
        _bossRushClearLifeMax.ProcessText();
        _bossRushClearLifeGrid.Reposition();

        // When no shortest turn is available, placeholder text is shown instead of a number.
        if (Wizard.Data.QuestFinish.data.IsEnableBossRushShortestTurn)
        {
            _bossRushShortestClearTurn.text = Wizard.Data.QuestFinish.data.BossRushShortestTurn.ToString();
        }
        else
        {
            _bossRushShortestClearTurn.text = SystemText.Get("BossRush_0040");
        }

        _bossRushClearTurn.text = Wizard.Data.QuestFinish.data.BossRushTotalTurn.ToString();
        // On a loss, the total turn count is replaced with the same placeholder text.
        if (!isWin)
        {
            _bossRushClearTurn.text = SystemText.Get("BossRush_0040");
        }

        // The new record marker shows only when the run was won.
        _bossRushClearNewRecordLabel.gameObject.SetActive(Wizard.Data.QuestFinish.data.IsBossRushNewRecord && isWin);

        // Cards must be loaded first, because InitializeCard reads the loaded card objects by
        // index.
        yield return StartCoroutine(LoadBossRushResource());
        InitializeCard();

        // Picks the clear or failed title sprite from the battle result.
        _bossrushFinishTitle.spriteName = isWin ? "result_text_clear" : "result_text_failed";

        //0.2秒待って表示
        _bossrushFinishTitle.alpha = 0.0f;
        _bossRushBG.alpha = 0.0f;
        _bossRushBG.gameObject.SetActive(true);

        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BOSS_RUSH_RESULT_APPEAR, false);
        // Dims the shared result background to half alpha while the boss rush background fades in,
        // both over 0.2 s.
        TweenAlpha.Begin(_battleResultNewControl.Bg.gameObject, 0.2f, 0.5f);
        TweenAlpha.Begin(_bossRushBG.gameObject, 0.2f, 1.0f);
        yield return new WaitForSeconds(0.2f);

        _bossrushFinishTitle.gameObject.SetActive(true);
        _bossRushWinCountObj.gameObject.SetActive(true);
        _bossRushCardGrid.gameObject.SetActive(true);

        // Runs after the boss rush atlas was loaded and made resident.
        UIManager.GetInstance().AttachAtlas(_bossrushFinishTitle.gameObject, false);
        TweenAlpha.Begin(_bossrushFinishTitle.gameObject, 0.2f, 1.0f);
        foreach (UIWidget widget in allWinCountWidget)
        {
            TweenAlpha.Begin(widget.gameObject, 0.2f, 1.0f);
        }
        // All three groups slide back to their captured positions over 0.5 s. The coroutine waits
        // the same 0.5 s below.
        iTween.MoveTo(_bossrushFinishTitle.gameObject, iTween.Hash(
            "position", finishTitleDefaultPosition,
            "time", 0.5f,
            "islocal", true,
            "easetype", iTween.EaseType.easeOutExpo
            ));
        iTween.MoveTo(_bossRushWinCountObj.gameObject, iTween.Hash(
           "position", winObjDefaultPosition,
           "time", 0.5f,
           "islocal", true,
           "easetype", iTween.EaseType.easeOutExpo
           ));
        iTween.MoveTo(_bossRushCardGrid.gameObject, iTween.Hash(
            "position", cardGridDefaultPosition,
            "time", 0.5f,
            "islocal", true,
            "easetype", iTween.EaseType.easeOutExpo
            ));
        yield return new WaitForSeconds(0.5f);

        GameObject effectObject = null;
        // The all-win effect is placed on the win count object with its own sound. It is destroyed
        // after the tap.
        if (IsBossRushAllWin(isWin))
        {
            effectObject = GameObject.Instantiate(ResourcesManager.LoadObject(
                ResourcesManager.GetAssetTypePath(BOSS_RUSH_EFFECT, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true), true, false) as GameObject);
            effectObject.transform.SetParent(_bossRushWinCountObj.transform);
            effectObject.transform.localPosition = Vector3.zero;

            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BOSS_RUSH_RESULT_CLEAR, false);

            // Records the resources that SetUIParticleShader returns so Unload can release them.
            _loadFileList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(effectObject));
            effectObject.SetActive(true);
        }

        bool isTouchCollider = false;
        // The lambda sets a local flag on tap, and the coroutine yields each frame until that flag
        // is set.
        _bossRushTouchCollider.onClick.Add(new EventDelegate(() => isTouchCollider = true));
        while (!isTouchCollider)
        {
            yield return null;
        }

        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BOSS_RUSH_RESULT_MOVE, false);

        if (effectObject != null)
        {
            GameObject.Destroy(effectObject);
        }
        // The exit mirrors the entry: the title slides back up 500 units, the grid slides down,
        // and the win count, background and other widgets fade out, all over 0.5 s.
        iTween.MoveTo(_bossrushFinishTitle.gameObject, iTween.Hash(
            "position", finishTitleDefaultPosition + Vector3.up * 500.0f,
            "time", 0.5f,
            "islocal", true,
            "easetype", iTween.EaseType.easeOutExpo
            ));
        TweenAlpha.Begin(_bossRushWinCountObj.gameObject, 0.5f, 0.0f);
        TweenAlpha.Begin(_bossRushBG.gameObject, 0.5f, 0.0f);

        foreach (UIWidget widget in allWinCountWidget)
        {
            TweenAlpha.Begin(widget.gameObject, 0.5f, 0.0f);
        }

        iTween.MoveTo(_bossRushCardGrid.gameObject, iTween.Hash(
            "position", cardGridDefaultPosition + Vector3.down * 500.0f,
            "time", 0.5f,
            "islocal", true,
            "easetype", iTween.EaseType.easeOutExpo
            ));
        yield return new WaitForSeconds(0.5f);

        // The tap collider is disabled so later taps do nothing, and only then is the finish flag
        // raised.
        _bossRushTouchCollider.gameObject.SetActive(false);

        IsBossRushTotalResultFinish = true;
    }
}

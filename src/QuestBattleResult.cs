/*
 * Drives the quest-point panel of the battle result screen. It hides and positions the panel, then
 * animates the quest point total, the level gauge and the points-remaining label through a series
 * of gains read from Wizard.Data.QuestFinish.data. Each Setting… or Add… method starts an iTween
 * value tween whose start, update and complete callbacks are named by string, so the private
 * callbacks below are reached only by name. Each update rebuilds the shown total as CurrentPoint
 * minus the gains not yet shown plus the running tween value, then derives level and gauge fill
 * from NecessaryPointList. The field _questLvPrev carries the last shown level between frames, so
 * a level-up sound and effect play when it rises.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Wizard;

public class QuestBattleResult : MonoBehaviour
{
    /// <summary>
    /// Shared result-screen controller: it holds the default panel positions that Init and
    /// ResultSetupEnd use, and it receives the mission dialog built in CreateQuestList.
    /// </summary>
    [SerializeField] BattleResultUIController _battleResultNewControl;

    #region クエスト情報
    [Header("クエスト情報")]
    [SerializeField] public GameObject _questPointInfo;

    [SerializeField] UIGauge _questPointGaugeBar;

    /// <summary>
    /// Played at the start of every point tween and stopped by every Complete… callback, so it runs
    /// only while a gain is counting up.
    /// </summary>
    [SerializeField] public ParticleSystem QuestPointGaugeEffect;

    [SerializeField] UILabel _questPointLabel;
    [SerializeField] public UILabel _questPointAddLabel;
    [SerializeField] public UILabel _questBonusPointAddLabel;
    [SerializeField] public UILabel _questBonusTitleLabel;
    [SerializeField] public UILabel _questBonusInfoLabel;
    [SerializeField] public UILabel _questPointRestLabel;
    /// <summary>
    /// Label slots for mission rows, indexed by mission position. The common-mission and
    /// character-mission animations write into the same slots from index 0, so each list needs at
    /// least as many entries as the longest mission list.
    /// </summary>
    [SerializeField] public List<UILabel> _questClearMissionTitleLabelList;
    [SerializeField] public List<UILabel> _questClearMissionPointLabelList;

    /// <summary>
    /// Shared timings in seconds: 0.5 s is used both as the tween delay and as the duration of each
    /// gain stage, and also as the label fade-out time. The move distance is in local units; labels
    /// slide in from 50 units to the left.
    /// </summary>
    const float QUEST_RESULT_LABEL_DURATION = 0.5f;
    const float QUEST_RESULT_LABEL_DELAY    = 0.1f;
    const float QUEST_RESULT_LABEL_MOVE_DISTANCE = 50f;

    // 全員クリア報酬関連
    [SerializeField] QuestAllConfirmDialog _questAllConfirmDialogOriginal;

    // 勝利ボーナス関連
    [SerializeField] GameObject   _winBonusRoot;
    [SerializeField] UILabel _winBonusLabel;
    [SerializeField] UILabel _winBonusTitleLabel;
    [SerializeField] UILabel _winBonusPointLabel;

    /// <summary>
    /// Level shown on the previous update. Each update compares the new level against it to detect
    /// a level crossing between tween frames, then overwrites it with the new level.
    /// </summary>
    int _questLvPrev;
    #endregion

    // クエストの現在Lvを取得する。
    // @param int initPoint : 足しこむ前の現在値.
    int GetQuestLv(int initPoint)
    {
        // Level is 1 plus the number of cumulative thresholds the points have reached. Example
        // with NecessaryPointList [10,20,30] and 25 points: the running sum 10 is reached (level
        // 2), the sum 30 is not, so the result is 2.
        int resultLv = 1;
        int points = 0;
        List<int> necessaryPointList = Wizard.Data.QuestFinish.data.NecessaryPointList;
        // Each entry is the cost of one level, so the running sum is the total needed to leave
        // that level. A total equal to the sum counts as reached, because the break happens only
        // when points are strictly below it.
        for (int i = 0; i < necessaryPointList.Count; i++) {
            points   += necessaryPointList[i];
            if (initPoint < points) {
                break;
            }
            resultLv += 1;
        }

        // Caps the level at the list length, so totals past the last threshold stay on the last
        // level. With [10,20,30], 70 points would count up to 4 and is returned as 3. The caller
        // indexes NecessaryPointList[level - 1], which this cap keeps in range.
        return Mathf.Min(resultLv, necessaryPointList.Count);
    }
    // 次の値までの現在値.
    // @param int initPoint : 足しこむ前の現在値.
    int GetQuestPointNow(int initPoint)
    {
        // Points earned inside the current level: the cost of each completed level is subtracted
        // in turn. With [10,20,30] and 25 points, 10 is removed to leave 15; 15 is below 20, so
        // the result is 15.
        int result = initPoint;
        List<int> necessaryPointList = Wizard.Data.QuestFinish.data.NecessaryPointList;
        for (int i = 0; i < necessaryPointList.Count; i++) {
            // Stops at the first level whose cost is not yet covered. If every cost is covered,
            // the leftover after the last level is returned.
            if (result < necessaryPointList[i]) {
                break;
            }
            result -= necessaryPointList[i];
        }

        return result;
    }

    /// <summary>
    /// Init
    /// </summary>
    public void Init()
    {
        // Stores the panel's layout position under the key "QuestPointInfo". ResultSetupEnd reads
        // this key, so this method must run first.
        _battleResultNewControl.DefaultPosDict["QuestPointInfo"] = this._questPointInfo.transform.localPosition;
    }

    /// <summary>
    /// 結果画面セットアップ終了時の処理
    /// </summary>
    public void ResultSetupEnd(Format format)
    {
        // 画面外の位置にセットして表示
        this._questPointInfo.transform.localPosition = this._battleResultNewControl.DefaultPosDict["QuestPointInfo"] + Vector3.left * 2000f;
        // The panel is activated 2000 units left of its stored position, out of view. Its text
        // labels are zeroed in alpha below so that the later fade and slide animations control
        // when each label appears.
        this._questPointInfo.gameObject.SetActive(true);

        // テキストは非表示
        _questPointAddLabel.alpha      = 0f;
        _questBonusPointAddLabel.alpha = 0f;
        _questBonusTitleLabel.alpha    = 0f;
        _questBonusInfoLabel.alpha     = 0f;
        for (int i = 0; i < _questClearMissionTitleLabelList.Count; i++) {
            _questClearMissionTitleLabelList[i].alpha = 0f;
        }
        for (int i = 0; i < _questClearMissionPointLabelList.Count; i++) {
            _questClearMissionPointLabelList[i].alpha = 0f;
        }

        // _winBonusLabel and _questPointRestLabel keep their alpha here. The win-bonus status text
        // and the remaining-points count stay readable while the gain labels start hidden.
        _winBonusTitleLabel.alpha      = 0f;
        _winBonusPointLabel.alpha      = 0f;
    }

    /// <summary>
    /// サーバーからのデータ受け取り処理
    /// </summary>
    public void GetServerData(IBattleResultReporter resultReporter)
    {
        // いったん表示を0ポイントセット
        SetQuestPoint(0, false);

        // 勝利ボーナスの表示設定
        var questFinishDetail = Wizard.Data.QuestFinish.data;
        // Before this, SetQuestPoint(0, false) shows the pre-battle total (every gain subtracted)
        // and records its level without a level-up effect. The win-bonus block is then hidden when
        // the bonus was already earned or needs zero wins.
        if (questFinishDetail.WinBonusPointStatus == QuestFinishDetail.WinBonusStatus.AlreadyAchieved
            || questFinishDetail.WinCountForWinBonusPoint == 0) {
            _winBonusRoot.SetActive(false);
        } else {
            _winBonusRoot.SetActive(true);

            var systemText = Wizard.Data.SystemText;
            // The status picks the text. NotAchieved fills in the wins still needed, for example 5
            // required and 3 won gives 2. NowAchieved uses a fixed text. Any other status leaves
            // the label's existing text unchanged.
            if (questFinishDetail.WinBonusPointStatus == QuestFinishDetail.WinBonusStatus.NotAchieved) {
                _winBonusLabel.text = string.Format(
                    systemText.Get("Quest_0039"),
                    questFinishDetail.WinCountForWinBonusPoint - questFinishDetail.WinCount);
            }    
            else if (questFinishDetail.WinBonusPointStatus == QuestFinishDetail.WinBonusStatus.NowAchieved) {
                _winBonusLabel.text = systemText.Get("Quest_0041");
            }
        }

    }

    /// <summary>
    /// クエストミッションリスト作成
    /// </summary>
    public void CreateQuestList()
    {
        // Builds a medium dialog with only a close button. It fills the dialog with a fresh
        // instance of the confirm-dialog prefab, then hands the dialog to the controller as
        // _missionDialog instead of showing it here.
        var systemText = Wizard.Data.SystemText;

        DialogBase dlg = UIManager.GetInstance().CreateDialogClose(false, false);
        dlg.SetSize(DialogBase.Size.M);
        dlg.SetTitleLabel(systemText.Get("Quest_0005"));
        dlg.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);

        // 全員クリア報酬用
        QuestAllConfirmDialog dialog = GameObject.Instantiate(_questAllConfirmDialogOriginal) as QuestAllConfirmDialog;
        // The copy is populated before it is attached, so the dialog receives finished content.
        dialog.CreateQuestAllConfirmDialog();

        dlg.SetObj(dialog.gameObject);
        _battleResultNewControl._missionDialog = dlg;
    }

    /// <summary>
    /// クエストポイントの加算アニメーション設定
    /// </summary>
    public void SettingAddQuestPointTextAnimation()
    {
        // First gain stage: counts the battle's base AddPoint from 0 up over 0.5 s after a 0.5 s
        // delay. Its UpdateQuestPoint callback moves the total, and the add label counts down the
        // part still to be added.
        var questFinishDetail = Wizard.Data.QuestFinish.data;

        // ゲージ上昇アニメーション
        {
            float startDelay = QUEST_RESULT_LABEL_DURATION;

            // The onstart, onupdate and oncomplete values are method names on this GameObject, so
            // renaming those private methods breaks the animation without a compile error.
            Hashtable param = new Hashtable() {
                {"from",       0},
                {"to",         questFinishDetail.AddPoint},
                {"time",       QUEST_RESULT_LABEL_DURATION},
                {"delay",      startDelay},
                {"onstart",    "StartAddQuestPoint"},
                {"onupdate",   "UpdateQuestPoint"},
                {"oncomplete", "CompleteQuestPoint"},
                {"easetype",   iTween.EaseType.easeOutQuad},
            };

            iTween.ValueTo(gameObject, param);
        }

        // ラベルのアニメーション
        {
            // True when AddPoint is zero or positive, which selects the "+" prefix and
            // PLUS_START_COLOR. A negative value already prints its own minus sign and uses
            // MINUS_START_COLOR.
            bool isMinusPoint = questFinishDetail.AddPoint >= 0;
            _questPointAddLabel.text = (isMinusPoint ? "+" : string.Empty) + questFinishDetail.AddPoint.ToString();
            _questPointAddLabel.color = isMinusPoint ? BattleResultUIController.PLUS_START_COLOR : BattleResultUIController.MINUS_START_COLOR;
            // The label fades in over 0.3 s and, through MoveFrom, starts 10 units below its
            // layout position and settles back there. This runs ahead of the gauge, which waits
            // the 0.5 s delay.
            TweenAlpha.Begin(_questPointAddLabel.gameObject, 0.3f, 1f);

            Hashtable param = new Hashtable(){
                {"y",        _questPointAddLabel.transform.localPosition.y - 10f},
                {"time",     0.3f},
                {"islocal",  true},
                {"easetype", iTween.EaseType.easeOutExpo},
            };
            iTween.MoveFrom(_questPointAddLabel.gameObject, param);
        }
    }

    
    /// <summary>
    /// 勝利ボーナスを加算アニメーションを再生する
    /// </summary>
    public void AddWinBonusQuestPoint()
    {
        // Win-bonus stage: counts WinBonusPoint into the total. Its point label always gets a "+"
        // prefix, and its title slides in from 50 units left while the gauge waits 0.5 s.
        var questFinishDetail = Wizard.Data.QuestFinish.data;

        // クエストポイントのアニメーション
        {
            iTween.ValueTo(gameObject, iTween.Hash(
                            "from",       0,
                            "to",         questFinishDetail.WinBonusPoint,
                            "time",       QUEST_RESULT_LABEL_DURATION,
                            "delay",      QUEST_RESULT_LABEL_DURATION,
                            "onstart",    "StartAddQuestPoint",
                            "onupdate",   "UpdateWinBonusQuestPoint",
                            "oncomplete", "CompleteWinBonusQuestPoint",
                            "easetype",   iTween.EaseType.easeOutQuad
            ));
        }

        _winBonusPointLabel.text = "+" + questFinishDetail.WinBonusPoint.ToString();
        _winBonusPointLabel.color = BattleResultUIController.PLUS_END_COLOR;

        // ラベルのアニメーション
        _winBonusTitleLabel.alpha = 1f;
        // MoveFrom places the label 50 units left of where it now is and animates it back, so the
        // current position must already be the final layout position.
        iTween.MoveFrom(
            _winBonusTitleLabel.gameObject, 
            iTween.Hash(
                "x",        _winBonusTitleLabel.transform.localPosition.x - QUEST_RESULT_LABEL_MOVE_DISTANCE,
                "time",     QUEST_RESULT_LABEL_DURATION,
                "islocal",  true,
                "easetype", iTween.EaseType.easeOutExpo
            )
        );
    }


    /// <summary>
    /// ボーナスクエストポイントの加算アニメーション設定
    /// </summary>
    public void SettingAddBounusQuestPointTextAnimation()
    {
        // Bonus stage: counts GetTotalBonusPoint() into the total. The title appears at once and
        // slides in, and the info label fades in over 0.3 s and slides in, both after a 0.1 s
        // delay.
        var questFinishDetail = Wizard.Data.QuestFinish.data;

        // クエストポイントのアニメーション
        {
            iTween.ValueTo(gameObject, iTween.Hash(
                            "from",       0,
                            "to",         questFinishDetail.GetTotalBonusPoint(),
                            "time",       QUEST_RESULT_LABEL_DURATION,
                            "delay",      QUEST_RESULT_LABEL_DURATION,
                            "onstart",    "StartAddQuestPoint",
                            "onupdate",   "UpdateBonusQuestPoint",
                            "oncomplete", "CompleteBonusQuestPoint",
                            "easetype",   iTween.EaseType.easeOutQuad
            ));
        }

        // ラベルのアニメーション
        _questBonusPointAddLabel.text = (questFinishDetail.GetTotalBonusPoint() >= 0 ? "+" : string.Empty) + questFinishDetail.GetTotalBonusPoint().ToString();
        // The "+" prefix above is added only for a zero or positive total; the colour is
        // PLUS_END_COLOR either way.
        _questBonusPointAddLabel.color = BattleResultUIController.PLUS_END_COLOR;
        _questBonusTitleLabel.alpha   = 1f;
        iTween.MoveFrom(
            _questBonusTitleLabel.gameObject, 
            iTween.Hash(
                "x",        _questBonusTitleLabel.transform.localPosition.x - QUEST_RESULT_LABEL_MOVE_DISTANCE,
                "time",     QUEST_RESULT_LABEL_DURATION,
                "islocal",  true,
                "easetype", iTween.EaseType.easeOutExpo
            )
        );
        // The returned tween's delay is set right after Begin so the fade starts with the matching
        // 0.1 s move delay.
        TweenAlpha.Begin(_questBonusInfoLabel.gameObject, 0.3f, 1f).delay = QUEST_RESULT_LABEL_DELAY;
        iTween.MoveFrom(
            _questBonusInfoLabel.gameObject, 
            iTween.Hash(
                "x",        _questBonusInfoLabel.transform.localPosition.x - QUEST_RESULT_LABEL_MOVE_DISTANCE,
                "time",     QUEST_RESULT_LABEL_DURATION,
                "delay",    QUEST_RESULT_LABEL_DELAY,
                "islocal",  true,
                "easetype", iTween.EaseType.easeOutExpo
            )
        );
    }

    /// <summary>
    /// テンプレミッション達成のクエストポイント加算アニメーション設定
    /// </summary>
    public void SettingAddCommonMissionQuestPointTextAnimation()
    {

        // Common-mission stage: counts the summed mission points into the total. When character
        // missions follow, the completion callback also fades these mission rows out so the next
        // stage can reuse the same label slots.
        int totalPoint = Wizard.Data.QuestFinish.data.GetTotalCommonMissionClearPoint();

        // クエストポイントのアニメーション
        iTween.ValueTo(gameObject, iTween.Hash(
                        "from",       0,
                        "to",         totalPoint,
                        "time",       QUEST_RESULT_LABEL_DURATION,
                        "delay",      QUEST_RESULT_LABEL_DURATION,
                        "onstart",    "StartAddQuestPoint",
                        "onupdate",   "UpdateCommonMissionQuestPoint",
                        "oncomplete", Wizard.Data.QuestFinish.data.CharacterMissionClearInfoList.Count > 0 ? "CompleteCommonMissionQuestPointDisappearLabel" : "CompleteCommonMissionQuestPoint" ,
                        "easetype",   iTween.EaseType.easeOutQuad
        ));

        // One row per cleared mission: slot i receives mission i's text and "+points". Both labels
        // are made visible at once and slide in from 50 units left.
        List<QuestFinishDetail.MissionClearInfo> Temp_list = Wizard.Data.QuestFinish.data.CommonMissionClearInfoList;
        for (int i = 0; i < Temp_list.Count; i++) {
            _questClearMissionTitleLabelList[i].text = Temp_list[i].MissionText;
            _questClearMissionPointLabelList[i].text = "+" + Temp_list[i].MissionPoint.ToString();
            _questClearMissionTitleLabelList[i].alpha = 1f;
            iTween.MoveFrom(
                _questClearMissionTitleLabelList[i].gameObject, 
                iTween.Hash(
                    "x",        _questClearMissionTitleLabelList[i].transform.localPosition.x - QUEST_RESULT_LABEL_MOVE_DISTANCE,
                    "time",     QUEST_RESULT_LABEL_DURATION,
                    "islocal",  true,
                    "easetype", iTween.EaseType.easeOutExpo
                )
            );

            _questClearMissionPointLabelList[i].alpha = 1f;
            iTween.MoveFrom(
                _questClearMissionPointLabelList[i].gameObject, 
                iTween.Hash(
                    "x",        _questClearMissionPointLabelList[i].transform.localPosition.x - QUEST_RESULT_LABEL_MOVE_DISTANCE,
                    "time",     QUEST_RESULT_LABEL_DURATION,
                    "islocal",  true,
                    "easetype", iTween.EaseType.easeOutExpo
                )
            );

        }
    }

    /// <summary>
    /// キャラミッション達成のクエストポイント加算アニメーション設定
    /// </summary>
    public void SettingAddCharacterMissionQuestPointTextAnimation()
    {

        // Character-mission stage, the last gain: its update callback subtracts only the
        // character-mission total. Its completion callback only stops the particle, so these rows
        // stay on screen.
        int totalPoint =  Wizard.Data.QuestFinish.data.GetTotalCharacterMissionClearPoint();

        // クエストポイントのアニメーション
        iTween.ValueTo(gameObject, iTween.Hash(
                        "from",       0,
                        "to",         totalPoint,
                        "time",       QUEST_RESULT_LABEL_DURATION,
                        "delay",      QUEST_RESULT_LABEL_DURATION,
                        "onstart",    "StartAddQuestPoint",
                        "onupdate",   "UpdateCharacterMissionQuestPoint",
                        "oncomplete", "CompleteCharacterMissionQuestPoint" ,
                        "easetype",   iTween.EaseType.easeOutQuad
        ));
        // Rows start again at slot 0, overwriting any common-mission text that the previous stage
        // faded out.
        List<QuestFinishDetail.MissionClearInfo> Temp_list = Wizard.Data.QuestFinish.data.CharacterMissionClearInfoList;
        for (int i = 0; i < Temp_list.Count; i++) {
            _questClearMissionTitleLabelList[i].text = Temp_list[i].MissionText;
            _questClearMissionPointLabelList[i].text = "+" + Temp_list[i].MissionPoint.ToString();
            _questClearMissionTitleLabelList[i].alpha = 1f;
            iTween.MoveFrom(
                _questClearMissionTitleLabelList[i].gameObject,
                iTween.Hash(
                    "x", _questClearMissionTitleLabelList[i].transform.localPosition.x - QUEST_RESULT_LABEL_MOVE_DISTANCE,
                    "time", QUEST_RESULT_LABEL_DURATION,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeOutExpo
                )
            );

            _questClearMissionPointLabelList[i].alpha = 1f;
            iTween.MoveFrom(
                _questClearMissionPointLabelList[i].gameObject,
                iTween.Hash(
                    "x", _questClearMissionPointLabelList[i].transform.localPosition.x - QUEST_RESULT_LABEL_MOVE_DISTANCE,
                    "time", QUEST_RESULT_LABEL_DURATION,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeOutExpo
                )
            );

        }
    }


    #region コールバック

    /// <summary>
    /// onstart callback shared by every gain stage: it activates and restarts the gauge particle
    /// each time a stage begins counting.
    /// </summary>
    void StartAddQuestPoint()
    {
        var particle = this.QuestPointGaugeEffect;
        particle.gameObject.SetActive(true);
        particle.Play();
    }

    void SetQuestPoint(int diffPoint, bool isLvUpCheck)
    {
        // Outside quest battles nothing is updated, including _questLvPrev, so the labels and
        // gauge keep whatever they last showed.
        if (!GameMgr.GetIns().GetDataMgr().IsQuestBattleType()) {
            return;
        }

        var questFinishDetail = Wizard.Data.QuestFinish.data;
        // Subtracts every gain, so diffPoint 0 gives the pre-battle total. Each later stage
        // subtracts one term fewer, so the stages line up only in the order base, win bonus,
        // bonus, common mission, character mission. A stage that ends at its full gain leaves the
        // total where the next stage starts at diffPoint 0.
        int initPoint  = questFinishDetail.CurrentPoint - 
                         questFinishDetail.AddPoint    - 
                         questFinishDetail.WinBonusPoint        - 
                         questFinishDetail.GetTotalBonusPoint() -
                         questFinishDetail.GetTotalCommonMissionClearPoint() -
                         questFinishDetail.GetTotalCharacterMissionClearPoint() +
                         diffPoint;
        int nowLv      = GetQuestLv(initPoint);
        int pointNow   = GetQuestPointNow(initPoint);
        // Points still needed to finish the current level, never below zero. With [10,20,30] and
        // 25 points, level 2 has 15 of 20, so 5 remain.
        int needNow    = Mathf.Max(0, questFinishDetail.NecessaryPointList[nowLv - 1] - pointNow);
        _questPointLabel.text      = initPoint.ToString();
        // Counts down what is left of AddPoint, for example AddPoint 30 at diffPoint 12 shows
        // "+18".
        _questPointAddLabel.text   = (questFinishDetail.AddPoint - diffPoint >= 0 ? "+" : string.Empty) + (questFinishDetail.AddPoint - diffPoint).ToString();
        _questPointRestLabel.text  = needNow.ToString();
        // Fill ratio within the current level, capped at 1. For example 15 of 20 gives 0.75. A
        // level cost of 0 shows a full gauge instead of dividing by zero.
        _questPointGaugeBar.Value  = 
            (questFinishDetail.NecessaryPointList[nowLv - 1] > 0f ? 
            Mathf.Min((float)pointNow / questFinishDetail.NecessaryPointList[nowLv - 1], 1f) : 1f);

        // During the tween a rise above the last shown level plays the level-up sound and the
        // gauge effect once per crossing. The initial call passes false, which only records the
        // level so no effect fires for the starting total.
        if (isLvUpCheck) {
            if (nowLv > _questLvPrev) {
                GameMgr gameMgr = GameMgr.GetIns();
                gameMgr.GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_LEVELUP, false);
                gameMgr.GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_GAUGE_1, _questPointGaugeBar.GetTransformGaugeStartEdge().position);
            }
            _questLvPrev = nowLv;
        } else {
            // Same value as nowLv; stored as the baseline for the first animated frame.
            _questLvPrev = GetQuestLv(initPoint);
        }
    }

    /// <summary>
    /// Update for the win-bonus stage. The total excludes the gains still to come after the win
    /// bonus, and the win-bonus label counts down the remaining "+" amount. Unlike SetQuestPoint,
    /// it always checks for a level-up.
    /// </summary>
    void SetWinBonusQuestPoint(int diffPoint)
    {
        if (!GameMgr.GetIns().GetDataMgr().IsQuestBattleType()) {
            return;
        }

        var questFinishDetail = Wizard.Data.QuestFinish.data;            
        // At diffPoint 0 this equals SetQuestPoint's total at diffPoint AddPoint, so the win-bonus
        // count continues from where the base stage ended.
        int questPoint = questFinishDetail.CurrentPoint 
                       - questFinishDetail.WinBonusPoint 
                       - questFinishDetail.GetTotalBonusPoint() -
                         questFinishDetail.GetTotalCommonMissionClearPoint() -
                         questFinishDetail.GetTotalCharacterMissionClearPoint()
                         + diffPoint;

        int nowLv      = GetQuestLv(questPoint);
        int pointNow   = GetQuestPointNow(questPoint);
        int nextLv     = questFinishDetail.NecessaryPointList[nowLv - 1];
        int needNow    = Mathf.Max(0, nextLv - pointNow);

        _questPointLabel.text      = questPoint.ToString();
        // Remaining bonus still to add, for example WinBonusPoint 20 at diffPoint 5 shows "+15".
        _winBonusPointLabel.text   = "+" + (questFinishDetail.WinBonusPoint - diffPoint).ToString();
        _questPointRestLabel.text  = needNow.ToString();
        _questPointGaugeBar.Value  =  nextLv > 0 ? Mathf.Min((float)pointNow / nextLv, 1f) : 1f;

        // Compared against the level left by the previous frame or stage, so a threshold crossed
        // at a stage boundary is still caught on the first frame after it.
        if (nowLv > _questLvPrev) {
            GameMgr gameMgr = GameMgr.GetIns();
            gameMgr.GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_LEVELUP, false);
            gameMgr.GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_GAUGE_1, _questPointGaugeBar.GetTransformGaugeStartEdge().position);
        }
        _questLvPrev = GetQuestLv(questPoint);
    }

    /// <summary>
    /// Update for the bonus stage. The total still excludes both mission totals, and the bonus
    /// label shows GetTotalBonusPoint() minus the amount already counted.
    /// </summary>
    void SetBonusQuestPoint(int diffPoint)
    {
        if (!GameMgr.GetIns().GetDataMgr().IsQuestBattleType()) {
            return;
        }

        var questFinishDetail = Wizard.Data.QuestFinish.data;            
        // Equals the win-bonus stage's end value when diffPoint is 0, keeping the total
        // continuous.
        int questPoint = questFinishDetail.CurrentPoint - questFinishDetail.GetTotalBonusPoint() -
                         questFinishDetail.GetTotalCommonMissionClearPoint() -
                         questFinishDetail.GetTotalCharacterMissionClearPoint()
                         + diffPoint;

        int nowLv      = GetQuestLv(questPoint);
        int pointNow   = GetQuestPointNow(questPoint);
        int needNow    = Mathf.Max(0, questFinishDetail.NecessaryPointList[nowLv - 1] - pointNow);

        _questPointLabel.text       = questPoint.ToString();
        // Always prefixed "+", so a negative remainder would show as "+-n".
        _questBonusPointAddLabel.text   = "+" + (questFinishDetail.GetTotalBonusPoint() - diffPoint).ToString();
        _questPointRestLabel.text   = needNow.ToString();
        _questPointGaugeBar.Value   = 
            (questFinishDetail.NecessaryPointList[nowLv - 1] > 0f ? 
            Mathf.Min((float)pointNow / questFinishDetail.NecessaryPointList[nowLv - 1], 1f) : 1f);

        if (nowLv > _questLvPrev) {
            GameMgr gameMgr = GameMgr.GetIns();
            gameMgr.GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_LEVELUP, false);
            gameMgr.GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_GAUGE_1, _questPointGaugeBar.GetTransformGaugeStartEdge().position);
        }
        _questLvPrev = GetQuestLv(questPoint);
    }

    //テンプレミッションクエストポイントGageセット
    void SetCommonMissionQuestPoint(int diffPoint)
    {
        // Update for the common-mission stage. It moves only the total, the remaining-points label
        // and the gauge; the per-mission labels keep the fixed text set when the stage started.
        if (!GameMgr.GetIns().GetDataMgr().IsQuestBattleType()) {
            return;
        }

        var questFinishDetail = Wizard.Data.QuestFinish.data;


        // Excludes only the two mission totals, so at diffPoint 0 it continues from the bonus
        // stage's end.
        int questPoint = questFinishDetail.CurrentPoint - questFinishDetail.GetTotalCommonMissionClearPoint()
                         - questFinishDetail.GetTotalCharacterMissionClearPoint()
                         + diffPoint;

        int nowLv      = GetQuestLv(questPoint);
        int pointNow   = GetQuestPointNow(questPoint);
        int needNow    = Mathf.Max(0, questFinishDetail.NecessaryPointList[nowLv - 1] - pointNow);

        _questPointLabel.text       = questPoint.ToString();
        _questPointRestLabel.text   = needNow.ToString();
        _questPointGaugeBar.Value   = 
            (questFinishDetail.NecessaryPointList[nowLv - 1] > 0f ? 
            Mathf.Min((float)pointNow / questFinishDetail.NecessaryPointList[nowLv - 1], 1f) : 1f);

        if (nowLv > _questLvPrev) {
            GameMgr gameMgr = GameMgr.GetIns();
            gameMgr.GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_LEVELUP, false);
            gameMgr.GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_GAUGE_1, _questPointGaugeBar.GetTransformGaugeStartEdge().position);
        }
        _questLvPrev = GetQuestLv(questPoint);
    }

    //キャラミッションクエストポイントGageセット
    void SetCharacterMissionQuestPoint(int diffPoint)
    {
        // Update for the final stage. With diffPoint equal to the full character-mission total,
        // the shown value reaches CurrentPoint.
        if (!GameMgr.GetIns().GetDataMgr().IsQuestBattleType()) {
            return;
        }

        var questFinishDetail = Wizard.Data.QuestFinish.data;


        // Only the character-mission total is still subtracted, so this stage finishes exactly at
        // the server's CurrentPoint.
        int questPoint = questFinishDetail.CurrentPoint
                         - questFinishDetail.GetTotalCharacterMissionClearPoint()
                         + diffPoint;

        int nowLv = GetQuestLv(questPoint);
        int pointNow = GetQuestPointNow(questPoint);
        int needNow = Mathf.Max(0, questFinishDetail.NecessaryPointList[nowLv - 1] - pointNow);

        _questPointLabel.text = questPoint.ToString();
        _questPointRestLabel.text = needNow.ToString();
        _questPointGaugeBar.Value =
            (questFinishDetail.NecessaryPointList[nowLv - 1] > 0f ?
            Mathf.Min((float)pointNow / questFinishDetail.NecessaryPointList[nowLv - 1], 1f) : 1f);

        if (nowLv > _questLvPrev) {
            GameMgr gameMgr = GameMgr.GetIns();
            gameMgr.GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_LEVELUP, false);
            gameMgr.GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_GAUGE_1, _questPointGaugeBar.GetTransformGaugeStartEdge().position);
        }
        _questLvPrev = GetQuestLv(questPoint);
    }

    /// <summary>
    /// The onupdate callbacks below forward the tween's running value as diffPoint to the matching
    /// Set… method; each stage has its own because the formulas differ.
    /// </summary>
    void UpdateQuestPoint(int num)
    {
        SetQuestPoint(num, true);
    }
    void UpdateWinBonusQuestPoint(int num)
    {
        SetWinBonusQuestPoint(num);
    }
    void UpdateBonusQuestPoint(int num)
    {
        SetBonusQuestPoint(num);
    }
    void UpdateCommonMissionQuestPoint(int num)
    {
        SetCommonMissionQuestPoint(num);
    }
    void UpdateCharacterMissionQuestPoint(int num)
    {
        SetCharacterMissionQuestPoint(num);
    }

    /// <summary>
    /// Base stage finished: stops the particle and fades the add label out over 0.5 s. The total
    /// and gauge keep their last values.
    /// </summary>
    void CompleteQuestPoint()
    {
        QuestPointGaugeEffect.Stop();
        TweenAlpha.Begin(_questPointAddLabel.gameObject, QUEST_RESULT_LABEL_DURATION, 0f);
    }

    /// <summary>
    /// Win-bonus stage finished: stops the particle and fades both win-bonus labels out over 0.5 s.
    /// </summary>
    void CompleteWinBonusQuestPoint()
    {
        QuestPointGaugeEffect.Stop();
        TweenAlpha.Begin(_winBonusTitleLabel.gameObject, QUEST_RESULT_LABEL_DURATION, 0f);
        TweenAlpha.Begin(_winBonusPointLabel.gameObject, QUEST_RESULT_LABEL_DURATION, 0f);
    }

    /// <summary>
    /// Bonus stage finished: stops the particle and fades the bonus title and amount out; the bonus
    /// info label stays visible.
    /// </summary>
    void CompleteBonusQuestPoint()
    {
        QuestPointGaugeEffect.Stop();
        TweenAlpha.Begin(_questBonusTitleLabel.gameObject, QUEST_RESULT_LABEL_DURATION, 0f);
        TweenAlpha.Begin(_questBonusPointAddLabel.gameObject, QUEST_RESULT_LABEL_DURATION, 0f);
    }

    /// <summary>
    /// Chosen only when character missions follow: after stopping the particle it fades out each
    /// common-mission row, so the reused slots are clear before new text slides in.
    /// </summary>
    void CompleteCommonMissionQuestPointDisappearLabel()
    {
        CompleteCommonMissionQuestPoint();

        // Iterates over the common-mission count, so only the rows this stage filled are faded.
        for (int i = 0; i < Wizard.Data.QuestFinish.data.CommonMissionClearInfoList.Count; i++) {
            TweenAlpha.Begin(_questClearMissionTitleLabelList[i].gameObject, QUEST_RESULT_LABEL_DURATION, 0f);
            TweenAlpha.Begin(_questClearMissionPointLabelList[i].gameObject, QUEST_RESULT_LABEL_DURATION, 0f);
        }
    }

    /// <summary>
    /// Used when no character missions follow: stops the particle and leaves the mission rows
    /// visible.
    /// </summary>
    void CompleteCommonMissionQuestPoint()
    {
        QuestPointGaugeEffect.Stop();
    }
    /// <summary>
    /// Final stage finished: stops the particle only; the character-mission rows and the final
    /// total stay on screen.
    /// </summary>
    void CompleteCharacterMissionQuestPoint()
    {
        QuestPointGaugeEffect.Stop();
    }

    #endregion
}

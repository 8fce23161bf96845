/*
 * Base component for result-screen sequences, whose default RunUI does nothing. Subclasses
 * override RunUI and use the protected helpers. ShowRewardDialog chains a victory-reward dialog
 * into a story and mission reward dialog, and sets IsRewardWait so callers can poll until they
 * close. The lottery helpers share _loadPath, so the texture loaded first is released after the
 * lottery dialog closes. The treasure box animation keeps three GameObjects in fields, and
 * RunHideBoxEffect later destroys them. SetBattleCamera must be called before any subclass touches
 * m_BattleCamera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Cute.Toolbox;
using Wizard;
using System;
using System.Linq;
using Cute;
using Wizard.Battle;
using Wizard.Lottery;

public class ResultAnimationAgent : MonoBehaviour
{
    /// <summary>
    /// This is a static shortcut to the shared resource manager used for lottery textures, voice
    /// asset lists and treasure effects.
    /// </summary>
    private static Cute.ResourcesManager ResourcesManager { get { return Cute.Toolbox.ResourcesManager; } }
    /// <summary>
    /// 自動でダイアログを閉じる時間
    /// </summary>
    private const float DIALOG_AUTO_CLOSE_TIME = 5.0f;

    /// <summary>
    /// This stays null until SetBattleCamera is called. The free-match RunUI dereferences it on its
    /// first line.
    /// </summary>
    protected BattleCamera m_BattleCamera;


    public void SetBattleCamera(BattleCamera battleCamera)
    {
        m_BattleCamera = battleCamera;
    }

    /// <summary>
    /// UI演出
    /// </summary>
    /// <param name="battleResultControl"></param>
    /// <param name="nextSceneSelector"></param>
    /// <param name="isWin"></param>
    /// <returns></returns>
    public virtual IEnumerator RunUI(
        BattleResultUIController battleResultControl,
        INextSceneSelector nextSceneSelector,
        bool isWin)
    {
        // The default sequence finishes at once, so an agent without an override shows nothing.
        yield break;
    }

    #region 報酬演出

    /// <summary>
    /// 報酬獲得のアニメーションダイアログ表示処理
    /// </summary>
    protected bool ShowRewardDialog(BattleResultUIController battleResultControl, 
        bool addStoryReward = false, 
        bool hasSkippedStorySpecialBattleResult = false, 
        bool isNoBattleStoryResult = false)
    {
        //観戦の場合ここを通過
        if (GameMgr.GetIns().IsWatchBattle)
        {
            // When watching a battle, no dialogs open and IsRewardWait is left untouched. Callers
            // then skip their wait loop.
            return false;
        }

        // Victory rewards come first. The story and mission dialog is built only when the victory
        // dialog closes, so the two appear one after another. RewardCheck is attached to whichever
        // dialog closes last. For example, with victory and mission rewards: the victory dialog
        // closes, the mission dialog opens, and its close calls RewardCheck.
        var winReward = HandleVictoryRewards(battleResultControl);
        if (winReward != null)
        {
            winReward._dialog.OnClose = () =>
            {
                var dialog = HandleStoryAndMissionRewards(battleResultControl, addStoryReward, hasSkippedStorySpecialBattleResult, isNoBattleStoryResult);
                if (dialog != null)
                {
                    dialog._dialog.OnClose = battleResultControl.RewardCheck;
                }
                else
                {
                    battleResultControl.RewardCheck();
                }
            };
        }
        else
        {
            winReward = HandleStoryAndMissionRewards(battleResultControl, addStoryReward, hasSkippedStorySpecialBattleResult, isNoBattleStoryResult);
            if (winReward != null)
            {
                winReward._dialog.OnClose = battleResultControl.RewardCheck;
            }
        }

        if (winReward != null)
        {
            // The flag is raised only when at least one dialog exists, which keeps callers from
            // waiting on a dialog that never opened.
            battleResultControl.IsRewardWait = true;
        }

        return winReward != null;
    }

    protected void HideEmotionMessage()
    {
        //リザルトでボタンがタッチできるように.
        BattleManagerBase.GetIns().BattlePlayer.PlayerBattleView.HideAlertDialogue(PanelMgr.BattleAlertType.SelectedEmotionIcon);
        // GetComponentsInChildren without includeInactive returns only active objects. Each active
        // child whose name contains "EmotionMessage" is turned off.
        foreach (Transform t in BattleManagerBase.GetIns().BattleUIContainer.gameObject.GetComponentsInChildren<Transform>())
        {
            if (t.name.Contains("EmotionMessage"))
            {
                t.gameObject.SetActive(false);
            }
        }
    }

    private DialogReward HandleVictoryRewards(BattleResultUIController battleResultControl)
    {
        DialogReward dialog = null;
        // If there is no result reporter, there are no victory rewards, and the method returns
        // null.
        var rewards = battleResultControl.ResultReporter?.VictoryRewards;
        if (rewards != null && rewards.Count > 0)
        {
            var st = Data.SystemText;
            dialog = CreateDialogContent(st.Get("Battle_0477"));
            for (int i = 0; i < rewards.Count; i++)
            {
                dialog._reward.AddReward(rewards[i]);
                // Each reward that has a message overwrites the title. If rewards 1 and 3 of three
                // both carry messages, the title ends up as reward 3's.
                if (!string.IsNullOrEmpty(rewards[i].reward_message))
                {
                    dialog._dialog.SetTitleLabel(rewards[i].reward_message);
                }
            }
            // EndCreate is called once, after every reward has been added.
            dialog._reward.EndCreate();
        }

        return dialog;
    }

    private DialogReward HandleStoryAndMissionRewards(BattleResultUIController battleResultControl, 
        bool addStoryReward = false, 
        bool hasSkippedStorySpecialBattleResult = false, 
        bool isNoBattleStoryResult = false)
    {
        DialogReward dialog = null;
        if (addStoryReward)
        {
            // Clear rewards, skipped-story rewards and mission rewards all merge into the single
            // dialog created first. That dialog takes the story reward title.
            var storyRewards = Data.StoryFinish.data.StoryClearRewards;
            if (storyRewards.Count > 0)
            {
                dialog = CreateDialogContent(Data.SystemText.Get("Story_0029"));
                foreach (var reward in storyRewards)
                {
                    dialog._reward.AddReward(reward);
                }
            }
        }

        // ストーリーを飛ばして戦った場合はストーリー報酬を追加する
        if (hasSkippedStorySpecialBattleResult || isNoBattleStoryResult)
        {
            var storyRewards = Data.StoryFinish.data.Rewards;
            if (storyRewards.Count > 0)
            {
                if (dialog == null)
                {
                    dialog = CreateDialogContent(Data.SystemText.Get("Story_0029"));
                }
                foreach (var reward in storyRewards)
                {
                    dialog._reward.AddReward(reward);
                }
            }
        }

        var rewards = battleResultControl.ResultReporter?.MissionRewards;
        if (rewards != null && rewards.Count > 0)
        {
            if (dialog == null)
            {
                dialog = CreateDialogContent(Data.SystemText.Get("Story_0029"));
                // Auto-close applies only when mission rewards create the dialog in a room battle.
                // If story rewards already created it, it stays open until closed by hand.
                if (GameMgr.GetIns().GetDataMgr().IsRoomBattleType())
                {
                    dialog._dialog.AutoClose(DIALOG_AUTO_CLOSE_TIME);
                }
            }
            for (int i = 0; i < rewards.Count; i++)
            {
                dialog._reward.AddReward(rewards[i]);
            }
        }
        if (dialog != null)
        {
            // The dialog is finalised once, only if any of the three sources added rewards.
            dialog._reward.EndCreate();
        }

        return dialog;
    }

    /// <summary>
    /// Unlike the mission path, a room battle always gets auto-close here, whatever the reward
    /// source.
    /// </summary>
    private DialogReward CreateRewardDialog(List<ReceivedReward> rewardList)
    {
        var dialog = CreateDialogContent(Data.SystemText.Get("Story_0029"));
        if (GameMgr.GetIns().GetDataMgr().IsRoomBattleType()) dialog._dialog.AutoClose(DIALOG_AUTO_CLOSE_TIME);
        foreach (var one in rewardList)
        {
            dialog._reward.AddReward(one);
        }
        dialog._reward.EndCreate();
        return dialog;
    }

    public IEnumerator ShowRewardDialog(List<ReceivedReward> rewardList)
    {
        // A null or empty list ends the coroutine at once, and no dialog is created.
        if (rewardList == null || rewardList.Count == 0)
        {
            yield break;
        }

        var isFinishDialog = false;
        // The close callback replaces any earlier OnClose and sets a flag that the loop below
        // polls each frame.
        CreateRewardDialog(rewardList)._dialog.OnClose = () => isFinishDialog = true;

        while (!isFinishDialog)
        {
            yield return null;
        }
    }

    /// <summary>
    /// This pairs a dialog with the reward panel inside it, so callers can set OnClose and add
    /// rewards through one handle.
    /// </summary>
    private class DialogReward
    {
        public DialogBase _dialog;
        public RewardBase _reward;

        public DialogReward(DialogBase dia, RewardBase reward)
        {
            this._dialog = dia;
            this._reward = reward;
        }
    }

    private DialogReward CreateDialogContent(string title)
    {
        UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
        var dia = UIManager.GetInstance().CreateDialogClose(false, false);
        dia.SetLayer("MyPage");
        dia.SetSize(DialogBase.Size.M);
        dia.SetTitleLabel(title);
        dia.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        // Depth 105 matches the treasure box reward dialog below.
        dia.SetPanelDepth(105);
        // The reward panel is added as a child of the dialog, so it is destroyed with the dialog.
        var reward = NGUITools.AddChild(dia.gameObject, UIManager.GetInstance().GetRewardDialogPrefab().gameObject).GetComponent<RewardBase>();
        reward.SetActiveMyPageLayerCamera(true);

        return new DialogReward(dia, reward);
    }

    /// <summary>
    /// This holds the path of the last lottery texture loaded. An empty value means there is
    /// nothing to release.
    /// </summary>
    private string _loadPath = string.Empty;

    protected IEnumerator LoadLotteryImage(LotteryApplyData data)
    {
        var path = LotteryApplyDialog.GetLotteryTexturePath(data);
        _loadPath = path;
        yield return ResourcesManager.LoadAssetAsync(path);
    }

    private void DisposeLotteryImage()
    {
        if (!string.IsNullOrEmpty(_loadPath))
        {
            // The path is cleared after removal, so a second call does nothing.
            ResourcesManager.RemoveAsset(_loadPath);
            _loadPath = string.Empty;
        }
    }
    
    protected IEnumerator CreateLotteryDialog(LotteryApplyData data)
    {
        var dialog = LotteryApplyDialog.Create(data, true);
        var finishLotteryDialog = false;
        // The handler is appended with += rather than assigned, so other OnClose handlers on the
        // dialog still run.
        dialog.OnClose += () => { finishLotteryDialog = true;};

        while (!finishLotteryDialog)
        {
            yield return null;
        }

        // The texture is released only after the dialog closes, because the dialog needs it while
        // open.
        DisposeLotteryImage();
    }

    /// <summary>
    /// バトル勝利ボイス再生
    /// </summary>
    public void PlayWinVoice()
    {
        List<string> battleListAssetPathList = ResourcesManager.BattleListAssetPathList;
        string questId = string.Empty;
        // The quest id stays empty except in puzzle battles, where the puzzle's clear voice id is
        // passed. The cast holds because IsPuzzleMgr was checked first.
        bool isEvolved = BattleManagerBase.GetIns().BattlePlayer.IsSkinEvolved;

        if (BattleManagerBase.GetIns().IsPuzzleMgr)
        {
            questId = ((PuzzleBattleManager)BattleManagerBase.GetIns()).PuzzleQuestData.ClearVoiceId;
        }
        GameMgr.GetIns().GetSoundMgr().PlayVoice(ClassCharaPrm.EmotionType.WIN, GameMgr.GetIns().GetDataMgr().GetPlayerSkinId(), battleListAssetPathList, questId, isEvolved);
    }

    /// <summary>
    /// 報酬獲得アニメーション
    /// </summary>
    /// <param name="battleResultUIController"></param>
    /// <param name="grade"></param>
    /// <returns></returns>
    protected IEnumerator TreasureBoxCpOpenBoxAnimation(BattleResultUIController battleResultUIController, int grade)
    {
        // All three created objects are kept in fields so that RunHideBoxEffect can hide and
        // destroy them after this coroutine ends.
        _boxOpenEffectObj = NGUITools.AddChild(battleResultUIController.gameObject, Resources.Load("UI/layoutParts/RankWinnerRewardResultPanel") as UnityEngine.GameObject);
        _treasureCpBoxTextPanel = NGUITools.AddChild(battleResultUIController.gameObject, Resources.Load("UI/layoutParts/TreasureCpBoxTextPanel") as UnityEngine.GameObject);
        _treasureCpBoxTextPanel.SetLayer(LayerMask.NameToLayer("SystemUI"), true);

        var boxConObj = _boxOpenEffectObj.GetComponent<NguiObjs>();
        // The prefab's NguiObjs lists its background, box and effect base at sprite indices 0 to
        // 2, and its caption at label index 0.
        var bg = boxConObj.sprites[0];
        var boxObj = boxConObj.sprites[1];
        var boxEffectBaseObj = boxConObj.sprites[2];
        var treasureCpBoxText = _treasureCpBoxTextPanel.GetComponent<TreasureCpBoxTextPanel>()._treasureCpBoxText;
        // 宝箱画像初期化
        treasureCpBoxText.atlas = UIManager.GetInstance().GetAtlasList().FirstOrDefault(s => s.name == "BattleLang");
        treasureCpBoxText.spriteName = TreasureBoxCp.GetTreasureSpriteName(grade);

        UIManager.GetInstance().AttachAtlas(boxEffectBaseObj.gameObject, true);

        var label = boxConObj.labels[0];
        var panel = _boxOpenEffectObj.GetComponent<UIPanel>();

        label.text = string.Empty;
        bg.alpha = 0.0f;
        boxEffectBaseObj.alpha = 0.0f;
        label.alpha = 0.0f;
        panel.alpha = 1;
        treasureCpBoxText.alpha = 0;

        // 画像の初期化
        treasureCpBoxText.gameObject.SetActive(true);
        boxObj.gameObject.SetActive(false);

        // エフェクトのロードはここ
        var loadEffectName = string.Format("cmn_treasure_gradeup_gp_{0}", grade);
        List<string> load = new List<string>();
        load.Add(ResourcesManager.GetAssetTypePath(loadEffectName, ResourcesManager.AssetLoadPathType.Effect2D));

        // エフェクトのロード
        yield return UIManager.GetInstance().StartCoroutine(ResourcesManager.LoadAssetGroupAsync(load));

        TweenAlpha.Begin(bg.gameObject, 0.5f, 0.65f);
        TweenAlpha.Begin(label.gameObject, 0.5f, 1.0f);

        // エフェクト読込
        _treasureEffectObj = GameObject.Instantiate(ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(loadEffectName, ResourcesManager.AssetLoadPathType.Effect2D, true), true, false) as GameObject);
        _treasureEffectObj.transform.parent = _boxOpenEffectObj.transform;
        _treasureEffectObj.SetActive(false);
        var particleShaderLoaded = false;
        GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(_treasureEffectObj, () => particleShaderLoaded = true);
        _treasureEffectObj.SetLayer(LayerMask.NameToLayer("FrontUI"), true);

        _treasureEffectObj.transform.localPosition = Vector3.zero;
        // The effect is scaled to 320 × 1.75 = 560 units on each axis.
        _treasureEffectObj.transform.localScale = Vector3.one * 320 * 1.75f;

        // A fixed 0.8s pause, which lets the background and caption fades finish, comes first. The
        // loop below then waits for the particle shader callback before the effect is shown.
        yield return new WaitForSeconds(0.8f);

        #region エフェクト読込待ち.

        while (!particleShaderLoaded)
        {
            yield return null;
        }

        #endregion

        _treasureEffectObj.SetActive(true);
        GameMgr.GetIns().GetSoundMgr().PlaySe(TreasureBoxCp.GetGradeSE(grade));

        TweenAlpha.Begin(treasureCpBoxText.gameObject, 0.5f, 1);
        // The grade text starts at y −192 and eases up 20 units to −172 over half a second as it
        // fades in.
        treasureCpBoxText.transform.localPosition = new Vector3(0, -192, 0);
        iTween.MoveTo(treasureCpBoxText.gameObject, iTween.Hash("y", -172, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));

        // grade is 1-based: grade 3 waits OPEN_TREASURE_BOX_TIME[2] plus 0.5s. A grade below 1
        // would index out of range.
        yield return new WaitForSeconds(TreasureBoxCp.OPEN_TREASURE_BOX_TIME[grade - 1] + 0.5f);

        TweenAlpha.Begin(treasureCpBoxText.gameObject, 0.5f, 0);

        // Cleanup runs on the UIManager as a separate, unawaited coroutine, so this method returns
        // while the text is still fading.
        UIManager.GetInstance().StartCoroutine(RunHideBoxEffect(0.5f));
    }

    private IEnumerator RunHideBoxEffect(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        _treasureEffectObj.SetActive(false);
        _boxOpenEffectObj.SetActive(false);
        _treasureCpBoxTextPanel.SetActive(false);

        Destroy(_boxOpenEffectObj);
        Destroy(_treasureCpBoxTextPanel);
        Destroy(_treasureEffectObj);

        // offNotTouch is called only after all three objects are destroyed.
        UIManager.GetInstance().offNotTouch();
    }

    private GameObject _boxOpenEffectObj;
    private GameObject _treasureEffectObj;
    private GameObject _treasureCpBoxTextPanel;

    /// <summary>
    /// コロシアム報酬ダイアログ作成
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    protected IEnumerator CreateTreasureBoxCpRewardDialog(TreasureBoxCpResultInfo info)
    {
        UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
        var dia = UIManager.GetInstance().CreateDialogClose(false, false);
        dia.SetSize(DialogBase.Size.M);
        dia.SetLayer("MyPage");
        dia.SetPanelDepth(105, true);
        dia.SetTitleLabel(Data.SystemText.Get("TreasureBoxCp_0026"));
        dia.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        bool dialogClosed = false;
        dia.OnClose += () =>
        {
            dialogClosed = true;
        };
        // Each entry of info.RewardDataList goes into a story reward panel under the dialog. The
        // coroutine then polls until the dialog reports it has closed.
        RewardBase reward = NGUITools.AddChild(dia.gameObject, Resources.Load<UnityEngine.GameObject>("UI/layoutParts/StoryRewardPanel")).GetComponent<RewardBase>();
        for(var i =0;i < info.RewardDataList.Count; i++)
        {
            reward.AddReward(info.RewardDataList[i]);
        }
        reward.SetActiveMyPageLayerCamera(true);
        reward.EndCreate();
        while (!dialogClosed)
        {
            yield return null;
        }
    }
    #endregion
}

/*
 * Drives the player's battle status display: PP cost pips, EP evolve pips, deck, grave and hand
 * counters, and an optional always-visible status panel. Start records the panels' on-screen
 * positions in DefaultPosDict and parks the PP and EP panels off-screen and inactive. ShowPpEp
 * later picks the EP layout and slides both panels back to those positions with iTween, and HideUI
 * slides them out again. SetPp keeps the previous PP count between calls to decide which pips play
 * gain or loss effects. SetUp must run before SetEp, which reads the battle manager. The EP
 * animation methods return InstantVfx objects whose actions run only when that vfx runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Cute.Toolbox;
using Wizard.Battle.UI;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

public class PlayerStatusPanelControl : MonoBehaviour, IStatusPanelControl
{
    /// <summary>
    /// Fetched in Start, so SetPp and PlayIncreasePpAnimation need Start to have run; the EP
    /// animations fetch the effect manager from GameMgr each time instead.
    /// </summary>
    private EffectMgr m_EfcMgrIns;

    /// <summary>
    /// Assigned by SetUp; SetEp reads its BattlePlayer when evo is 0, so a call before SetUp
    /// throws.
    /// </summary>
    private BattleManagerBase _battleMgr;

    [SerializeField] private GameObject StatusPanel;
    [SerializeField] private GameObject PPPanel;
    /// <summary>
    /// Shown only when BattlePlayerViewBase.AlwaysShowStatusPanel is on; its stored position is
    /// where the show slide ends.
    /// </summary>
    [SerializeField] private GameObject StatusPanelAllwaysDisp;
    [SerializeField] private UISprite EpPanel;
    [SerializeField] private UISprite DeckIconSprite;
    [SerializeField] private UISprite GraveIconSprite;
    [SerializeField] private UILabel DeckLabel;
    [SerializeField] private UILabel DeckLabelAlwaysDisp;
    [SerializeField] private UILabel GraveLabel;
    [SerializeField] private UILabel GraveLabelAlwaysDisp;
    [SerializeField] private UILabel PPLabel;
    [SerializeField] private UILabel PPLineLabel;
    [SerializeField] private UILabel PPMaxLabel;
    /// <summary>
    /// SetPp indexes entries 0 to 9, so the array needs at least ten pips.
    /// </summary>
    [SerializeField] UISprite[] PPList;
    [SerializeField] private UILabel EpLabel;
    /// <summary>
    /// Code indexes entries 0 to 2; entry 2 is hidden in the narrow two-pip layout.
    /// </summary>
    [SerializeField] private UISprite[] EpList;
    [SerializeField] private UISprite EpIcon;
    [SerializeField] private UILabel HandCountLabel;
    [SerializeField] private UILabel HandCountLabelAlwaysDisp;
    [SerializeField] private UISprite HandCountIconSpriteAlwaysDisp;
    [SerializeField] private GameObject ClassInfoMation;

    /// <summary> ステータスパネルが常時表示時に表示アニメーションする開始位置のオフセット </summary>
    private const float ALWAYS_STATUS_PANEL_SHOW_ANIMATION_OFFSET = 350f;
    /// <summary> ステータスパネルが常時表示時に表示アニメーションする時間 </summary>
    private const float ALWAYS_STATUS_PANEL_SHOW_ANIMATION_SECOND = 0.5f;

    private bool isPlayer = false;
    /// <summary>
    /// PP count from the previous SetPp call; pips between it and the new count get a gain or loss
    /// effect.
    /// </summary>
    private int m_beforePpNum = 0;
    
    // 画面オブジェクトの初期ポジションを保持するやつ
    IDictionary<string, Vector3> DefaultPosDict;

    /// <summary>
    /// World position of the PP label, or the origin when no label is assigned.
    /// </summary>
    public Vector3 PPLabelPosition
    {
        get { return PPLabel != null ? PPLabel.transform.position : Vector3.zero; }
    }

    /** Ep画面外位置 */
    public Vector3 EpPanelOffScreenPosition
    {
        get
        {
            // Offsets the stored EP position 300 down and 50 forward, e.g. a default of (0,0,0)
            // gives (0,-300,50); reading it before Start fills DefaultPosDict throws
            // KeyNotFoundException.
            return DefaultPosDict["EpPanel"] + Vector3.down * 300f + Vector3.forward * 50f;
        }
    }

    /// <summary> 非表示値 </summary>
    private const int HIDE_X_VALUE = 310;

    void Start()
    {
        //PP表示切替
        //note: スケール変更だと全言語に影響してしまうので、オブジェクトの位置を変更する
        var langType = SavedataManager.GetString("LANG_SETTING", Global.LANG_TYPE.Eng.ToString());
        // English and German hide the PP sprite and lift the three PP labels by 11 local units; an
        // unset language setting falls back to English.
        if(langType == Global.LANG_TYPE.Eng.ToString() || langType == Global.LANG_TYPE.Ger.ToString())
        {
            PPPanel.transform.Find("PPIcon/PPSprite").gameObject.SetActive(false);
            var pos = new Vector3(0, 11, 0);
            PPLabel.transform.localPosition += pos;
            PPLineLabel.transform.localPosition += pos;
            PPMaxLabel.transform.localPosition += pos;
        }

        m_EfcMgrIns = GameMgr.GetIns().GetEffectMgr();

        // 初期位置を記憶
        DefaultPosDict = new Dictionary<string, Vector3>();
        // Recorded before the panels are moved off-screen below, so the stored values are the
        // on-screen targets for later slides.
        DefaultPosDict["StatusPanel"] = StatusPanel.transform.localPosition;
        DefaultPosDict["PPPanel"] = PPPanel.transform.localPosition;
        // The EP target comes from a global constant, not from the panel's current position.
        DefaultPosDict["EpPanel"] = Global.EP_PANEL_POSITION_PLAYER;
        DefaultPosDict["StatusPanelAllwaysDisp"] = StatusPanelAllwaysDisp.transform.localPosition;

        // With the previous count and max both 0, SetPp hides every pip and starts no effect.
        m_beforePpNum = 0;
        SetPp(0, 0);
        SetDeck(0);
        SetGrave(0);

        // 画面外位置
        PPPanel.transform.localPosition = DefaultPosDict["PPPanel"] + Vector3.right * 300f;
        EpPanel.transform.localPosition = EpPanelOffScreenPosition;
        PPPanel.SetActive(false);
        EpPanel.gameObject.SetActive(false);
        StatusPanelAllwaysDisp.gameObject.SetActive(false);
        List<GameObject> objectList = new List<GameObject>();
        objectList.Add(gameObject);
        objectList.Add(PPPanel);
        objectList.Add(this.EpPanel.gameObject);
        UIManager.GetInstance().AttachAtlas(objectList, true);

    }

    public void SetUp(BattleManagerBase battleMgr)
    {
        _battleMgr = battleMgr;
    }

    /// <summary>
    /// With the always-show option on and no replay turn move, the always-visible panel slides in
    /// instead; replay turn moves always enable StatusPanel directly.
    /// </summary>
    public void ShowStatus(bool isNewReplayMoveTurn)
    {
        // 常時ステータス表示の場合は表示メソッドを別で実施
        if ( Wizard.Battle.View.BattlePlayerViewBase.AlwaysShowStatusPanel && !isNewReplayMoveTurn )
        {
            ShowStatusPanelAlways();
        }
        else
        {
            StatusPanel.SetActive(true);
        }
    }

    /** バトル時の表示 */
    public void ShowStatusPanelOnBattle()
    {
        // 常時表示ステータスパネルの処理
        StatusPanelAllwaysDisp.gameObject.SetActive(Wizard.Battle.View.BattlePlayerViewBase.AlwaysShowStatusPanel);
    }

    public void ShowStatusPanelAlways()
    {
        // フラグによって表示切り替え
        if ( Wizard.Battle.View.BattlePlayerViewBase.AlwaysShowStatusPanel )
        {
            // 有効なら表示アニメーション
            this.StatusPanelAllwaysDisp.gameObject.SetActive(true);
            // Subtracting up moves the start down, e.g. a stored y of 0 starts at y -350, then the
            // panel eases up to its stored position over 0.5 s in local space.
            var statusPanelPos = this.DefaultPosDict["StatusPanelAllwaysDisp"] - Vector3.up * ALWAYS_STATUS_PANEL_SHOW_ANIMATION_OFFSET;
            this.StatusPanelAllwaysDisp.transform.localPosition = statusPanelPos;
            iTween.MoveTo(this.StatusPanelAllwaysDisp, iTween.Hash(
                                                "position", this.DefaultPosDict["StatusPanelAllwaysDisp"],
                                                "time", ALWAYS_STATUS_PANEL_SHOW_ANIMATION_SECOND,
                                                "islocal", true,
                                                "easetype", iTween.EaseType.easeInOutExpo
                                            ));
        }
    }

    /// <summary>
    /// Acts only when the option is on, and hides at once with no slide, unlike the show path.
    /// </summary>
    public void HideStatusPanelAlways()
    {
        // フラグによって表示切り替え
        if ( Wizard.Battle.View.BattlePlayerViewBase.AlwaysShowStatusPanel )
        {
            // 強制的に非表示
            this.StatusPanelAllwaysDisp.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Chooses the narrow two-pip or wide three-pip EP layout, sets the panel's mirroring through
    /// the x scale, then slides both panels in unless this is a replay.
    /// </summary>
    public void ShowPpEp(bool isNotEPMax3, bool fixDirection = false, bool isNewReplay = false, bool isBanmenkun = false)
    {
        // スプレッド移行時（UIデザイン確認で、1コマだけ一瞬方向が反対に表示されてしまうので対処）
        if ( fixDirection )
        {
            // Forcing the narrow layout stops the panel appearing in the opposite direction for
            // one frame.
            isNotEPMax3 = true;
        }

        // EPパネル画像を切り替え
        EpPanel.spriteName = this.GetEvoPanelSprite(isNotEPMax3);

        // Narrow layout: icon at x -7.7, two pips, pip 2 hidden.
        if (isNotEPMax3)
        {
            EpIcon.transform.localPosition = new Vector3(-7.7f, 58f, 0);
            EpList[0].spriteName = "battle_icon_evo_off_mini";
            EpList[1].spriteName = "battle_icon_evo_off_mini";
            EpList[2].spriteName = "battle_icon_evo_off_mini";
            EpList[0].transform.localPosition = new Vector3(1f, -0.8f, 0);
            EpList[1].transform.localPosition = new Vector3(-17.4f, -0.8f, 0);
            EpList[2].gameObject.SetActive(false);
            float scale = 0.0f;
            // On fix, replay or banmenkun calls the x scale is forced negative; otherwise its sign
            // is flipped. E.g. -1 stays -1 when forced but becomes 1 when flipped.
            scale = fixDirection || isNewReplay || isBanmenkun ? -Mathf.Abs(EpPanel.transform.localScale.x) : -EpPanel.transform.localScale.x;
            EpPanel.transform.localScale = new Vector3(scale, EpPanel.transform.localScale.y, EpPanel.transform.localScale.z);

            // Same sign rule as the panel, applied to the icon.
            scale = fixDirection || isNewReplay || isBanmenkun ? -Mathf.Abs(EpIcon.transform.localScale.x) : -EpIcon.transform.localScale.x;
            EpIcon.transform.localScale = new Vector3(scale, EpIcon.transform.localScale.y, EpIcon.transform.localScale.z);
        }
        else
        {
            // Wide layout: three pips placed at x -11, 7.5 and 26.3.
            EpIcon.transform.localPosition = new Vector3(7.6f, 58f, 0);
            EpList[0].spriteName = "battle_icon_evo_off_mini";
            EpList[1].spriteName = "battle_icon_evo_off_mini";
            EpList[2].spriteName = "battle_icon_evo_off_mini";
            EpList[0].transform.localPosition = new Vector3(-11f, -0.8f, 0);
            EpList[1].transform.localPosition = new Vector3(7.5f, -0.8f, 0);
            EpList[2].transform.localPosition = new Vector3(26.3f, -0.8f, 0);

            // Outside replay this branch leaves the scale and pip 2's active state as they were;
            // PlayIncreaseMaxEpAnimation is the other code here that shows pip 2 and flips the
            // scale.
            if (isNewReplay)
            {
                EpList[2].gameObject.SetActive(true);
                EpPanel.transform.localScale = new Vector3(Mathf.Abs(EpPanel.transform.localScale.x), EpPanel.transform.localScale.y, EpPanel.transform.localScale.z);
                EpIcon.transform.localScale = new Vector3(Mathf.Abs(EpIcon.transform.localScale.x), EpIcon.transform.localScale.y, EpIcon.transform.localScale.z);
            }
        }

        // スプレッド移行時（ステータス表示位置が画面外から出現しないだけ）
        if ( !isNewReplay )
        {
            // Resetting to the off-screen spots first makes every call slide in from the same
            // start; EP starts 0.1 s after PP.
            PPPanel.transform.localPosition = DefaultPosDict["PPPanel"] + Vector3.right * 300f;
            EpPanel.transform.localPosition = EpPanelOffScreenPosition;

            iTween.MoveTo(PPPanel, iTween.Hash(
                            "position", DefaultPosDict["PPPanel"],
                            "time", 0.5f,
                            "islocal", true,
                            "easetype", iTween.EaseType.easeInOutExpo
                        ));
            iTween.MoveTo(EpPanel.gameObject, iTween.Hash(
                            "position", DefaultPosDict["EpPanel"],
                            "time", 0.5f,
                            "delay", 0.1f,
                            "islocal", true,
                            "easetype", iTween.EaseType.easeInOutExpo
                        ));
        }
        else
        {
            // Replay snaps PP to its stored position with no slide; the EP position is left
            // unchanged.
            PPPanel.transform.localPosition = DefaultPosDict["PPPanel"];
        }

        PPPanel.SetActive(true);
        EpPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// PP moves 310 right of its current position, not its stored one, so hiding during a slide
    /// ends at a different spot than the 300-unit park position; both panels stay active.
    /// </summary>
    public void HideUI()
    {
        iTween.MoveTo(PPPanel, iTween.Hash(
                        "position", PPPanel.transform.localPosition + Vector3.right * HIDE_X_VALUE,
                        "time", 0.5f,
                        "islocal", true,
                        "easetype", iTween.EaseType.easeInOutExpo
                    ));
        iTween.MoveTo(EpPanel.gameObject, iTween.Hash(
                        "position", EpPanelOffScreenPosition,
                        "time", 0.5f,
                        "islocal", true,
                        "easetype", iTween.EaseType.easeInOutExpo
                    ));
    }

    /// <summary>
    /// Updates both the normal and the always-visible label.
    /// </summary>
    public void SetDeck(int num)
    {
        DeckLabel.text = num.ToString();
        DeckLabelAlwaysDisp.text = num.ToString();
    }

    public void SetGrave(int num)
    {
        GraveLabel.text = num.ToString();
        GraveLabelAlwaysDisp.text = num.ToString();
    }

    /// <summary>
    /// Hand count appears only on the always-visible panel; icon and label share one count-based
    /// color.
    /// </summary>
    public void SetHandCount(int num)
    {
        HandCountLabelAlwaysDisp.text = num.ToString();
        HandCountIconSpriteAlwaysDisp.color
            = HandCountLabelAlwaysDisp.color
            = ClassInfomationUIBase.GetHandCardCountColor(num);
    }

    /// <summary>
    /// Pips below max are visible and the rest get alpha 0. E.g. previous 2, num 4, max 6: pips 0-1
    /// stay on, 2-3 turn on with the gain effect, 4-5 show off, 6-9 hidden. If num then drops to 1,
    /// pips 1-3 turn off and play the loss effect because they are below the previous 4.
    /// </summary>
    public void SetPp(int num, int max, bool isNewReplayMoveTurn = false)
    {
        PPLabel.text = num.ToString();
        PPMaxLabel.text = max.ToString();
        
        for( int i = 0; i < 10; i ++)
        {
            if (i < max)
            {
                PPList[i].alpha = 1;
                if( i < num )
                {
                    PPList[i].spriteName = "battle_icon_cost_on";
                    // The gain effect plays only on newly lit pips, and never during a replay turn
                    // move.
                    if( i >= m_beforePpNum && !isNewReplayMoveTurn )
                    {
                        m_EfcMgrIns.Start(EffectMgr.EffectType.CMN_UI_COST_2, PPList[i].transform.position);
                    }
                }
                else
                {
                    PPList[i].spriteName = "battle_icon_cost_off";
                    if( i < m_beforePpNum && !isNewReplayMoveTurn)
                    {
                        m_EfcMgrIns.Start(EffectMgr.EffectType.CMN_UI_COST_3, PPList[i].transform.position);
                    }
                }
            }
            else
            {
                PPList[i].alpha = 0;
            }
        }
        
        // Stored even during replay turn moves, so the next normal call compares against it.
        m_beforePpNum = num;
    }
    /// <summary>
    /// Plays a separate effect on pips oldPp to newPp-1, e.g. 3 to 5 affects pips 3 and 4; sprites
    /// and the stored count are not changed.
    /// </summary>
    public void PlayIncreasePpAnimation(int oldPp, int newPp)
    {
        if (newPp <= oldPp) return;
        for (int i = oldPp; i < newPp; i++)
        {
            m_EfcMgrIns.Start(EffectMgr.EffectType.CMN_UI_COST_4, PPList[i].transform.position);
        }
    }

    public void SetEp(int evo, int cnt)
    {
        // A positive evo shows the count on the label with the icon off, and leaves the pip
        // sprites untouched.
        if (0 < evo) {
            EpIcon.spriteName = "battle_icon_evo_off";
            EpLabel.gameObject.SetActive(true);
            EpLabel.text = evo.ToString();

        } else {
            // The large icon lights only if the battle player has not evolved this turn.
            if(!_battleMgr.BattlePlayer.IsEpEvolveThisTurn){
                EpIcon.spriteName = "battle_icon_evo_on";
            }else{
                EpIcon.spriteName = "battle_icon_evo_off";
            }
            EpLabel.gameObject.SetActive(false);
            for( int i = 0; i < 3; i ++ )
            {
                // Inactive pips are skipped, so a hidden pip 2 keeps its sprite.
                if( EpList[i] != null && EpList[i].gameObject.activeSelf)
                {
                    // E.g. cnt 2 lights pips 0 and 1 and leaves pip 2 off.
                    if( i < cnt )
                    {
                        EpList[i].spriteName = "battle_icon_evo_on_mini";
                    }
                    else
                    {
                        EpList[i].spriteName = "battle_icon_evo_off_mini";
                    }
                }
            }
            //EPの残量が0
            if (cnt <= 0) {
                // With no EP left the icon is off even if no evolve happened this turn.
                EpIcon.spriteName = "battle_icon_evo_off";
            }
        }
    }
    
    // 進化ポイントの上限値が増加した演出
    public VfxBase PlayIncreaseMaxEpAnimation(int oldMaxEp, int newMaxEp)
    {
        // Switches to the wide three-pip layout when the vfx runs and always inverts the x scale
        // sign, unlike ShowPpEp's replay branch, which forces it positive.
        return InstantVfx.Create(() => {
            
            EpPanel.spriteName = GetEvoPanelSprite( false );

            EpIcon.transform.localPosition = new Vector3(7.6f, 58f, 0);
            EpList[0].transform.localPosition = new Vector3(-11f, -0.8f, 0);
            EpList[1].transform.localPosition = new Vector3(7.5f, -0.8f, 0);
            EpList[2].transform.localPosition = new Vector3(26.3f, -0.8f, 0);
            EpList[2].gameObject.SetActive(true);
            EpPanel.transform.localScale = new Vector3(-EpPanel.transform.localScale.x, EpPanel.transform.localScale.y, EpPanel.transform.localScale.z);
            EpIcon.transform.localScale = new Vector3(-EpIcon.transform.localScale.x, EpIcon.transform.localScale.y, EpIcon.transform.localScale.z);
        });
    }

    // 進化ポイントが増加する演出
    public VfxBase PlayIncreaseUsableEpAnimation(int oldUsableEpAmount, int amountOfUsableEpGained, int maxEp)
    {
        return InstantVfx.Create(() => {
            // Effects cover the gained range, e.g. old 1 plus 2 gained hits pips 1 and 2; a sum
            // above 3 runs past EpList and throws.
            int maxAmongChange = oldUsableEpAmount + amountOfUsableEpGained;
            // 回復したポイント分を描画
            // 増加したポイントの数だけ繰り返します
            for(int i = oldUsableEpAmount ; i < maxAmongChange ; i++){
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_UI_EP_5, EpList[i].transform.position);
            }
        });
    }

    // 進化ポイントが減る演出
    public VfxBase PlayDecreaseUsableEpAnimation(int oldUsableEpAmount, int UsedEp)
    {
        return InstantVfx.Create(() => {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CMN_UI_EP_6, false);
        // Clamped at 0, e.g. old 2 with 3 used hits pips 0 and 1; the sound plays even when
        // nothing is used.
        int minAmongChange = Math.Max(oldUsableEpAmount - UsedEp, 0);
        // 消費したポイント分を描画
        for(int i = minAmongChange ; i < oldUsableEpAmount; i++){
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_UI_EP_6, EpList[i].transform.position);
            }
        });

    }

    /// <summary>
    /// Tweens the status panel and the deck and grave labels and icons; the always-visible labels
    /// are not included.
    /// </summary>
    public void ChangeColor(Color color, float time)
    {
        TweenColor.Begin(StatusPanel, time, color);
        TweenColor.Begin(DeckLabel.gameObject, time, color);
        TweenColor.Begin(GraveLabel.gameObject, time, color);
        TweenColor.Begin(DeckIconSprite.gameObject, time, color);
        TweenColor.Begin(GraveIconSprite.gameObject, time, color);
    }

    public Transform GetClassInfoAnchor()
    {
        // Searches only this object's children by that path and returns null when nothing matches.
        return this.gameObject.transform.Find("AnchorBL");
    }

    public GameObject GetPPPanel()
    {
        return PPPanel;
    }

    public GameObject GetEPIcon()
    {
        return EpIcon.gameObject;
    }

    /* 進化ステータスパネルの画像名を返却 */
    private String GetEvoPanelSprite(bool isNotEpMax3)
    {
        // Builds prefix, optional skin part, then the base suffix, e.g. high-rank skin id 12 with
        // the wide layout gives battle_evo_12_base_01, and a plain skin with the narrow layout
        // gives battle_evo_base_02.
        String returnValue = "battle_evo_";
        var dataMgr = GameMgr.GetIns().GetDataMgr();

        int skinId = dataMgr.GetPlayerSkinId();
        
        if (dataMgr.IsHighRankSkinPlayer())
        {
            // if skin is highrank, it needs normal skin_id to select normal status panel.
            returnValue += skinId.ToString() + "_";
        }
        else
        {
            // The 3D check runs before the collab check, so a skin matching both gets the 3D
            // prefix.
            if (dataMgr.Is3DSkin(true))
            {
                returnValue += "uma_";
            }
            else if (Global.IsSnCollabSkin(skinId))
            {
                returnValue += "sn_";
            }
        }

        returnValue += "base_" + (isNotEpMax3 ? "02" : "01");
        
        return returnValue;
    }
}

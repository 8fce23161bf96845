/*
 * Controls the enemy's status display in battle: deck, grave and hand counts, a PP panel and an EP
 * panel that slide in from parked spots above their resting places, and a panel that stays on
 * screen when the user turns that setting on. Start records resting local positions in
 * DefaultPosDict, parks the PP and EP panels above them and hides them; later show and hide calls
 * tween between those spots. SetUp must hand over the battle manager before SetEp or the EP
 * animations run, since they read the enemy's EP state from it. For the skin id in
 * ANYA_HIGH_RANK_SKIN_ID, the EP panel sits further left, is mirrored the other way, and its pips
 * fill from the opposite end.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyStatusPanelControl : MonoBehaviour, IStatusPanelControl {
    [SerializeField]
    private GameObject StatusPanel = null;
    [SerializeField]
    private GameObject PPPanel = null;
    [SerializeField]
    private GameObject StatusPanelAllwaysDisp = null;
    [SerializeField]
    private UISprite EpPanel = null;
    [SerializeField]
    private UISprite DeckIconSprite = null;
    [SerializeField]
    private UILabel DeckLabelAlwaysDisp = null;
    [SerializeField]
    private UISprite GraveIconSprite = null;
    [SerializeField]
    private UILabel GraveLabelAlwaysDisp = null;
    [SerializeField]
    private UILabel DeckLabel = null;
    [SerializeField]
    private UILabel GraveLabel = null;
    [SerializeField]
    private UILabel PPLabel = null;
    [SerializeField]
    private UILabel PPLineLabel = null;
    [SerializeField]
    private UILabel PPMaxLabel = null;
    [SerializeField]
    private UILabel EpLabel = null;
    [SerializeField]
    private UISprite[] EpList = null;
    [SerializeField]
    private UISprite EpIcon = null;
    [SerializeField]
    private UILabel HandCountLabel = null;
    [SerializeField]
    private UILabel HandCountLabelAlwaysDisp = null;
    [SerializeField]
    private UISprite HandCountIconSpriteAlwaysDisp = null;

    // タップして表示されるステータスパネルが下から出てくる距離
    private const float ALWAYS_STATUS_PANEL_SHOW_ANIMATION_OFFSET = 350;
    // タップして表示されるステータスパネルが下から出てくる時間
    private const float ALWAYS_STATUS_PANEL_SHOW_ANIMATION_SECOND = 0.5f;

    /// <summary>
    /// Resting local positions of the EP panel; the second one, 28 units further left, is used only
    /// for the ANYA skin.
    /// </summary>
    private readonly Vector3 EP_PANEL_POSITION = new Vector3(235, -90, 0);
    private readonly Vector3 ANYA_EP_PANEL_POSITION = new Vector3(207, -90, 0);
    private const float EP_PANEL_OFFSET = 350;

    private Vector3 EpPanelPosition
    {
        get
        {
            if (GameMgr.GetIns().GetDataMgr().GetEnemySkinId() == ANYA_HIGH_RANK_SKIN_ID)
            {
                return ANYA_EP_PANEL_POSITION;
            }
            else
            {
                return EP_PANEL_POSITION;
            }
        }
    }
    /// <summary>
    /// Parks the EP panel 350 units above its resting spot, e.g. (235, 260, 0) for the usual skin.
    /// </summary>
    public Vector3 EpPanelOffScreenPosition { get { return EpPanelPosition + Vector3.up * EP_PANEL_OFFSET; } }
    /// <summary>
    /// Applies the same 350-unit upward offset to the "BPPanel" entry of DefaultPosDict.
    /// </summary>
    public Vector3 BpPanelOffScreenPosition { get { return DefaultPosDict["BPPanel"] + Vector3.up * EP_PANEL_OFFSET; } }

    private const float PP_PANEL_OFFSET = 300;
    private const int ANYA_HIGH_RANK_SKIN_ID = 4413;

    private ParticleSystem[] GaugeShiftEfcChild = null;

    private BattleManagerBase _battleMgr;
    private bool isPlayer = false;

    /// <summary>
    /// Resting local positions keyed by panel name, filled in Start; ChangePPPanelParent replaces
    /// the "PPPanel" entry.
    /// </summary>
    private IDictionary<string, Vector3> DefaultPosDict;

    void Start()
    {
        // 特定の言語の場合にUIのPPの位置を調整
        string LangStr = Cute.Toolbox.SavedataManager.GetString("LANG_SETTING", Global.LANG_TYPE.Eng.ToString());

        // For English and German the PP icon sprite is hidden and all three PP labels move up 11
        // units.
        if (LangStr == Global.LANG_TYPE.Eng.ToString() || LangStr == Global.LANG_TYPE.Ger.ToString())
        {
            PPPanel.transform.Find("PPIcon/PPSprite").gameObject.SetActive(false);
            Vector3 adj = new Vector3(0, 11, 0);
            PPLabel.transform.localPosition += adj;
            PPLineLabel.transform.localPosition += adj;
            PPMaxLabel.transform.localPosition += adj;
        }

        // Assigning transform.parent keeps the world position, so the x and z read for "PPPanel"
        // below are already relative to the 3D container, while y is forced to 460.
        PPPanel.transform.parent = BattleManagerBase.GetIns().Battle3DContainer.transform;

        DefaultPosDict = new Dictionary<string, Vector3>();
        DefaultPosDict.Add("StatusPanel", StatusPanel.transform.localPosition);
        DefaultPosDict.Add("PPPanel", new Vector3(PPPanel.transform.localPosition.x, 460, PPPanel.transform.localPosition.z));
        DefaultPosDict.Add("StatusPanelAllwaysDisp", StatusPanelAllwaysDisp.transform.localPosition);

        SetPp(0, 0);
        SetDeck(0);
        SetGrave(0);
        // Parks the PP panel 300 units above its resting Y, e.g. at 760.
        PPPanel.transform.localPosition = DefaultPosDict["PPPanel"] + (Vector3.up * PP_PANEL_OFFSET);
        EpPanel.transform.localPosition = EpPanelOffScreenPosition;
        PPPanel.SetActive(false);
        EpPanel.gameObject.SetActive(false);

        PPPanel.SetActive(false);
        EpPanel.gameObject.SetActive(false);
        StatusPanelAllwaysDisp.gameObject.SetActive(false);

        List<GameObject> objlist = new List<GameObject>();
        objlist.Add(this.gameObject);
        objlist.Add(PPPanel);
        objlist.Add(EpPanel.gameObject);

        UIManager.GetInstance().AttachAtlas(objlist);
    }

    /// <summary>
    /// Makes position the PP panel's new resting spot under the new parent; if an iTween component
    /// is still on the panel the slide-in restarts toward that spot, otherwise the panel is just
    /// parked 300 units above it.
    /// </summary>
    public void ChangePPPanelParent(Transform parent, Vector3 position)
    {
        PPPanel.transform.parent = parent;
        DefaultPosDict["PPPanel"] = position;
        if (PPPanel.GetComponent<iTween>() != null)
            StartPPPanelAnimation();
        else
            PPPanel.transform.localPosition = DefaultPosDict["PPPanel"] + (Vector3.up * PP_PANEL_OFFSET);
    }

    public void SetUp(BattleManagerBase battleMgr)
    {
        _battleMgr = battleMgr;
    }
    public void ShowStatus(bool isNewReplayMoveTurn)
    {
        // With the always-show setting on, ordinary turns slide in the always-shown panel; a
        // new-replay move turn shows the regular status panel instead.
        if (Wizard.Battle.View.BattlePlayerViewBase.AlwaysShowStatusPanel && !isNewReplayMoveTurn)
        {
            ShowStatusPanelAlways();
        }
        else
        {
            StatusPanel.SetActive(true);
        }
    }

    public void ShowStatusPanelOnBattle()
    {
        StatusPanelAllwaysDisp.gameObject.SetActive(Wizard.Battle.View.BattlePlayerViewBase.AlwaysShowStatusPanel);
    }

    /// <summary>
    /// ユーザーの設定によってステータスパネルを常時表示する
    /// </summary>
    public void ShowStatusPanelAlways()
    {
        if (Wizard.Battle.View.BattlePlayerViewBase.AlwaysShowStatusPanel)
        {
            StatusPanelAllwaysDisp.gameObject.SetActive(true);
            // Starts 350 units above its resting spot and eases down to it over 0.5 s.
            Vector3 startPosition = DefaultPosDict["StatusPanelAllwaysDisp"] + (Vector3.up * ALWAYS_STATUS_PANEL_SHOW_ANIMATION_OFFSET);
            StatusPanelAllwaysDisp.transform.localPosition = startPosition;

            iTween.MoveTo(StatusPanelAllwaysDisp, iTween.Hash("position", DefaultPosDict["StatusPanelAllwaysDisp"], "time", ALWAYS_STATUS_PANEL_SHOW_ANIMATION_SECOND, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
        }
    }

    public void HideStatusPanelAlways()
    {
        if (Wizard.Battle.View.BattlePlayerViewBase.AlwaysShowStatusPanel)
        {
            StatusPanelAllwaysDisp.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// fixDirection: 「?」UI があるときなど，常に同じ表示であるべき UI 表示を引き受ける
    /// </summary>
    public void ShowPpEp(bool isNotEPMax3, bool fixDirection = false, bool isNewReplay = false, bool isBanmenkun = false)
    {
        // 「?」UI があるときなど，常に同じ表示であるべき UI 表示を引き受ける
        if (fixDirection)
        {
            // Forces the three-pip layout, so the panel looks the same on every call.
            isNotEPMax3 = false;
        }

        // Yields a name such as "battle_evo_base_01"; see GetEvoPanelSprite.
        EpPanel.spriteName = GetEvoPanelSprite(isNotEPMax3);

        bool isAnyaHighRankSkinEnemy = (GameMgr.GetIns().GetDataMgr().GetEnemySkinId() == ANYA_HIGH_RANK_SKIN_ID);
        // Two-pip layout: every pip is reset to off, the first two are placed and the third is
        // hidden.
        if (isNotEPMax3)
        {
            EpIcon.transform.localPosition = new Vector3(-7.5f, -3.6f, 0);

            EpList[0].spriteName = "battle_icon_evo_off_mini";
            EpList[1].spriteName = "battle_icon_evo_off_mini";
            EpList[2].spriteName = "battle_icon_evo_off_mini";

            EpList[0].transform.localPosition = new Vector3(5.1f, -59.2f, 0);
            EpList[1].transform.localPosition = new Vector3(23.8f, -59.2f, 0);
            EpList[2].gameObject.SetActive(false);

            // A new replay first resets both x scales to positive; the ANYA check after it then
            // forces them negative, so that skin ends mirrored in this layout either way.
            if (isNewReplay)
            {
                EpPanel.transform.localScale = new Vector3(Mathf.Abs(EpPanel.transform.localScale.x), EpPanel.transform.localScale.y, EpPanel.transform.localScale.z);
                EpIcon.transform.localScale = new Vector3(Mathf.Abs(EpIcon.transform.localScale.x), EpIcon.transform.localScale.y, EpIcon.transform.localScale.z);
            }
            if (isAnyaHighRankSkinEnemy)
            {
                EpPanel.transform.localScale = new Vector3(-Mathf.Abs(EpPanel.transform.localScale.x), EpPanel.transform.localScale.y, EpPanel.transform.localScale.z); ;
                EpIcon.transform.localScale = new Vector3(-Mathf.Abs(EpIcon.transform.localScale.x), EpIcon.transform.localScale.y, EpIcon.transform.localScale.z);
            }
        }
        else
        {

            // Three-pip layout: the pips run right to left from x 17.1 to -20.2.
            EpIcon.transform.localPosition = new Vector3(8, -3.6f, 0);

            EpList[0].spriteName = "battle_icon_evo_off_mini";
            EpList[1].spriteName = "battle_icon_evo_off_mini";
            EpList[2].spriteName = "battle_icon_evo_off_mini";

            EpList[0].transform.localPosition = new Vector3(17.1f, -59.2f, 0);
            EpList[1].transform.localPosition = new Vector3(-1.6f, -59.2f, 0);
            EpList[2].transform.localPosition = new Vector3(-20.2f, -59.2f, 0);

            if (isNewReplay)
            {
                EpList[2].gameObject.SetActive(true);
            }

            // In the fixed, replay and Banmenkun cases the x scale is forced negative, so repeated
            // calls agree; otherwise it is negated, so 1 becomes -1 and a second call gives 1
            // again. The ANYA skin is forced positive instead.
            float xScale = fixDirection || isNewReplay || isBanmenkun ? -Mathf.Abs(EpPanel.transform.localScale.x) : -EpPanel.transform.localScale.x;
            if (isAnyaHighRankSkinEnemy)
            {
                xScale = Mathf.Abs(EpPanel.transform.localScale.x);
            }
            EpPanel.transform.localScale = new Vector3(xScale, EpPanel.transform.localScale.y, EpPanel.transform.localScale.z);

            float epIconXScale = fixDirection || isNewReplay || isBanmenkun ? -Mathf.Abs(EpIcon.transform.localScale.x) : -EpIcon.transform.localScale.x;
            if (isAnyaHighRankSkinEnemy)
            {
                epIconXScale = Mathf.Abs(EpIcon.transform.localScale.x);
            }

            EpIcon.transform.localScale = new Vector3(epIconXScale, EpIcon.transform.localScale.y, EpIcon.transform.localScale.z);
        }

        // A normal show slides the PP panel down 300 units and the EP panel down 350 units after
        // 0.1 s; a new replay snaps both to their resting spots.
        if (!isNewReplay)
        {
            StartPPPanelAnimation();

            EpPanel.transform.localPosition = EpPanelOffScreenPosition;
            iTween.MoveTo(EpPanel.gameObject, iTween.Hash("position", EpPanelPosition, "time", 0.5f, "delay", 0.1f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
        }
        else
        {
            PPPanel.transform.localPosition = DefaultPosDict["PPPanel"];
            EpPanel.transform.localPosition = EpPanelPosition;
        }

        EpPanel.gameObject.SetActive(true);
    }

    private void StartPPPanelAnimation()
    {
        // Placing the panel at its parked spot first makes the tween always start 300 units above
        // the resting spot.
        PPPanel.transform.localPosition = DefaultPosDict["PPPanel"] + (Vector3.up * PP_PANEL_OFFSET);

        iTween.MoveTo(PPPanel, iTween.Hash("position", DefaultPosDict["PPPanel"], "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
        PPPanel.SetActive(true);
    }

    public void HideUI()
    {
        // Slides both panels back to their parked spots over 0.5 s; they stay active.
        iTween.MoveTo(PPPanel, iTween.Hash("position", DefaultPosDict["PPPanel"] + (Vector3.up * PP_PANEL_OFFSET), "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
        iTween.MoveTo(EpPanel.gameObject, iTween.Hash("position", EpPanelOffScreenPosition, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
    }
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
    public void SetHandCount(int num)
    {
        HandCountLabelAlwaysDisp.text = num.ToString();

        // The icon and the label share the colour chosen for this hand size.
        HandCountIconSpriteAlwaysDisp.color = HandCountLabelAlwaysDisp.color = Wizard.Battle.UI.ClassInfomationUIBase.GetHandCardCountColor(num);
    }
    public void SetPp(int num, int max, bool isNewReplayMoveTurn = false)
    {
        PPLabel.text = num.ToString();
        PPMaxLabel.text = max.ToString();
    }
    public void PlayIncreasePpAnimation(int oldPp, int newPp)
    {
    }

    public void SetEp(int evo, int cnt)
    {
        // A positive evo shows that number on the off icon and returns before the pips are
        // touched.
        if (evo > 0)
        {
            EpIcon.spriteName = "battle_icon_evo_off";
            EpLabel.gameObject.SetActive(true);
            EpLabel.text = evo.ToString();
            return;
        }


        // The icon is lit unless the enemy has already evolved with EP this turn.
        if (!_battleMgr.BattleEnemy.IsEpEvolveThisTurn)
        {
            EpIcon.spriteName = "battle_icon_evo_on";
        }
        else
        {
            EpIcon.spriteName = "battle_icon_evo_off";
        }

        EpLabel.gameObject.SetActive(false);

        bool isAnyaHighRankSkinEnemy = (GameMgr.GetIns().GetDataMgr().GetEnemySkinId() == ANYA_HIGH_RANK_SKIN_ID);
        // Visits the first three pips and skips inactive ones, such as the third in the two-pip
        // layout. Normally the first cnt pips light; for the ANYA skin the first EpTotal - cnt
        // stay off, so EpTotal 3 and cnt 1 lights only pip 2, filling from the mirrored end.
        for (int i = 0; i < 3; ++i)
        {
            if (EpList[i] != null && EpList[i].gameObject.activeSelf)
            {
                if (isAnyaHighRankSkinEnemy)
                {
                    EpList[i].spriteName = (i < _battleMgr.BattleEnemy.EpTotal - cnt) ? "battle_icon_evo_off_mini" : "battle_icon_evo_on_mini";
                }
                else
                {
                    EpList[i].spriteName = (i < cnt) ? "battle_icon_evo_on_mini" : "battle_icon_evo_off_mini";
                }
            }
        }
        // With no usable EP the icon is off, whether or not the enemy evolved this turn.
        if (cnt <= 0)
        {
            EpIcon.spriteName = "battle_icon_evo_off";
        }
    }
    public Wizard.Battle.View.Vfx.VfxBase PlayIncreaseMaxEpAnimation(int oldMaxEp, int newMaxEp)
    {
        // The lambda switches to the three-pip layout and negates both x scales once; it runs only
        // when the returned Vfx invokes it, not at this call.
        return Wizard.Battle.View.Vfx.InstantVfx.Create(() =>
            {
                EpPanel.spriteName = GetEvoPanelSprite(false);
                EpIcon.transform.localPosition = new Vector3(8f, -3.6f, 0);
                EpList[0].transform.localPosition = new Vector3(17.1f, -59.2f, 0);
                EpList[1].transform.localPosition = new Vector3(-1.6f, -59.2f, 0);
                EpList[2].transform.localPosition = new Vector3(-20.2f, -59.2f, 0);
                EpList[2].gameObject.SetActive(true);
                EpPanel.transform.localScale = new Vector3(-EpPanel.transform.localScale.x, EpPanel.transform.localScale.y, EpPanel.transform.localScale.z);
                EpIcon.transform.localScale = new Vector3(-EpIcon.transform.localScale.x, EpIcon.transform.localScale.y, EpIcon.transform.localScale.z);
            });
    }

    public Wizard.Battle.View.Vfx.VfxBase PlayIncreaseUsableEpAnimation(int oldUsableEpAmount, int amountOfUsableEpGained, int maxEp)
    {
        return Wizard.Battle.View.Vfx.InstantVfx.Create(() =>
        {
            bool isAnyaHighRankSkinEnemy = (GameMgr.GetIns().GetDataMgr().GetEnemySkinId() == ANYA_HIGH_RANK_SKIN_ID);
            // Plays one effect per newly usable pip; for the ANYA skin index i maps to EpTotal - i
            // - 1, so old 0, gained 2 and EpTotal 3 hit pips 0 and 1 normally but pips 2 and 1 for
            // ANYA.
            for (int i = oldUsableEpAmount; i < oldUsableEpAmount + amountOfUsableEpGained; i++)
            {
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_UI_EP_5, EpList[isAnyaHighRankSkinEnemy ? _battleMgr.BattleEnemy.EpTotal - i - 1 : i].transform.position);
            }
        });
    }

    public Wizard.Battle.View.Vfx.VfxBase PlayDecreaseUsableEpAnimation(int oldUsableEpAmount, int usedEp)
    {
        return Wizard.Battle.View.Vfx.InstantVfx.Create(() =>
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CMN_UI_EP_6, false);

            // Clamped at 0 so usedEp larger than oldUsableEpAmount cannot start below the first
            // pip; old 2 and used 1 plays only on pip 1, which is also pip 1 for ANYA with EpTotal
            // 3.
            int startIndex_d = Mathf.Max(oldUsableEpAmount - usedEp, 0);
            EffectMgr effectMgr = GameMgr.GetIns().GetEffectMgr();
            bool isAnyaHighRankSkinEnemy = (GameMgr.GetIns().GetDataMgr().GetEnemySkinId() == ANYA_HIGH_RANK_SKIN_ID);
            for (int i = startIndex_d; i < oldUsableEpAmount; i++)
            {
                effectMgr.Start(EffectMgr.EffectType.CMN_UI_EP_6, EpList[isAnyaHighRankSkinEnemy ? _battleMgr.BattleEnemy.EpTotal - i - 1 : i].transform.position);
            }
        });
    }

    public void ChangeColor(Color color, float time)
    {
        // Each NGUI tween fades its target to color over time seconds.
        TweenColor.Begin(StatusPanel, time, color);
        TweenColor.Begin(DeckLabel.gameObject, time, color);
        TweenColor.Begin(GraveLabel.gameObject, time, color);
        TweenColor.Begin(DeckIconSprite.gameObject, time, color);
        TweenColor.Begin(GraveIconSprite.gameObject, time, color);
    }
    public Transform GetClassInfoAnchor()
    {
        // Looks up a direct child named "AnchorTR"; Find returns null if there is none.
        return gameObject.transform.Find("AnchorTR");
    }
    public GameObject GetPPPanel()
    {
        return PPPanel;
    }

    public GameObject GetEPIcon()
    {
        return EpIcon.gameObject;
    }

    /// <summary>
    /// Builds names such as "battle_evo_base_02" for the two-pip panel or
    /// "battle_evo_&lt;skinId&gt;_base_01" for a high-rank skin; the first matching skin check
    /// decides the prefix, then "uma_" for 3D skins and "sn_" where IsSnCollabSkin holds.
    /// </summary>
    private string GetEvoPanelSprite(bool isNotEpMax3)
    {
        string evoPanelSpriteHead = "battle_evo_";

        DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
        int skinId = dataMgr.GetEnemySkinId();
        if (dataMgr.IsHighRankSkinEnemy())
        {
            evoPanelSpriteHead += skinId.ToString() + "_";
        }
        else if (dataMgr.Is3DSkin(false))
        {
            evoPanelSpriteHead += "uma_";
        }
        else if (Global.IsSnCollabSkin(skinId))
        {
            evoPanelSpriteHead += "sn_";
        }

        return evoPanelSpriteHead + "base_" + (isNotEpMax3 ? "02" : "01");
    }
}

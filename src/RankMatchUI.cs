/*
 * Drives the matchmaking waiting screen. onOpen picks a Matching subclass from the current battle
 * type, fills the title, format, class level and rank widgets, and queues three textures for async
 * loading. When the textures arrive, it waits for the scene to be ready and then calls
 * StartMatching, which hands the class and deck ids captured in onOpen to the matching instance.
 * onMove then polls that instance, swapping the cancel button for the match label and creating the
 * battle loading overlay once data is ready. onClose releases the textures queued in onOpen.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using FORMAT_TYPE = Wizard.Format;
public class RankMatchUI : UIBase
{
    [SerializeField] UIButton CancelButton;
    [SerializeField] UILabel MatchLabel;

    [SerializeField] UITexture CharacterTex;
    [SerializeField] Wizard.ClassInfoParts _classInfoParts;
    [SerializeField] UITexture RankIconTex;
    [SerializeField] UILabel LevelLabel;
    [SerializeField] UILabel NextExpLabel;
    [SerializeField] UIGauge ExpGage;

    [SerializeField] UILabel TitleLabel;
    [SerializeField] UITable _titleUiTable;
    [SerializeField] UISprite _formatIcon;
    [SerializeField] UISprite _formatIconAtEnd;
    [SerializeField] UILabel _titleWithRankIcon;
    [SerializeField] GameObject _titleRootWithoutRankIcon;
    [SerializeField] GameObject _titleRootWithRankIcon;
    [SerializeField] UILabel _titleFormat;

    [SerializeField] RankMatchUI_RankGage rankGageObj;
    [SerializeField] RankMatchUI_RankUp rankUpObj;
    [SerializeField] UILabel rankUpInfo;

    [SerializeField] UILabel _formatLabel;
    [SerializeField] UILabel _formatLabelForRankUp;

    [SerializeField] UITexture _arcaneBG;
    [SerializeField] GameObject _backGroundWithRank;
    [SerializeField] GameObject _backGroundNotNeedRank;

    /// <summary>
    /// Filled in order from the text keys in onFirstStart; any entries past the number of keys keep
    /// their existing text.
    /// </summary>
    [SerializeField] private UILabel[] Labels;

    /// <summary>
    /// Local position applied to the rank-icon title root in onOpen, only for the Unlimited format
    /// when the text language is Japanese.
    /// </summary>
    static readonly Vector3 ROTATION_TITLE_POSITION = new Vector3(-97.0f, -48.0f, 0.0f);

    /// <summary>
    /// Battle loading overlay that onMove creates once matching data is ready; it stays null until
    /// then.
    /// </summary>
    LoadingInScene m_loading = null;
    /// <summary>
    /// Asset paths queued for loading in onOpen and released as one group in onClose.
    /// </summary>
    List<string> m_LoadList = new List<string>();

    /// <summary>
    /// Matching strategy chosen in onOpen from the battle type; onMove, the cancel handler and
    /// StartMatching all call into it.
    /// </summary>
    Matching _matchingInstance;

    /// <summary>
    /// When true, onFirstStart writes the default format name and icon into the format labels.
    /// onOpen clears it for ColosseumTwoPick and CompetitionTwoPick, which set _titleFormat and
    /// _formatIcon themselves.
    /// </summary>
    bool _isSettingWithDefaultBehaviour = true;

    /* ------------------------------------------------------------------------------------------- */
    public override void onFirstStart()
    {
        base.onFirstStart();

        SystemText st = Data.SystemText;
        string[] textIds = { "Common_0005", "Battle_0205" };
        // Mathf.Min bounds the loop by the shorter array. With one label only the first key is
        // used; with three labels the third keeps its text.
        for (int i = 0; i < Mathf.Min(Labels.Length, textIds.Length); i++)
        {
            Labels[i].text = st.Get(textIds[i]);
        }

        if(_isSettingWithDefaultBehaviour)
        {
            // All three format labels get the same default format name first; the Unlimited branch
            // below then overrides two of them.
            foreach (UILabel label in new UILabel[] { _titleFormat, _formatLabel, _formatLabelForRankUp })
            {
                label.text = FormatBehaviorManager.GetDefaultBehaviour(Data.CurrentFormat).Name;
            }

            // For Unlimited, both format labels switch to a separate text key and rankUpInfo moves
            // to a fixed local position.
            if (Data.CurrentFormat == FORMAT_TYPE.UNLIMITED)
            {
                _formatLabelForRankUp.text = Data.SystemText.Get("Common_0187");
                _formatLabel.text = Data.SystemText.Get("Common_0187");
                rankUpInfo.transform.localPosition = new Vector3(-15.0f, -129.0f, 0.0f);
            }
            _formatIcon.spriteName = FormatBehaviorManager.GetDefaultBehaviour(Data.CurrentFormat).SmallIconSpriteName;
        }

        UIManager.GetInstance().ShowFooterMenu(false);
    }

    public override void onMove()
    {
        base.onMove();

        // Nothing is polled until onOpen has assigned a matching instance.
        if (_matchingInstance != null)
        {
            // Advances offline matching on each onMove call before the ready state is read.
            _matchingInstance.UpdateOffLineMatching();

            bool readyColosseumMatching = _matchingInstance.GetMatchingDataReady();

            // The cancel button is only toggled for matching types that display one; once data is
            // ready it is hidden and the match label is shown instead.
            if (_matchingInstance.isDisplayCancelButton)
            {
                CancelButton.gameObject.SetActive(readyColosseumMatching == false);
            }
            MatchLabel.gameObject.SetActive(readyColosseumMatching == true);

            // The null check keeps the battle loading overlay to a single creation, even though
            // every later onMove still sees the ready state.
            if (readyColosseumMatching && m_loading == null)
            {
                m_loading = UIManager.GetInstance().createInSceneLoadingBattle(false, false);
            }
        }
    }

    protected override void onOpen()
    {
        /* ------------------------------------------------------------------------------ */
        if (GameMgr.GetIns().GetDataMgr().IsFormatEnableBattleType() == true)
        {
            // Rank info is looked up for the current format and the user's current rank in it; its
            // match_count and necessary_win fill the two placeholders of the rank-up text.
            RankInfo rankInfo = Data.Load.data.GetRankInfo(Data.CurrentFormat, PlayerStaticData.UserRankCurrentFormat());
            rankUpInfo.text = Data.SystemText.Get("Battle_0415", new string[] { rankInfo.match_count.ToString(), rankInfo.necessary_win.ToString() });
        }
        /* ------------------------------------------------------------------------------ */

        CancelButton.gameObject.SetActive(true);
        // The match label starts hidden; onMove shows it once matching data is ready.
        MatchLabel.gameObject.SetActive(false);

        // ユーザクラスとデッキIDを取得
        int nowClassId = GameMgr.GetIns().GetDataMgr().GetPlayerClassId();
        int seldeckId = GameMgr.GetIns().GetDataMgr().GetSelectDeckId();
        // The battle type is read once here and reused by both switches below.
        DataMgr.BattleType battleType = GameMgr.GetIns().GetDataMgr().m_BattleType;

        // Each battle type maps to one Matching subclass. The five colosseum types share
        // Matching_Colosseum and the two competition types share Matching_Competition. A type not
        // listed leaves _matchingInstance as it was.
        switch (battleType)
        {
            case DataMgr.BattleType.FreeBattle: _matchingInstance = new Matching_Free();    break;
            case DataMgr.BattleType.RankBattle: _matchingInstance = new Matching_RankMatch(); break;

            case DataMgr.BattleType.ColosseumNormal:
            case DataMgr.BattleType.ColosseumTwoPick:
            case DataMgr.BattleType.ColosseumAvatar:
            case DataMgr.BattleType.ColosseumHof:
            case DataMgr.BattleType.ColosseumWindFall:
                _matchingInstance = new Matching_Colosseum(); break;

            case DataMgr.BattleType.TwoPick: _matchingInstance = new Matching_TwoPick(); break;
            case DataMgr.BattleType.Sealed: _matchingInstance = new Matching_Sealed(); break;

            case DataMgr.BattleType.CompetitionNormal:
            case DataMgr.BattleType.CompetitionTwoPick:
                _matchingInstance = new Matching_Competition(); break;
        }

        base.onOpen();

        /* ------------------------------------------------------------------------------ */

        //キャラテクスチャ登録
        _classInfoParts.InitByCharaPrm(GameMgr.GetIns().GetDataMgr().GetPlayerCharaData(), -1);

        Cute.ResourcesManager resMgr = Cute.Toolbox.ResourcesManager;

        // The skin id is formatted with two digits to build the asset path, so 7 becomes "07" and
        // 12 stays "12".
        int SkinId = GameMgr.GetIns().GetDataMgr().GetPlayerSkinId();
        // Paths built with false are queued for group loading; the callback rebuilds the same
        // paths with true to fetch the loaded objects.
        m_LoadList.Add(resMgr.GetAssetTypePath(SkinId.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, false));
        m_LoadList.Add(resMgr.GetAssetTypePath(GameMgr.GetIns().GetDataMgr().GetPlayerClassId().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaIconLevel, false));
        m_LoadList.Add(resMgr.GetAssetTypePath("arcane_01", Cute.ResourcesManager.AssetLoadPathType.Background, false));



        // Textures are assigned only after the whole group finishes, and matching starts only
        // after that and the scene-ready callback. StartMatching therefore runs after the
        // character, rank icon and background textures have been assigned.
        StartCoroutine(resMgr.LoadAssetGroupAsync(m_LoadList, delegate {
            Texture2D skinTexture = resMgr.LoadObject(
                resMgr.GetAssetTypePath(SkinId.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, true),
                true) as Texture2D;
            CharacterTex.mainTexture = skinTexture;
            RankIconTex.mainTexture = resMgr.LoadObject(
                resMgr.GetAssetTypePath(GameMgr.GetIns().GetDataMgr().GetPlayerClassId().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaIconLevel, true),
                                                         true) as Texture2D;
            _arcaneBG.mainTexture = resMgr.LoadObject(
                resMgr.GetAssetTypePath("arcane_01", Cute.ResourcesManager.AssetLoadPathType.Background, true),
                true) as Texture2D;
            CharacterTex.gameObject.SetActive(false);
            CharacterTex.gameObject.SetActive(true);
            // nowClassId and seldeckId are the values captured when onOpen ran, not re-read when
            // matching starts.
            UIManager.GetInstance().OnReadyViewScene(true,
                                                     () => StartMatching(nowClassId, seldeckId));
        }, true));

        // 閉じるボタンのデリゲート登録	
        CancelButton.onClick.Clear();	
        // Clearing first keeps a single cancel handler even if onOpen runs again. The handler
        // plays the cancel sound and asks the matching instance to quit.
        CancelButton.onClick.Add(new EventDelegate(delegate ()	
        {	
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL_TRANS, false);	
            _matchingInstance.QuitMatching(true);  // マッチング終了	
        }));

        // Overrides the earlier SetActive(true), so the button shows only for matching types that
        // display it.
        CancelButton.gameObject.SetActive(_matchingInstance.isDisplayCancelButton);

        // Class level, experience to the next level and the gauge ratio come from the experience
        // data for the player's class.
        CharacterExps ce = CharacterExps.GetClassCharacterExps(nowClassId);
        NextExpLabel.text = ce.ExpRequiredInLvUp.ToString();
        LevelLabel.text = ce.ClassLv.ToString();
        ExpGage.Value = ce.ExpRatioInCurrentLv;

        // Both rank widgets and the end format icon start hidden. The battle-type switch below
        // turns on at most one rank widget and possibly the end icon.
        rankGageObj.gameObject.SetActive(false);
        rankUpObj.gameObject.SetActive(false);
        _formatIconAtEnd.gameObject.SetActive(false);

        // Only RankBattle uses the rank background; every other type uses the background without
        // rank.
        if (GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.RankBattle)
        {
            _backGroundWithRank.SetActive(true);
            _backGroundNotNeedRank.SetActive(false);
        }
        else
        {
            _backGroundWithRank.SetActive(false);
            _backGroundNotNeedRank.SetActive(true);
        }

        // Decides which title root is shown: the one with the rank icon by default, and the plain
        // TitleLabel root for ColosseumHof, ColosseumWindFall, TwoPick and Sealed.
        bool isSettingWithRankIcon = true;
        SystemText st = Data.SystemText;
        switch(battleType)
        {
            // For free and rank battles the title key depends on whether the format is Unlimited,
            // and both title variants are filled.
            case DataMgr.BattleType.FreeBattle:
                TitleLabel.text = st.Get(Data.CurrentFormat == FORMAT_TYPE.UNLIMITED ? "BattleLog_0128" : "BattleLog_0129");
                _titleWithRankIcon.text = st.Get("MyPage_0010");
                break;
            case DataMgr.BattleType.RankBattle:
                TitleLabel.text = st.Get(Data.CurrentFormat == FORMAT_TYPE.UNLIMITED ? "BattleLog_0130" : "BattleLog_0131");
                _titleWithRankIcon.text = st.Get("MyPage_0011");
                // During promotion the rank-up chart is shown; otherwise the rank gauge is shown.
                if (PlayerStaticData.UserPromotionFlag == true)
                {
                    rankUpObj.gameObject.SetActive(true);
                    rankUpObj.UpdateStatusWithLoad();
                }
                else
                {
                    rankGageObj.gameObject.SetActive(true);
                    rankGageObj.UpdateStatusWithLoad();
                }
                break;
            case DataMgr.BattleType.ColosseumNormal:
            case DataMgr.BattleType.ColosseumAvatar:
                _titleWithRankIcon.text = st.Get("Colosseum_0001");
                break;
            case DataMgr.BattleType.ColosseumHof:
                TitleLabel.text = st.Get("Colosseum_0001");
                isSettingWithRankIcon = false;
                break;
            case DataMgr.BattleType.ColosseumWindFall:
                TitleLabel.text = st.Get("Colosseum_0118");
                isSettingWithRankIcon = false;
                break;

            // The format name comes from the two-pick format: Chaos and Cube have their own keys,
            // and any other format falls to a third key.
            case DataMgr.BattleType.ColosseumTwoPick:
                _isSettingWithDefaultBehaviour = false;
                if (GameMgr.GetIns().GetDataMgr().TwoPickFormat == TwoPickFormat.Chaos)
                {
                    _titleFormat.text = st.Get("Chaos_FormatName");
                }
                else if (GameMgr.GetIns().GetDataMgr().TwoPickFormat == TwoPickFormat.Cube)
                {
                    _titleFormat.text = st.Get("Colosseum_0105");
                }
                else
                {
                    _titleFormat.text = st.Get("Colosseum_0121");
                }
                _titleWithRankIcon.text = st.Get("Colosseum_0001");
                _formatIcon.spriteName = "icon_2pick";
                break;
            case DataMgr.BattleType.TwoPick:
                // For Cube and Chaos, the end icon shows only when the selected two-pick format
                // matches the format in the arena challenge data; any other format always shows
                // it.
                switch (GameMgr.GetIns().GetDataMgr().TwoPickFormat)
                {
                    case TwoPickFormat.Cube:
                        TitleLabel.text = st.Get("Colosseum_0105");
                        _formatIconAtEnd.spriteName = "icon_2pick";
                        _formatIconAtEnd.gameObject.SetActive(GameMgr.GetIns().GetDataMgr().TwoPickFormat == Data.ArenaData.TwoPickData.ChallengeData.TwoPickFormat);
                        break;
                    case TwoPickFormat.Chaos:
                        TitleLabel.text = st.Get("Chaos_FormatName");
                        _formatIconAtEnd.spriteName = "icon_2pick";
                        _formatIconAtEnd.gameObject.SetActive(GameMgr.GetIns().GetDataMgr().TwoPickFormat == Data.ArenaData.TwoPickData.ChallengeData.TwoPickFormat);
                        break;
                    default:
                        TitleLabel.text = st.Get("Battle_0004");
                        _formatIconAtEnd.spriteName = "icon_2pick";
                        _formatIconAtEnd.gameObject.SetActive(true);
                        break;
                }
                isSettingWithRankIcon = false;
                break;
            case DataMgr.BattleType.Sealed:
                TitleLabel.text = st.Get("BattleName_Sealed");
                _formatIconAtEnd.spriteName = "icon_sealed_s";
                _formatIconAtEnd.gameObject.SetActive(true);
                isSettingWithRankIcon = false;
                break;
            case DataMgr.BattleType.CompetitionNormal:
                TitleLabel.text = st.Get(Data.CurrentFormat == FORMAT_TYPE.UNLIMITED ? "Competition_0031" : "Competition_0032");
                _titleWithRankIcon.text = st.Get("Competition_0006");
                break;
            case DataMgr.BattleType.CompetitionTwoPick:
                _isSettingWithDefaultBehaviour = false;
                _titleWithRankIcon.text = st.Get("Competition_0006");
                _titleFormat.text = st.Get("Battle_0004");
                _formatIcon.spriteName = "icon_2pick";
                break;
        }

        // The move applies only when the rank-icon title is used, the format is Unlimited and the
        // text language is Japanese; otherwise the root keeps its position.
        if (isSettingWithRankIcon)
        {
            if (Data.CurrentFormat == FORMAT_TYPE.UNLIMITED)
            {
                if (Global.LANG_TYPE.Jpn.ToString() == Cute.CustomPreference.GetTextLanguage())
                {
                    _titleRootWithRankIcon.transform.localPosition = ROTATION_TITLE_POSITION;
                }
            }
        }
        // Exactly one title root is active, and Reposition re-lays the table after the switch.
        _titleRootWithoutRankIcon.gameObject.SetActive(!isSettingWithRankIcon);
        _titleRootWithRankIcon.gameObject.SetActive(isSettingWithRankIcon);
        _titleUiTable.Reposition();
    }
    protected override void onClose()
    {
        // Releases the group of textures queued in onOpen.
        Cute.Toolbox.ResourcesManager.RemoveAssetGroup(m_LoadList);
    }

    private void StartMatching(int nowClassId, int seldeckId)
    {
        // モード別のマッチング開始
        UIManager.GetInstance().createInSceneLoadingMatching(true, true);
        // Swaps the in-scene loading for the matching loading before the matching instance is set
        // up with the class and deck ids.
        UIManager.GetInstance().closeInSceneLoading(true);

        _matchingInstance.FirstSetting(nowClassId, seldeckId);
    }
}

/*
 * Builds the option settings window and keeps each setting in step with where it is stored. On
 * Create it fills four category panels (sound and display, battle, stage, other) with toggle,
 * select and button items. The current UI scene decides which items are built and which set of tab
 * buttons is shown. Each item takes its start value from PlayerPrefsWrapper, the loaded user
 * config or the screen, and its change callback writes the new value back; some callbacks also
 * apply it at once to the window, the input manager or a running battle. Mouse shortcut choices
 * are held in lazily cached static properties and are checked against each other, so the
 * detail-panel button never shares a mouse button with the play or evolution shortcut. Invitation
 * flags are only written to the user config while the window is open, and OnDestroy sends them to
 * the server when they differ from the values captured at the end of Create.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RedShell;
using static Cute.Toolbox;
using Wizard.Dialog.Setting;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.View;
// using Wizard.Battle.Scene; (no such namespace; nothing here used it)
using DG.Tweening;
using System;
using Wizard;
// using Wizard.Battle.Model; (no such namespace; nothing here used it)

namespace Wizard
{
    //オプション設定ウィンドウ
    public class OptionSettingWindow : SettingBase
    {
        //ゲーム内共通設定
        [SerializeField] private GameObject _soundVisualRoot;

        //バトル内設定
        [SerializeField] private GameObject _battleRoot;

        //ステージ設定
        [SerializeField] private GameObject _stageRoot; 

        //その他の設定
        [SerializeField] private GameObject _otherRoot;

        /// <summary>
        /// Tab buttons used when the current scene is Battle. The scene-dependent button properties
        /// below choose between this set, the Room set and the default set. Battle has no Other
        /// button of its own.
        /// </summary>
        [SerializeField] private UIButton _buttonSoundVisualForBattleScene;
        [SerializeField] private UIButton _buttonBattleForBattleScene;

        /// <summary>
        /// Tab buttons for the Room scene. This set has an Other button but no Stage button.
        /// </summary>
        [SerializeField] private UIButton _buttonSoundVisualForRoomScene;
        [SerializeField] private UIButton _buttonBattleForRoomScene;
        [SerializeField] private UIButton _buttonOtherForRoomScene;

        /// <summary>
        /// Default tab set, used in every scene other than Battle or Room. _buttonStage is the only
        /// stage tab in any scene, and _buttonOther is also what OtherButton returns in the Battle
        /// scene.
        /// </summary>
        [SerializeField] private UIButton _buttonSoundVisual;
        [SerializeField] private UIButton _buttonBattle;
        [SerializeField] private UIButton _buttonStage;
        [SerializeField] private UIButton _buttonOther;

        /// <summary>
        /// Parent objects of the three tab sets. Create activates exactly one of them, using the
        /// same scene test as the button properties, so the tabs that get listeners are the tabs on
        /// screen.
        /// </summary>
        [SerializeField] private GameObject _battleSceneRoot;
        [SerializeField] private GameObject _normalSceneRoot;
        [SerializeField] private GameObject _roomSceneRoot;

        /// <summary>
        /// Prefab that CreateStageChoiceWindow clones each time the stage selection button is
        /// pressed.
        /// </summary>
        [SerializeField]
        BattleStageChoiceWindow _activeStageSelectWindow;

        /// <summary>
        /// Each category owns one root panel and one tab button. ChangeCategory shows only the root
        /// of the chosen category and switches the tab sprites to match.
        /// </summary>
        enum Category
        {
            SOUND_VISUAL,
            BATTLE,
            STAGE,
            OTHER,
        }

        /// <summary>
        /// Holds the enum default, SOUND_VISUAL, until the first ChangeCategory call.
        /// ChangeCategory compares against it so that pressing the tab that is already open plays
        /// no sound.
        /// </summary>
        Category _currentCategory;

        /// <summary>
        /// Entries use the form "width×height" and are split on the multiplication sign '×', not
        /// the letter x. New entries must use the same character or int.Parse fails.
        /// CreateSelectResolution also treats the first entry as the smallest size limit, so it
        /// should stay the smallest.
        /// </summary>
        private readonly List<string> _resolutions = new List<string>()
        {
            "1024×768",
            "1280×720",
            "1280×800",
            "1280×960",
            "1360×768",
            "1600×900",
            "1600×1200",
            "1680×1050",
            "1920×1080",
            "1920×1200",
            "2560×1440",
            "3840×2160",
        };
        const int RES_MAX_WIDTH = 3840;
        /// <summary>
        /// These are read from Screen when the instance is created. CreateSelectResolution resets
        /// them to the real screen size, and every resolution change overwrites them.
        /// </summary>
        private float _wantedScreenWidth = Screen.width;
        private float _wantedScreenHeight = Screen.height;

        /// <summary>
        /// Text keys that SetShortcut turns into labels through Data.SystemText.Get. Each key's
        /// position is the Shortcut value it stands for, in the order Off, RightClick, DoubleClick,
        /// MiddleClick, so reordering the list changes the meaning of stored values.
        /// </summary>
        private List<string> _mouseShortcuts = new List<string>()
        {
            "OtherConfig_0042",
            "OtherConfig_0043",
            "OtherConfig_0044",
            "OtherConfig_0052",
        };

        /// <summary>
        /// Labels for the detail-panel select, with the same index rule against ShortcutDetail:
        /// positions 0 to 3 match RightClick, MiddleClick, LongPress and Auto. SetShortcutDetail
        /// takes the last position as Auto, so Auto must stay last.
        /// </summary>
        private List<string> _mouseShortcutsDetail = new List<string>()
        {
            "OtherConfig_0043",
            "OtherConfig_0052",
            "OtherConfig_0053",
            "OtherConfig_0054",
        };

        /// <summary>
        /// Static so that the static GetBattleDetailPanelSizePercent can read it. The stored
        /// preference is an index into this list, for example 2 selects "80%". Every entry must end
        /// in exactly one '%' character, which GetBattleDetailPanelSizePercent removes before
        /// parsing.
        /// </summary>
        private static List<string> _battleDetailSizes = new List<string>()
        {
            "100%",
            "90%",
            "80%",
            "70%",
            "60%",
            "50%"
        };


        // マウス設定
        public enum Shortcut
        {
            /// <summary>
            /// These numbers are used both as indices into _mouseShortcuts and as the int written
            /// to preferences.
            /// </summary>
            Off = 0,            //なし
            RightClick = 1,     //右クリック
            DoubleClick = 2,    //ダブルクリック
            MiddleClick = 3,    //中クリック
        }

        /// <summary>
        /// Lazy static cache. The first read loads the stored int from PlayerPrefsWrapper and casts
        /// it to Shortcut, and later reads return _shortcutPlay. The private setter writes the
        /// preference first and then the cache, so the two stay equal. Because the cache is static,
        /// it is shared by every instance and outlives this window.
        /// </summary>
        public static OptionSettingWindow.Shortcut ShortcutPlay
        {
            get
            {
                if( !_shortcutPlay.HasValue )
                {
                    _shortcutPlay = (OptionSettingWindow.Shortcut)PlayerPrefsWrapper.GetValue( PlayerPrefsWrapper.MOUSE_SHORTCUT_PLAY );
                }
                return _shortcutPlay.Value;
            }
            private set
            {
                PlayerPrefsWrapper.SetValue( PlayerPrefsWrapper.MOUSE_SHORTCUT_PLAY, (int)value );
                _shortcutPlay = value;
            }
        }

        /// <summary>
        /// Same caching scheme as ShortcutPlay, backed by the MOUSE_SHORTCUT_EVOLUTION preference.
        /// </summary>
        public static OptionSettingWindow.Shortcut ShortcutEvolution
        {
            get
            {
                if( !_shortcutEvolution.HasValue )
                {
                    _shortcutEvolution = (OptionSettingWindow.Shortcut)PlayerPrefsWrapper.GetValue( PlayerPrefsWrapper.MOUSE_SHORTCUT_EVOLUTION );
                }
                return _shortcutEvolution.Value;
            }
            private set
            {
                PlayerPrefsWrapper.SetValue( PlayerPrefsWrapper.MOUSE_SHORTCUT_EVOLUTION, (int)value );
                _shortcutEvolution = value;
            }
        }

        /// <summary>
        /// Numbered differently from Shortcut: RightClick is 0 here but 1 there. Clashes between
        /// the two enums are therefore checked by enum member, not by number.
        /// </summary>
        public enum ShortcutDetail
        {
            RightClick = 0,     //右クリック
            MiddleClick = 1,    //中クリック
            LongPress = 2,      //長押し
            Auto = 3,           //自動設定
            DoubleClick = 4,    //ダブルクリック
        }

        /// <summary>
        /// Same lazy cache and write-through setter as ShortcutPlay, backed by
        /// MOUSE_SHORTCUT_DETAIL.
        /// </summary>
        public static OptionSettingWindow.ShortcutDetail ShortcutDetailPanel
        {
            get
            {
                if( !_shortcutDetail.HasValue )
                {
                    _shortcutDetail = (OptionSettingWindow.ShortcutDetail)PlayerPrefsWrapper.GetValue( PlayerPrefsWrapper.MOUSE_SHORTCUT_DETAIL );
                }
                return _shortcutDetail.Value;
            }
            private set
            {
                PlayerPrefsWrapper.SetValue( PlayerPrefsWrapper.MOUSE_SHORTCUT_DETAIL, (int)value );
                _shortcutDetail = value;
            }
        }

        /// <summary>
        /// Null means the value has not been loaded yet. Any assignment through a property setter
        /// also fills these.
        /// </summary>
        static Shortcut? _shortcutPlay = null;
        static Shortcut? _shortcutEvolution = null;
        static ShortcutDetail? _shortcutDetail = null;

        /// <summary>
        /// Snapshot of the four invitation flags, taken at the end of Create. OnDestroy compares
        /// them with the user config to decide whether a server update is needed.
        /// </summary>
        private bool _startInvitationFriendRoom;
        private bool _startInvitationInBattle;
        private bool _startInvitationInOffline;
        private bool _startReceivedFriendApply;

        /// <summary>
        /// Returns the battle tab for the current scene: the Battle-scene button, the Room-scene
        /// button, or the default button in any other scene. Create and ChangeCategory both go
        /// through this property, so the listener and the sprite change land on the same button.
        /// </summary>
        private UIButton BattleButton
        {
            get
            {
                if (UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Battle)
                    return _buttonBattleForBattleScene;
                else if (UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Room)
                    return _buttonBattleForRoomScene;

                return _buttonBattle;
            }
        }

        /// <summary>
        /// A single stage tab serves every scene.
        /// </summary>
        private UIButton StageButton
        {
            get
            {
                return _buttonStage;
            }
        }

        /// <summary>
        /// Same scene choice as BattleButton, applied to the sound and display tab.
        /// </summary>
        private UIButton SoundVisualButton
        {
            get
            {
                if (UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Battle)
                    return _buttonSoundVisualForBattleScene;
                else if (UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Room)
                    return _buttonSoundVisualForRoomScene;

                return _buttonSoundVisual;
            }
        }

        /// <summary>
        /// Only Room has its own Other tab. Battle and every other scene use the default
        /// _buttonOther.
        /// </summary>
        private UIButton OtherButton
        {
            get
            {
                if (UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Room)
                    return _buttonOtherForRoomScene;

                return _buttonOther;
            }
        }

        public override void Create()
        {
            base.Create();

            // Fills every category root before any of them is shown. CreateStageItem also relies
            // on its three items existing before it refreshes their looks.
            CreateSoundItem();
            CreateBattleItem();
            CreateStageItem();
            CreateOtherItem();

            // Opens on the sound and display tab without the toggle sound, and sets every tab
            // sprite to its on or off form.
            ChangeCategory(Category.SOUND_VISUAL, false);

            // Listeners are attached to whichever buttons the scene properties return, so only the
            // visible tab set receives them.
            SoundVisualButton.onClick.Add(new EventDelegate(() => { ChangeCategory(Category.SOUND_VISUAL, true); }));
            BattleButton.onClick.Add(new EventDelegate(() => { ChangeCategory(Category.BATTLE, true); }));
            StageButton.onClick.Add(new EventDelegate(() => { ChangeCategory(Category.STAGE, true); }));
            OtherButton.onClick.Add(new EventDelegate(() => { ChangeCategory(Category.OTHER, true); }));

            bool isBattleScene = UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Battle;
            // All three roots are hidden first, so exactly one stays active after the scene test
            // below.
            _battleSceneRoot.SetActive(false);
            _normalSceneRoot.SetActive(false);
            _roomSceneRoot.SetActive(false);
            if (isBattleScene)
            {
                _battleSceneRoot.SetActive(true);
            }
            else if(UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Room)
            {
                _roomSceneRoot.SetActive(true);
            }
            else
            {
                _normalSceneRoot.SetActive(true);
            }

            // Captured after the items are built. The invitation toggles change only the user
            // config, and OnDestroy uses these copies to tell whether anything changed.
            _startInvitationFriendRoom      = Data.Load.data._userConfig.ReceivedInvite;
            _startInvitationInBattle        = Data.Load.data._userConfig.ReceivedInviteInBattle;
            _startInvitationInOffline       = Data.Load.data._userConfig.ReceivedInviteInOffline;
            _startReceivedFriendApply       = Data.Load.data._userConfig.ReceivedFriendApply;
        }

        private void CreateSoundItem()
        {
            // Calls the overload that takes a root first, then appends the display items under
            // _soundVisualRoot in the order shown.
            CreateSoundItem(_soundVisualRoot);
            CreateToggle_PlayMusicInBackground(true);
            CreateSelectResolution(true);
            CreateToggle_Fullscreen(true);
            CreateSelect_Fps(true);
            bool _oldMovieSetup = false;
            CreateToggle_MovieSubtitles(_oldMovieSetup, _soundVisualRoot);
        }

        private void CreateBattleItem()
        {
            // True in every scene except Battle, despite its name. It gates the foil animation,
            // default skin, Wss and Ipv6 items and the room-rule avatar case.
            bool showBattleOnly = UIManager.GetInstance().GetCurrentScene() != UIManager.ViewScene.Battle;
            // True only in the Battle scene.
            bool notForRankMatch = !showBattleOnly;
            // Used with showBattleOnly so the network toggles skip Room as well as Battle.
            bool showRoomScene = UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Room;

            CreateBattleDetailPanelSize(true);
            CreateToggleBattleLightEffect(true);
            if (showBattleOnly)
            {
                CreateToggle_FoilCardAnimation(true);
            }
            CreateToggle_LeaderAnimation(true);
            if (showBattleOnly)
            {
                CreateToggle_OpponentShowDefaultSkin(true);
            }
            CreateToggle_TurnEndConfirm(true);
            // The avatar turn-end confirmation appears in two cases: in a battle whose current
            // format is Avatar, or outside battle when the room rules list Avatar among the normal
            // formats.
            bool isAvailableAvatarRule = Data.MyPageNotifications.data.RoomRule.NormalRuleFormatList.Contains(Format.Avatar);
            if ((Data.CurrentFormat == Format.Avatar && notForRankMatch) ||
                (isAvailableAvatarRule && showBattleOnly))
            {
                CreateToggle_TurnEndWithoutUsingHeroSkillConfirm(true);
            }
            CreateToggle_EvolveConfirm(true);
            CreateToggle_FusionCardPlayConfirm(true);
            CreateToggle_FixedUseCostInfo(true);
            CreateToggle_ShowSideLog(true);
            CreateToggle_OpponentMessageDisplay(true);
            // Network transport toggles appear only in scenes that are neither Battle nor Room.
            if (showBattleOnly && !showRoomScene)
            {
                CreateToggle_Wss(true);
                CreateToggle_Ipv6(true);
            }

            // The mouse control toggle is created before the three shortcut selects. Its callback
            // looks them up by ID, and the play and evolution callbacks look up the detail select,
            // so all three must exist before the user can change anything.
            CreateMouseControl(true);
            // The three shortcut selects are built without separator lines, unlike the items above
            // them.
            CreateMouseShortcutPlay(false);
            CreateMouseShortcutEvolution(false);
            CreateMouseShortcutDetail(false);

            // The prediction icon toggle is built only while the prediction feature flag is on.
            if (Prediction._isFeatureEnabled == true)
            {
                CreateToggle_PredictionIconDisplay(true);
            }
        }

        private void CreateStageItem()
        {
            CreateToggleUseSimpleRoom(true);
            CreateToggle_UseStageSwitch(true);
            CreateButtonBattleStageSelect(true);

            // Runs only after all three stage items exist, because it looks up the stage-select
            // toggle and button by ID and calls methods on what it finds.
            UpdateStageSettingView();

        }



        private ItemToggle CreateToggleUseSimpleRoom(bool isDispSeparatorLine ) 
        {
            SystemText systemText   = Data.SystemText;
            ItemToggle item         = CreateToggle( ID.SIMPLE_STAGE, isDispSeparatorLine, _stageRoot );

            item.SetTitleLabel( systemText.Get("OtherConfig_0022") );

            // The start value comes from the SIMPLE_STAGE preference.
            item.SetValue( PlayerPrefsWrapper.GetBool( PlayerPrefsWrapper.SIMPLE_STAGE ), true );

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        // Saves first and then refreshes, so UpdateStageSettingView reads the new
                        // toggle state when it dims or greys the dependent stage controls.
                        PlayerPrefsWrapper.SetBool( PlayerPrefsWrapper.SIMPLE_STAGE, item.GetValue() );

                        UpdateStageSettingView();
                    }
                )
            );
            
            return item;
        }


        private ItemToggle CreateToggle_UseStageSwitch(bool isDispSeparatorLine)
        {
            SystemText systemText   = Data.SystemText;
            ItemToggle item         = CreateToggle(ID.USE_STAGE_SELECT, isDispSeparatorLine, _stageRoot);

            item.SetTitleLabel(systemText.Get("OtherConfig_0078"));

            // The start value is read from the USE_OFF_STAGE preference, and the callback writes
            // the toggle value back to it unchanged.
            item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.USE_OFF_STAGE), true);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.USE_OFF_STAGE, item.GetValue());

                        // The select button is greyed when this toggle is off or when simple stage
                        // is on. For example, simple stage off with this toggle on gives sw false,
                        // and the button stays active. This applies the same button rule as
                        // UpdateStageSettingView.
                        bool sw = !item.GetValue();
                        if (((ItemToggle)FindItem(ID.SIMPLE_STAGE)).GetValue())
                            sw = true;

                        ((ItemButton)FindItem(ID.STAGE_SELECT)).SetToGrey(sw);
                    }
                )
            );

            return item;

        }

        ItemButton CreateButtonBattleStageSelect(bool isDispSeparatorLine)
        {
            ItemButton item = CreateButton(ID.STAGE_SELECT, isDispSeparatorLine, _stageRoot);
            
            // The off sprite is shown normally and the on sprite while pressed.
            item.SetSpriteName("btn_common_02_m_off", true, true);
            item.SetSpriteNameOnPress("btn_common_02_m_on");

            // The label sits slightly left of centre and the button sprite toward the right of the
            // row. The sub label set below sits further left, at -180.
            const float STAGE_SELECT_LABEL_POSITION_X = -5.0f;
            const float STAGE_SELECT_SPRITE_POSITION_X = 205.0f;
            item.SetLabelPos( new Vector3(STAGE_SELECT_LABEL_POSITION_X, 0.0f, 0.0f) );
            item.SetSpritePos( new Vector3(STAGE_SELECT_SPRITE_POSITION_X, 0.0f, 0.0f) );

            SystemText systemText = Data.SystemText;
            // The button text is the same string that titles the stage choice dialog.
            item.SetValue(systemText.Get("Dia_StageChoice_001"));

            //サブラベル
            item.SetSubLabelPos(new Vector3(-180.0f, 0.0f, 0.0f));
            item.SetSubLabelText(systemText.Get("OtherConfig_0075"));

            item.AddChangeCallback(
                    new EventDelegate.Callback(
                        delegate ()
                        {
                            // Each press plays the decide sound and builds a fresh stage choice
                            // window.
                            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
                            CreateStageChoiceWindow();
                        })
                );

            return item;
        }

        private void UpdateStageSettingView()
        {
            // Does nothing if the simple-stage toggle has not been created yet.
            ItemToggle ity = FindItem(ID.SIMPLE_STAGE) as ItemToggle;
            if (ity != null)
            {
                // With simple stage on, the stage-select toggle's label and switch are dimmed. The
                // button is greyed unless simple stage is off and stage select is on. For example,
                // simple off with select off forces sw to true and greys the button.
                bool sw = ity.GetValue();
                var itym = FindItem(ID.USE_STAGE_SELECT) as ItemToggle;
                itym.SetLabelLooks(!sw);
                itym.SetToggleLooks(!sw);

                if(!itym.GetValue())
                    sw = true;

                ((ItemButton)FindItem(ID.STAGE_SELECT)).SetToGrey(sw);
            }
        }

        private void CreateStageChoiceWindow()
        {
            // A new clone is made on each press. Its resources load in a coroutine run by this
            // window, and the dialog is built only in the load callback.
            var stageChoice = UnityEngine.Object.Instantiate(_activeStageSelectWindow);

           StartCoroutine(
                stageChoice.LoadResource(
                    delegate ()
                    {
                        SystemText systemText = Data.SystemText;
                        // The dialog is created with the UI manager's close-style constructor and
                        // set to XL size to hold the stage list.
                        DialogBase stageSelectDialog = UIManager.GetInstance().CreateDialogClose(false, false);
                        stageSelectDialog.SetSize(DialogBase.Size.XL);

                        bool isAllOff = false;
                        // Subscribed before Initialize, so a notice raised during setup already
                        // reaches the dialog. When every stage is switched off, the first dialog
                        // button is disabled.
                        stageChoice.OnAllOff += delegate (bool alloff)
                        {
                            isAllOff = alloff;
                            stageSelectDialog.SetButtonDisable((alloff), false, false, false);
                        };

                        stageChoice.Initialize();
                        // The loaded stage choice object becomes the dialog's content.
                        stageSelectDialog.SetObj(stageChoice.gameObject);

                        stageSelectDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
                        stageSelectDialog.SetTitleLabel(systemText.Get("Dia_StageChoice_001"));

                        // The option dialog and its back view are hidden while the stage dialog is
                        // open. OnClose shows them again. _dialogObject comes from the base class.
                        _dialogObject.gameObject.SetActive(false);
                        _dialogObject.backView.SetActive(false);

                        stageSelectDialog.onPushButton1 += () => {
                            // Settings are saved only from the first button's handler.
                            stageChoice.SaveSetting();
                        };

                        stageSelectDialog.OnClose += () => {
                            _dialogObject.gameObject.SetActive(true);
                            _dialogObject.backView.SetActive(true);
                        };

                    }
                 ));
        }

        private ItemToggle CreateToggle_UseCollaborationSound(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            // Plain persisted toggle on the stage root, stored under COLLABORATION_SOUND. Nothing
            // else in this window reacts to it.
            ItemToggle item = CreateToggle(ID.COLLABORATION_SOUND, isDispSeparatorLine, _stageRoot);

            item.SetTitleLabel(systemText.Get("OtherConfig_0077"));

            item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.COLLABORATION_SOUND), true);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.COLLABORATION_SOUND, item.GetValue());
                    }
                )
            );

            return item;

        }



        private void CreateOtherItem()
        {
            bool showBattleOnly = UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Battle;
            var showRoomOnly = UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Room;

            // The purchase alert appears only outside both Battle and Room.
            if (!showBattleOnly && !showRoomOnly)
            {
                CreateToggle_PurchaseAlert(true);
            }

            // Invitation and friend request toggles appear in every scene except Battle. The
            // friend room toggle is built before the in-battle one.
            if (!showBattleOnly)
            {
                CreateToggle_InvitationFriendRoom(true);
                CreateToggle_InvitationInBattle(true);

                CreateToggleReceivedFriendApply(true);
            }

            // These two appear in every scene.
            CreateToggleShowBattlePassResult(true);

            CreateSelect_ShowQrCode(false);
        }


        protected override void OnDestroy()
        {
            // Base cleanup runs before the invitation check.
            base.OnDestroy();

            // 変更があれば反映を行う
            if( _startInvitationFriendRoom != Data.Load.data._userConfig.ReceivedInvite ||
                _startInvitationInBattle != Data.Load.data._userConfig.ReceivedInviteInBattle ||
                _startInvitationInOffline != Data.Load.data._userConfig.ReceivedInviteInOffline ||
                _startReceivedFriendApply != Data.Load.data._userConfig.ReceivedFriendApply )
            {
                // 設定更新
                InviteConfigUpdateTask task = new InviteConfigUpdateTask();
                // All four current flags are sent, not only the changed ones.
                task.SetParameter( Data.Load.data._userConfig.ReceivedInvite,
                                   Data.Load.data._userConfig.ReceivedInviteInBattle,
                                   Data.Load.data._userConfig.ReceivedInviteInOffline,
                                   Data.Load.data._userConfig.ReceivedFriendApply );

                // The task is started on UIManager rather than on this window, because Unity stops
                // a MonoBehaviour's coroutines when it is destroyed, and the request would
                // otherwise never run.
                UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task));
            }
        }

        private void ChangeCategory(Category category, bool playSE)
        {
            // The toggle sound plays only for user clicks that switch to a different tab.
            if (playSE && category != _currentCategory)
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON, false);

            _currentCategory = category;
            // The base-class scroll is reset on every switch, including the first call from
            // Create.
            ResetScroll();

            // Exactly one root stays active, the one matching the chosen category.
            _soundVisualRoot.gameObject.SetActive(category == Category.SOUND_VISUAL);
            _battleRoot.gameObject.SetActive(category == Category.BATTLE);
            _stageRoot.gameObject.SetActive(category == Category.STAGE);
            _otherRoot.gameObject.SetActive(category == Category.OTHER);

            // Each tab's sprite name is switched between its _on and _off form. The selected tab
            // gets _on.
            RenameBtnSprite(SoundVisualButton, category == Category.SOUND_VISUAL);
            RenameBtnSprite(BattleButton, category == Category.BATTLE);
            RenameBtnSprite(StageButton, category == Category.STAGE);
            RenameBtnSprite(OtherButton, category == Category.OTHER);
        }

        private void RenameBtnSprite(UIButton button, bool isEnable)
        {
            // Only normalSprite is rewritten. Other sprite fields of the button are left as they
            // were.
            button.normalSprite = RenameSpriteString(button.normalSprite, isEnable);
        }
        private string RenameSpriteString(string spriteName, bool isEnable)
        {
            string enableStr = "_on";
            string disableStr = "_off";

            // For example, isEnable true turns "tab_off" into "tab_on", and false turns it back. A
            // name already in the wanted form, or with neither piece, comes back unchanged.
            // Replace swaps every occurrence, not only the one at the end.
            string removeStr = isEnable ? disableStr : enableStr;
            string replaceStr = isEnable ? enableStr : disableStr;

            return spriteName.Replace(removeStr, replaceStr);
        }

        private const float STAGE_SELECT_LABEL_POSITION_X = -5.0f;
        private const float STAGE_SELECT_SPRITE_POSITION_X = 205.0f;

        private ItemToggle CreateToggle_InvitationInBattle( bool isDispSeparatorLine )
        {
            SystemText systemText   = Data.SystemText;
            ItemToggle item         = CreateToggle( ID.INVITATION_IN_BATTLE, isDispSeparatorLine, _otherRoot );

            item.SetTitleLabel( systemText.Get("OtherConfig_0038") );
            // The start value is read from the user config, not from PlayerPrefs. The callback
            // writes back to the same field, and OnDestroy later sends it to the server.
            item.SetValue( Data.Load.data._userConfig.ReceivedInviteInBattle, true );

            // The indented title marks this as a child of the friend room toggle.
            // SetRelationFriendRoomToggleLook updates its looks whenever that toggle changes.
            item.SetTitleTextLocalPos( CHILD_STATE_LABEL_POS );
            item.SetButtonEnable( false );  //decidを不活性化

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        Data.Load.data._userConfig.ReceivedInviteInBattle = item.GetValue();
                    }
                )
            );

            return item;
        }


        private ItemToggle CreateToggleShowBattlePassResult(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            ItemToggle item = CreateToggle(ID.BATTLE_PASS_SHOW_RESULT, isDispSeparatorLine, _otherRoot);

            item.SetTitleLabel(systemText.Get("BattlePass_0011"));
            // This one is stored in PlayerPrefs and takes effect without a server update.
            item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.BATTLE_PASS_SHOW_RESULT), true);

            item.SetButtonEnable(false);  //decidを不活性化

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        // Saves the new value directly, with no change guard.
                        PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.BATTLE_PASS_SHOW_RESULT, item.GetValue());
                            }
                )
            );

            return item;
        }

        private ItemToggle CreateToggle_InvitationInOffline( bool isDispSeparatorLine )
        {
            SystemText systemText   = Data.SystemText;
            ItemToggle item         = CreateToggle( ID.INVITATION_IN_OFFLINE, isDispSeparatorLine, _otherRoot );

            item.SetTitleLabel( systemText.Get("OtherConfig_0039") );
            // Same pattern as the in-battle invitation: the value lives in the user config and
            // follows the friend room toggle's looks.
            item.SetValue( Data.Load.data._userConfig.ReceivedInviteInOffline, true );

            item.SetTitleTextLocalPos( CHILD_STATE_LABEL_POS );
            item.SetButtonEnable( false );  //decidを不活性化

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        Data.Load.data._userConfig.ReceivedInviteInOffline = item.GetValue();
                    }
                )
            );

            return item;
        }

        private ItemToggle CreateToggleReceivedFriendApply( bool isDispSeparatorLine )
        {
            SystemText systemText   = Data.SystemText;
            ItemToggle item         = CreateToggle( ID.RECEIVED_FRIEND_APPLY, isDispSeparatorLine, _otherRoot );

            item.SetTitleLabel( systemText.Get("OtherConfig_0068") );
            // Written only to the user config. OnDestroy sends it if it differs from the snapshot
            // taken in Create.
            item.SetValue( Data.Load.data._userConfig.ReceivedFriendApply, true );

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        Data.Load.data._userConfig.ReceivedFriendApply = item.GetValue();
                    }
                )
            );

            return item;
        }


        private ItemToggle CreateToggle_PurchaseAlert(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            ItemToggle item = CreateToggle(ID.PURCHASE_ALERT, isDispSeparatorLine, _otherRoot);

            item.SetTitleLabel(systemText.Get("OtherConfig_0065"));

            // Read from and saved to the PURCHASE_ALERT preference.
            item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.PURCHASE_ALERT), true);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.PURCHASE_ALERT, item.GetValue());
                    }
                )
            );

            return item;
        }


        private ItemToggle CreateToggle_Wss(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            ItemToggle item = CreateToggle(ID.SELECT_WSS, isDispSeparatorLine, _battleRoot);

            item.SetTitleLabel(systemText.Get("OtherConfig_0060"));

            // isSetting is captured by the callback and tracks the last value written. A callback
            // that fires without a real change therefore does nothing.
            bool isSetting = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.IS_SELECT_WSS);

            item.SetValue(isSetting, true);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        if( isSetting != item.GetValue() )
                        {
                            // The local copy is updated before saving, so a repeat callback with
                            // the same value is skipped.
                            isSetting = item.GetValue();
                            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.IS_SELECT_WSS, item.GetValue());

                            // カスタムネットワーク情報を読み込みなおす
                            Cute.CustomPreference.SetOptionalNodeSceme();

                            //設定変更ログ出力
                            LocalLog.AccumulateSettingLog();
                        }
                    }
                )
            );

            return item;
        }

        private ItemToggle CreateToggle_Ipv6(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            ItemToggle item = CreateToggle(ID.SELECT_IPV6, isDispSeparatorLine, _battleRoot);

            item.SetTitleLabel(systemText.Get("OtherConfig_0083"));

            // Same change guard as the Wss toggle, but without the preference reload or the log
            // entry.
            bool isSetting = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.IS_SELECT_IPV6);

            item.SetValue(isSetting, true);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        if (isSetting != item.GetValue())
                        {
                            isSetting = item.GetValue();
                            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.IS_SELECT_IPV6, item.GetValue());
                        }
                    }
                )
            );

            return item;
        }

        private ItemToggle CreateSelect_Fps(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            ItemToggle item = CreateToggle(ID.FPS, isDispSeparatorLine, _soundVisualRoot);
            
            item.SetTitleLabel(systemText.Get("OtherConfig_0045"));

            // The bool preference means 60 fps when true.
            item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.FRAMERATE), true);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        // On means 60 fps and off means 30. The rate is applied at once to
                        // Application.targetFrameRate and to QualityManager, then saved as a bool
                        // rather than a number.
                        bool isFps60 = item.GetValue();
                        int framerate = isFps60 ? 60 : 30;

                        Application.targetFrameRate = framerate;

                        QualityManager.SetFrameRate(framerate);
                        PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.FRAMERATE, isFps60);
                    }
                )
            );

            return item;
        }

        private ItemToggle CreateSelect_ShowQrCode(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            ItemToggle item = CreateToggle(ID.QRCode, isDispSeparatorLine, _otherRoot);

            item.SetTitleLabel(systemText.Get("OtherConfig_0081"));

            // Read from and saved to the SHOWQRCODE preference. Nothing else reacts to it here.
            item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOWQRCODE), true);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        bool isQRCode = item.GetValue();

                        PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOWQRCODE, isQRCode);
                    }
                )
            );

            return item;
        }

        private ItemToggle CreateToggle_InvitationFriendRoom( bool isDispSeparatorLine )
        {
            SystemText systemText   = Data.SystemText;
            ItemToggle item         = CreateToggle( ID.INVITATION_FRIEND_ROOM, isDispSeparatorLine, _otherRoot );

            item.SetTitleLabel( systemText.Get( "OtherConfig_0037" ) );
            // The value lives in the user config like the other invitation flags.
            item.SetValue( Data.Load.data._userConfig.ReceivedInvite, true );

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        // Writes the new value, then updates the two child invitation toggles to
                        // match.
                        Data.Load.data._userConfig.ReceivedInvite = item.GetValue();

                        // 招待を受け取らないになったら自動的に招待を受け取らないにする
                        SetRelationFriendRoomToggleLook( item );
                    }
                )
            );

            // 初期状態を反映
            SetRelationFriendRoomToggleLook( item );

            return item;
        }

        private void SetRelationFriendRoomToggleLook( ItemToggle friendRoomToggle )
        {
            // Passes the friend room value to _SetItemToggleLooks for both child invitation items,
            // so their looks follow it.
            _SetItemToggleLooks( ID.INVITATION_IN_BATTLE, friendRoomToggle.GetValue() );
            _SetItemToggleLooks( ID.INVITATION_IN_OFFLINE, friendRoomToggle.GetValue() );
        }

        // キャラアニメーション
        private ItemToggle CreateToggle_LeaderAnimation( bool isDispSeparatorLine )
        {
            SystemText systemText   = Data.SystemText;
            ItemToggle item         = CreateToggle( ID.LEADER_ANIMATION_DISPLAY, isDispSeparatorLine, _battleRoot );

            item.SetTitleLabel( systemText.Get("OtherConfig_0031") );
            // The start value comes from the SHOW_LEADER_ANIMATION preference.
            item.SetValue( PlayerPrefsWrapper.GetBool( PlayerPrefsWrapper.SHOW_LEADER_ANIMATION ), true );

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        PlayerPrefsWrapper.SetBool( PlayerPrefsWrapper.SHOW_LEADER_ANIMATION, item.GetValue() );
                        
                        // Outside a battle, saving the preference is all that happens. In the
                        // Battle scene the change is queued as an instant effect on the sequential
                        // effect queue, so both leaders switch in turn with other registered
                        // effects.
                        if (ToolboxGame.UIManager.IsCurrentScene(UIManager.ViewScene.Battle))
                        {
                            // Reads back the value just saved, which equals item.GetValue().
                            var isAnimation = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION);
                            
                            // Both sides' Class objects are cast to ClassBattleCardBase to reach
                            // the character view.
                            BattleManagerBase
                                .GetIns()
                                .VfxMgr
                                .RegisterSequentialVfx( InstantVfx.Create( () => 
                                    {
                                        ((ClassBattleCardBase)BattleManagerBase.GetIns().BattlePlayer.Class).ClassBattleCardView.ClassCharacter.SetAnimationEnable( isAnimation );
                                        ((ClassBattleCardBase)BattleManagerBase.GetIns().BattleEnemy.Class).ClassBattleCardView.ClassCharacter.SetAnimationEnable( isAnimation );
                                    }
                                ) );
                        }
                    }
                )
            );
            
            return item;
        }

        // バトルエフェクト表示
        private ItemToggle CreateToggleBattleLightEffect(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            ItemToggle item = CreateToggle(ID.BATTLE_EFFECT_DISPLAY, isDispSeparatorLine, _battleRoot);

            item.SetTitleLabel(systemText.Get("OtherConfig_0010"));

            // Captured so the callback can skip calls that do not change the value.
            bool isSetting = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_BATTLE_EFFECT);

            item.SetValue(isSetting, true);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        // Saves and writes a settings log entry only when the value really
                        // changes.
                        if (isSetting != item.GetValue())
                        {
                            isSetting = item.GetValue();
                            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_BATTLE_EFFECT, item.GetValue());

                            //設定変更ログ出力
                            LocalLog.AccumulateSettingLog();
                        }
                    }
                )
            );

            return item;
        }

        // フォイルカードアニメーション
        private ItemToggle CreateToggle_FoilCardAnimation(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            // This item is built only outside the Battle scene; see CreateBattleItem.
            ItemToggle item = CreateToggle(ID.SHOW_FOIL_CARD_ANIMATION, isDispSeparatorLine, _battleRoot);

            item.SetTitleLabel(systemText.Get("OtherConfig_0067"));

            item.SetValue( PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_FOIL_CARD_ANIMATION), true);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_FOIL_CARD_ANIMATION, item.GetValue());
                    }
                )
            );

            return item;
        }

        // ターン終了確認
        private ItemToggle CreateToggle_TurnEndConfirm( bool isDispSeparatorLine )
        {
            SystemText systemText   = Data.SystemText;
            ItemToggle item         = CreateToggle( ID.TURN_END_CONFIRM, isDispSeparatorLine, _battleRoot );

            item.SetTitleLabel( systemText.Get("OtherConfig_0004") );
            
            // The same captured-copy guard as the other confirmation toggles.
            bool isSetting = PlayerPrefsWrapper.GetBool( PlayerPrefsWrapper.CONFIRM_TURN_END );

            item.SetValue(isSetting, true);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        // Saves and logs only on a real change.
                        if( isSetting != item.GetValue() )
                        {
                            isSetting = item.GetValue();
                            PlayerPrefsWrapper.SetBool( PlayerPrefsWrapper.CONFIRM_TURN_END, item.GetValue() );

                            //設定変更ログ出力
                            LocalLog.AccumulateSettingLog();
                        }
                    }
                )
            );

            return item;
        }

        // ターン終了確認(アバターレガシールール)
        private ItemToggle CreateToggle_TurnEndWithoutUsingHeroSkillConfirm(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            ItemToggle item = CreateToggle(ID.TURN_END_WITHOUT_USING_HERO_SKILL_CONFIRM, isDispSeparatorLine, _battleRoot);

            item.SetTitleLabel(systemText.Get("OtherConfig_0084"));

            // Captured copy for the change guard. This toggle writes no log entry.
            var isSetting = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.CONFIRM_TURN_END_WITHOUT_USING_HERO_SKILL);

            item.SetValue(isSetting, true);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        if (isSetting != item.GetValue())
                        {
                            isSetting = item.GetValue();
                            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.CONFIRM_TURN_END_WITHOUT_USING_HERO_SKILL, item.GetValue());
                        }
                    }
                )
            );

            return item;

        }
        
        // 進化確認
        private ItemToggle CreateToggle_EvolveConfirm(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            ItemToggle item = CreateToggle(ID.EVOLVE_CONFIRM, isDispSeparatorLine, _battleRoot);

            item.SetTitleLabel(systemText.Get("OtherConfig_0025"));

            // Same guard scheme as the turn-end confirmation, including the log entry.
            var isSetting = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.CONFIRM_EVOLVE);

            item.SetValue(isSetting, true);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        if (isSetting != item.GetValue())
                        {
                            isSetting = item.GetValue();
                            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.CONFIRM_EVOLVE, item.GetValue());

                            //設定変更ログ出力
                            LocalLog.AccumulateSettingLog();
                        }
                    }
                )
            );

            return item;
        }

        // 融合成功カード表示設定
        private ItemToggle CreateToggle_FusionCardPlayConfirm(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            ItemToggle item = CreateToggle(ID.SHOW_FUSION_CARD_PLAY_DIALOG, isDispSeparatorLine, _battleRoot);

            item.SetTitleLabel(systemText.Get("OtherConfig_0072"));
            
            // Saves the value with no guard and no immediate effect.
            item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_FUSION_CARD_PLAY_DIALOG), true);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_FUSION_CARD_PLAY_DIALOG, item.GetValue());
                    }
                )
            );
            
            return item;
        }

        //連続契約時のコスト情報を固定表示
        private ItemToggle CreateToggle_FixedUseCostInfo(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            ItemToggle item = CreateToggle(ID.FIXEDUSE_COST_INFO, isDispSeparatorLine, _battleRoot);

            item.SetTitleLabel(systemText.Get("OtherConfig_0059"));

            item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.FIXEDUSE_COST_INFO), true);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        // The guard compares with the stored preference itself, not a captured
                        // copy. An unchanged value returns before anything is applied.
                        if (item.GetValue() == PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.FIXEDUSE_COST_INFO)) return;

                        PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.FIXEDUSE_COST_INFO, item.GetValue());

                        // When a battle manager exists, the new setting is applied at once to each
                        // side that is present. The null checks let the same callback run outside
                        // battle.
                        BattleManagerBase battleMgr = BattleManagerBase.GetIns();
                        if (battleMgr != null)
                        {
                            if (battleMgr.BattlePlayer != null) battleMgr.BattlePlayer.ApplyFixedUseCostInfo();
                            if (battleMgr.BattleEnemy != null) battleMgr.BattleEnemy.ApplyFixedUseCostInfo();
                        }
                    }
                )
            );

            return item;
        }

        // 相手メッセージ表示
        private ItemToggle CreateToggle_OpponentMessageDisplay(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            ItemToggle item = CreateToggle(ID.OPPONENT_MESSAGE_DISPLAY, isDispSeparatorLine, _battleRoot);

            item.SetTitleLabel(systemText.Get("OtherConfig_0005"));

            // Stored under the SHOW_OTHER_PLAYER_EMOTE preference key.
            item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_OTHER_PLAYER_EMOTE), true);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_OTHER_PLAYER_EMOTE, item.GetValue());
                    }
                )
            );

            return item;
        }

        // 相手アバター表示切替(通常着せ替え)
        private ItemToggle CreateToggle_OpponentShowDefaultSkin(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            ItemToggle item = CreateToggle(ID.OPPONENT_SHOW_DEFAULT_SKIN, isDispSeparatorLine, _battleRoot);

            item.SetTitleLabel(systemText.Get("OtherConfig_0066"));

            // This item is built only outside the Battle scene; see CreateBattleItem.
            item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_OPPONENT_DEFAULT_SKIN), true);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_OPPONENT_DEFAULT_SKIN, item.GetValue());
                    }
                )
            );

            return item;
        }

        // パネル表示常時
        private ItemToggle CreateToggle_ShowPanelAlways(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            ItemToggle item = CreateToggle(ID.SHOW_PANEL_ALWAYS, isDispSeparatorLine, _battleRoot);

            item.SetTitleLabel(systemText.Get("OtherConfig_0061"));

            // Read from and saved to the SHOW_PANEL_ALWAYS preference.
            item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_PANEL_ALWAYS), true);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_PANEL_ALWAYS, item.GetValue());
                        
                        // 常時表示はバトル中に切り替えられるので即時反映する
                        BattleManagerBase battleMgr = BattleManagerBase.GetIns();
                        if( battleMgr != null )
                        {
                            ClassInformationUIController playerUIController = battleMgr.BattlePlayer.ClassInformationUIController;
                            ClassInformationUIController enemyUIController = battleMgr.BattleEnemy.ClassInformationUIController;
                            
                            // プレイ前マリガン中はマリガン画面内に表示がされるため
                            if( battleMgr.IsMulliganEnd == false &&
                                GameMgr.GetIns().IsNetworkBattle &&
                                GameMgr.GetIns().IsAINetwork == false )
                            {
                                // During the pre-play mulligan of a network battle that is not
                                // against AI, only the class information position is set.
                                // Otherwise both status panels are shown and refreshed. The true
                                // argument goes to the player side and false to the enemy side.
                                playerUIController.SetClassInformationUiPosition(true);
                                enemyUIController.SetClassInformationUiPosition(false);
                            }
                            else
                            {
                                battleMgr.BattlePlayer.StatusPanelControl.ShowStatusPanelOnBattle();
                                battleMgr.BattleEnemy.StatusPanelControl.ShowStatusPanelOnBattle();
                                playerUIController.UpdateStatusPanelOnBattle(true);
                                enemyUIController.UpdateStatusPanelOnBattle(false);
                            }
                        }
                    }
                )
            );

            return item;
        }

        // サイドログ表示
        private ItemToggle CreateToggle_ShowSideLog(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            ItemToggle item = CreateToggle(ID.SHOW_SIDE_LOG, isDispSeparatorLine, _battleRoot);

            item.SetTitleLabel(systemText.Get("OtherConfig_0062"));
            // Saved directly with no guard and applied nowhere else here.
            item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_SIDE_LOG), true);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_SIDE_LOG, item.GetValue());
                    }
                )
            );

            return item;
        }

        // 予測表示
        private ItemToggle CreateToggle_PredictionIconDisplay(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            ItemToggle item = CreateToggle(ID.PREDICTION_ICONS_DISPLAY, isDispSeparatorLine, _battleRoot);

            item.SetTitleLabel(systemText.Get("OtherConfig_0028"));

            // Only built when the prediction feature is enabled.
            item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_PREDICTION_ICONS), true);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_PREDICTION_ICONS, item.GetValue());
                    }
                )
            );

            return item;
        }

        // バックグラウンドで音声を鳴らす
        private ItemToggle CreateToggle_PlayMusicInBackground( bool isDispSeparatorLine )
        {
            SystemText systemText   = Data.SystemText;
            ItemToggle item         = CreateToggle( ID.PLAY_SOUND_IN_BG, isDispSeparatorLine, _soundVisualRoot );

            item.SetTitleLabel( systemText.Get("OtherConfig_0036") );
            // Stored as a preference. This window does not apply it anywhere else.
            item.SetValue( PlayerPrefsWrapper.GetBool( PlayerPrefsWrapper.PLAY_SOUND_IN_BACKGROUND ), true );

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        PlayerPrefsWrapper.SetBool( PlayerPrefsWrapper.PLAY_SOUND_IN_BACKGROUND, item.GetValue() );
                    }
                )
            );
            
            return item;
            
        }
        
        // 解像度
        private ItemSelect CreateSelectResolution(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            ItemSelect item = CreateSelect(ID.RESOLUTION, isDispSeparatorLine, _soundVisualRoot);
            
            item.SetTitleLabel(systemText.Get("OtherConfig_0034"));

            // The first entry, 1024×768, sets the lowest limits. It is therefore always offered,
            // even when no display reports a larger size.
            string[] defData = _resolutions[0].Split('×');
            int defWidth = int.Parse(defData[0]);
            int defHeight = int.Parse(defData[1]);

            int maxSysWidth = defWidth;
            int maxSysHeight = defHeight;
            // Raises the limits using each connected display's reported system size. For a
            // landscape display, the largest width and height seen so far are kept.
            foreach (Display disp in Display.displays)
            {
                if (disp.systemWidth > disp.systemHeight)
                {
                    maxSysWidth = Mathf.Max(maxSysWidth, disp.systemWidth);
                    maxSysHeight = Mathf.Max(maxSysHeight, disp.systemHeight);
                }
                else
                {
                    maxSysWidth = Mathf.Max(maxSysWidth, disp.systemWidth);
                    maxSysHeight = Mathf.Max(maxSysHeight, disp.systemWidth);
                }
            }

            List<string> possibleResolution = new List<string>();
            // Keeps only the entries that fit both limits. For example, a single 1920×1080 display
            // gives limits of 1920 and 1080: 1680×1050 and 1920×1080 stay, while 1600×1200 and
            // 1920×1200 are dropped for their height.
            foreach( string resStr in _resolutions )
            {
                string[] resStrDevideByX = resStr.Split('×');

                int width = int.Parse(resStrDevideByX[0]);
                int height = int.Parse(resStrDevideByX[1]);
                if (width <= maxSysWidth && height <= maxSysHeight)
                {
                    possibleResolution.Add(resStr);
                }
            }

            item.SetPossibleResolutionValues(possibleResolution, true);
            // The current size is formatted with the same '×' separator as the list entries.
            string resolutionStr = Screen.width + "×" + Screen.height;
            item.SetResolutionValue(resolutionStr);


            // Reset to the real screen size each time the item is built.
            _wantedScreenWidth  = Screen.width;
            _wantedScreenHeight = Screen.height;

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        // Parsing assumes the selected value has the "w×h" form of the list
                        // entries.
                        string[] resStrDevideByX = item.GetValue().Split('×');

                        float width                 = int.Parse( resStrDevideByX[0] );
                        float height                = int.Parse( resStrDevideByX[1] );

                        _wantedScreenWidth  = width;
                        _wantedScreenHeight = height;

                        // The parsed ints are kept as floats in the wanted fields and cast back to
                        // int for WindowResize.SetResolution.
                        WindowResize.SetResolution( (int)width, (int)height );
                    }
                )
            );

            return item;

        }

        // 全画面表示
        private ItemToggle CreateToggle_Fullscreen( bool isDispSeparatorLine )
        {
            SystemText systemText = Data.SystemText;
            ItemToggle item = CreateToggle(ID.FULLSCREEN, isDispSeparatorLine, _soundVisualRoot);
            
            item.SetTitleLabel(systemText.Get("OtherConfig_0035"));
            // The start value comes from the current screen mode, not from a preference.
            item.SetValue(Screen.fullScreen, true);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        bool fullscreen = item.GetValue();

                        // Returns early when the window is already in the chosen mode, so no
                        // resize is requested.
                        if( fullscreen == Screen.fullScreen )
                        {
                            return;
                        }
                        
                        // ウィンドウサイズは変えずにリサイズする
                        QualityManager.ChangeResolution( Screen.width, Screen.height, fullscreen );
                    }
                )
            );

            return item;
        }

        // マウス操作
        private ItemToggle CreateMouseControl(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            ItemToggle item = CreateToggle(ID.MOUSE_CONTROL, isDispSeparatorLine, _battleRoot);

            item.SetTitleLabel(systemText.Get("OtherConfig_0040"));
            // The start value comes from the MOUSE_CONTROL preference. The shortcut selects are
            // greyed only when this value changes.
            item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.MOUSE_CONTROL), true);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        bool isMouseControl = item.GetValue();

                        PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.MOUSE_CONTROL, isMouseControl);
                        // Saves, updates InputMgr, and then greys all three shortcut selects while
                        // mouse control is off. The selects are looked up by ID and must already
                        // exist.
                        InputMgr.MouseControl = isMouseControl;

                        ((ItemSelect)FindItem(ID.MOUSE_SHORTCUT_PLAY)).SetToGrey(!isMouseControl);
                        ((ItemSelect)FindItem(ID.MOUSE_SHORTCUT_EVOLUTION)).SetToGrey(!isMouseControl);
                        ((ItemSelect)FindItem(ID.MOUSE_SHORTCUT_DETAIL)).SetToGrey(!isMouseControl);
                    }
                )
            );

            return item;
        }

        // マウス操作_プレイ操作
        private ItemSelect CreateMouseShortcutPlay(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            ItemSelect item = CreateSelect(ID.MOUSE_SHORTCUT_PLAY, isDispSeparatorLine, _battleRoot);

            // The list opens upward.
            item._isOpenDirectionUp = true;
            item.SetTitleLabel(systemText.Get("OtherConfig_0049"));
            item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
            // SetShortcut fills the labels and may already reset ShortcutPlay to Off if it clashes
            // with the detail button. The value is therefore read after that call.
            SetShortcut(item);
            // The enum value indexes the labels. For example, ShortcutPlay set to DoubleClick (2)
            // selects the third label.
            item.SetValue(item.PossibleValues[(int)ShortcutPlay]);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        string selectStr = item.GetValue();

                        // Finds the position of the selected label. That position becomes the new
                        // Shortcut value.
                        int idx = 0;
                        for (idx = 0; idx < item.PossibleValues.Count; idx++)
                        {
                            if (selectStr == item.PossibleValues[idx])
                                break;
                        }

                        ShortcutPlay = (Shortcut)idx;

                        // Re-checks the detail select: if it now uses the same button as play or
                        // evolution, SetShortcutDetail moves it to Auto. For example, choosing
                        // RightClick for play while detail is RightClick switches detail to Auto.
                        ItemSelect itemDetail = FindItem(ID.MOUSE_SHORTCUT_DETAIL) as ItemSelect;
                        SetShortcutDetail(itemDetail);
                    }
                )
            );

            return item;
        }

        // マウス操作_進化対象選択
        private ItemSelect CreateMouseShortcutEvolution(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            ItemSelect item = CreateSelect(ID.MOUSE_SHORTCUT_EVOLUTION, isDispSeparatorLine, _battleRoot);

            item._isOpenDirectionUp = true;
            item.SetTitleLabel(systemText.Get("OtherConfig_0050"));
            item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
            SetShortcut(item);
            // Same set-up as the play shortcut, reading ShortcutEvolution after SetShortcut may
            // have reset it.
            item.SetValue(item.PossibleValues[(int)ShortcutEvolution]);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        string selectStr = item.GetValue();

                        int idx = 0;
                        for (idx = 0; idx < item.PossibleValues.Count; idx++)
                        {
                            if (selectStr == item.PossibleValues[idx])
                                break;
                        }

                        // The found position becomes the evolution shortcut, then the detail
                        // select is re-checked the same way as for play.
                        ShortcutEvolution = (Shortcut)idx;

                        ItemSelect itemDetail = FindItem(ID.MOUSE_SHORTCUT_DETAIL) as ItemSelect;
                        SetShortcutDetail(itemDetail);
                    }
                )
            );

            return item;
        }


        private ItemSelect CreateBattleDetailPanelSize(bool isDispSeparatorLine) 
        {
            SystemText systemText = Data.SystemText;
            var item = CreateSelect(ID.BATTLE_DETAIL_PANEL_SIZE, isDispSeparatorLine, _battleRoot);

            item.SetTitleLabel(systemText.Get("OtherConfig_0055"));

            // The labels are shown as they are. No text-lookup converter is passed.
            item.SetPossibleValues(_battleDetailSizes, true, null);

            // The stored index picks the label, with 0 giving "100%".
            item.SetValue( _battleDetailSizes[ PlayerPrefsWrapper.GetValue( PlayerPrefsWrapper.BATTLE_DETAIL_PANEL_SIZE)]);

            item.AddChangeCallback
            (    
                new EventDelegate.Callback
                (
                    delegate ()
                    {

                        var selectStr = item.GetValue();
                        var idx = 0;

                        // idx follows i and stops at the match. If no entry matches, it ends at
                        // the last index, 5 ("50%").
                        for (var i = 0; i < _battleDetailSizes.Count; i++) 
                        {
                            idx = i;
                            if (selectStr == _battleDetailSizes[i])
                                break;
                        }  
                        // The index is stored, not the percent.
                        PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.BATTLE_DETAIL_PANEL_SIZE, idx);

                        UIManager uiMgr = UIManager.GetInstance();
                        
                        // Returns early when no UIManager exists; the index is already saved.
                        if( uiMgr == null )
                        {
                            return;
                        }

                        // The detail and sub detail panels are resized at once only in the Battle
                        // scene with a battle manager. The size is the percent read back from the
                        // saved index, for example index 3 gives "70%" and then 70.
                        if (uiMgr.GetCurrentScene() == UIManager.ViewScene.Battle)
                        { 
                            if (BattleManagerBase.GetIns() != null)
                            {
                                DetailMgr detailMgr = BattleManagerBase.GetIns().DetailMgr;
                                detailMgr.DetailPanelControl.SetSize(GetBattleDetailPanelSizePercent());
                                detailMgr.SubDetailPanelControl.SetSize(GetBattleDetailPanelSizePercent());

                            }
                        }
                    }
                )
            );

            return item;
        }



        // マウス操作_詳細表示
        private ItemSelect CreateMouseShortcutDetail(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            ItemSelect item = CreateSelect(ID.MOUSE_SHORTCUT_DETAIL, isDispSeparatorLine, _battleRoot);

            item._isOpenDirectionUp = true;
            item.SetTitleLabel(systemText.Get("OtherConfig_0051"));
            item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
            // Labels are filled first, and a detail value that clashes with the play or evolution
            // shortcut is moved to Auto before it is shown.
            SetShortcutDetail(item);
            // The enum value indexes the labels; Auto (3) selects the last label.
            item.SetValue(item.PossibleValues[(int)ShortcutDetailPanel]);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        string selectStr = item.GetValue();

                        int idx = 0;
                        for (idx = 0; idx < item.PossibleValues.Count; idx++)
                        {
                            if (selectStr == item.PossibleValues[idx])
                                break;
                        }

                        // The position of the selected label becomes the new ShortcutDetail value.
                        ShortcutDetailPanel = (OptionSettingWindow.ShortcutDetail)idx;

                        // A new detail button may now clash with play or evolution. SetShortcut on
                        // each select turns a clashing shortcut Off.
                        ItemSelect itemPlayShortct = FindItem(ID.MOUSE_SHORTCUT_PLAY) as ItemSelect;
                        SetShortcut(itemPlayShortct);

                        ItemSelect itemEvolShortct = FindItem(ID.MOUSE_SHORTCUT_EVOLUTION) as ItemSelect;
                        SetShortcut(itemEvolShortct);
                    }
                )
            );

            return item;
        }



        private void SetShortcut(ItemSelect item)
        {
            // Labels come from _mouseShortcuts through SystemText, so each label's position equals
            // its Shortcut value.
            item.SetPossibleValues(_mouseShortcuts, true, (string t) => { return Data.SystemText.Get(t); });

            // The select's GameObject name decides which shortcut it edits, so the name must equal
            // the ID name for these checks to match. For the matching select, a shortcut using the
            // detail panel's mouse button is set to Off and label 0 is shown.
            if (ShortcutDetailPanel == ShortcutDetail.RightClick)
            {
                if( item.name == ID.MOUSE_SHORTCUT_PLAY.ToString() && ShortcutPlay == Shortcut.RightClick )
                {
                    ShortcutPlay = Shortcut.Off;
                    item.SetValue(item.PossibleValues[(int)ShortcutPlay]);
                }
                else if( item.name == ID.MOUSE_SHORTCUT_EVOLUTION.ToString() && ShortcutEvolution == Shortcut.RightClick )
                {
                    ShortcutEvolution = Shortcut.Off;
                    item.SetValue(item.PossibleValues[(int)ShortcutEvolution]);
                }
            }
            // For example, with detail on MiddleClick and play on MiddleClick, play becomes Off.
            if (ShortcutDetailPanel == ShortcutDetail.MiddleClick)
            {
                if ( item.name == ID.MOUSE_SHORTCUT_PLAY.ToString() && ShortcutPlay == Shortcut.MiddleClick)
                {
                    ShortcutPlay = Shortcut.Off;
                    item.SetValue(item.PossibleValues[(int)ShortcutPlay]);
                }
                else if (item.name == ID.MOUSE_SHORTCUT_EVOLUTION.ToString() && ShortcutEvolution == Shortcut.MiddleClick)
                {
                    ShortcutEvolution = Shortcut.Off;
                    item.SetValue(item.PossibleValues[(int)ShortcutEvolution]);
                }
            }
            // The double-click clash is resolved on this side only. SetShortcutDetail checks right
            // and middle click.
            if (ShortcutDetailPanel == ShortcutDetail.DoubleClick)
            {
                if (item.name == ID.MOUSE_SHORTCUT_PLAY.ToString() && ShortcutPlay == Shortcut.DoubleClick)
                {
                    ShortcutPlay = Shortcut.Off;
                    item.SetValue(item.PossibleValues[(int)ShortcutPlay]);
                }
                else if (item.name == ID.MOUSE_SHORTCUT_EVOLUTION.ToString() && ShortcutEvolution == Shortcut.DoubleClick)
                {
                    ShortcutEvolution = Shortcut.Off;
                    item.SetValue(item.PossibleValues[(int)ShortcutEvolution]);
                }
            }
        }



        private void SetShortcutDetail(ItemSelect item)
        {
            // Same index rule as SetShortcut, using _mouseShortcutsDetail.
            item.SetPossibleValues(_mouseShortcutsDetail, true, (string t) => { return Data.SystemText.Get(t); });

            // プレイのスロット選択または進化対象選択に「右クリック」が設定されていたら、右クリックを詳細で使えないため、詳細を「自動設定」に変更する
            int autoValueIndex = item.PossibleValues.Count - 1;
            if( ShortcutPlay == Shortcut.RightClick || ShortcutEvolution == Shortcut.RightClick )
            {
                if( ShortcutDetailPanel == ShortcutDetail.RightClick )
                {
                    ShortcutDetailPanel = ShortcutDetail.Auto;
                    item.SetValue(item.PossibleValues[autoValueIndex]);
                }
            }
            // Middle click is handled the same way: a detail panel on MiddleClick moves to Auto
            // when play or evolution uses it.
            if (ShortcutPlay == Shortcut.MiddleClick || ShortcutEvolution == Shortcut.MiddleClick)
            {
                if (ShortcutDetailPanel == ShortcutDetail.MiddleClick)
                {
                    ShortcutDetailPanel = ShortcutDetail.Auto;
                    item.SetValue(item.PossibleValues[autoValueIndex]);
                }
            }
        }






        // キーボード操作
        private ItemToggle CreateKeyboardControl(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            ItemToggle item = CreateToggle(ID.KEYBOARD_CONTROL, isDispSeparatorLine, _battleRoot);

            item.SetTitleLabel(systemText.Get("OtherConfig_0056"));

            // The saved value is read now but applied later.
            bool savedKeyboardControl = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.KEYBOARD_CONTROL);

            // The toggle starts on. InitializeKeyboardControlToggle sets the saved value one frame
            // later through the same SetValue call.
            item.SetValue(true, true);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        bool isKeyboardControl = item.GetValue();

                        PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.KEYBOARD_CONTROL, isKeyboardControl);

                        // Both child toggles are looked up by ID and enabled or disabled along
                        // with this one: label and switch looks, button and toggle input.
                        ItemToggle itemShortcutEvolution = FindItem(ID.KEYBOARD_SHORTCUT_EVOLUTION) as ItemToggle;
                        itemShortcutEvolution.SetLabelLooks(isKeyboardControl);
                        itemShortcutEvolution.SetToggleLooks(isKeyboardControl);
                        itemShortcutEvolution.SetButtonEnable(isKeyboardControl);
                        itemShortcutEvolution.SetToggleEnable(isKeyboardControl);

                        ItemToggle itemShortcutSpace = FindItem(ID.KEYBOARD_SHORTCUT_SPACE) as ItemToggle;
                        itemShortcutSpace.SetToggleLooks(isKeyboardControl);
                        itemShortcutSpace.SetLabelLooks(isKeyboardControl);
                        itemShortcutSpace.SetButtonEnable(isKeyboardControl);
                        itemShortcutSpace.SetToggleEnable(isKeyboardControl);

                        // InputMgr is updated after the child toggles.
                        InputMgr.KeyboardControl = isKeyboardControl;
                    }
                )
            );

            // Runs on this window, so the deferred value is applied only while the window still
            // exists.
            StartCoroutine(InitializeKeyboardControlToggle(item, savedKeyboardControl));

            return item;
        }


        private IEnumerator InitializeKeyboardControlToggle(ItemToggle item, bool value)
        {
            // Waits one frame, then sets the saved keyboard control value on the toggle.
            yield return null;

            item.SetValue(value, true);
        }

        // キーボード操作_進化
        private ItemToggle CreateKeyboardShortcutEvolution(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            ItemToggle item = CreateToggle(ID.KEYBOARD_SHORTCUT_EVOLUTION, isDispSeparatorLine, _battleRoot);

            item.SetTitleLabel(systemText.Get("OtherConfig_0057"));
            item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
            // Reads the saved value, and the callback saves it and updates InputMgr at once.
            item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.KEYBOARD_SHORTCUT_EVOLUTION), true);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        bool isKeyboardControlEvolution = item.GetValue();
                        PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.KEYBOARD_SHORTCUT_EVOLUTION, isKeyboardControlEvolution);
                        InputMgr.KeyboardControlEvolution = isKeyboardControlEvolution;
                    }
                )
            );

            return item;
        }

        // キーボード操作_スペースキー
        private ItemToggle CreateKeyboardShortcutSpace(bool isDispSeparatorLine)
        {
            SystemText systemText = Data.SystemText;
            ItemToggle item = CreateToggle(ID.KEYBOARD_SHORTCUT_SPACE, isDispSeparatorLine, _battleRoot);

            item.SetTitleLabel(systemText.Get("OtherConfig_0058"));
            item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
            // Same pattern as the evolution shortcut, for the space key.
            item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.KEYBOARD_SHORTCUT_SPACE), true);

            item.AddChangeCallback
            (
                new EventDelegate.Callback
                (
                    delegate ()
                    {
                        bool isKeyboardControlSpace = item.GetValue();
                        PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.KEYBOARD_SHORTCUT_SPACE, isKeyboardControlSpace);
                        InputMgr.KeyboardControlSpace = isKeyboardControlSpace;
                    }
                )
            );

            return item;
        }


        public static int GetBattleDetailPanelSizePercent() 
        {
            // Reads the stored index and takes that label, then drops its last character, the '%',
            // before parsing. For example, "90%" gives 90.
            var valueForIndex = _battleDetailSizes[ PlayerPrefsWrapper.GetValue( PlayerPrefsWrapper.BATTLE_DETAIL_PANEL_SIZE)];
            return (int.Parse(valueForIndex.Remove(valueForIndex.Length - 1)));

        }
    }
}

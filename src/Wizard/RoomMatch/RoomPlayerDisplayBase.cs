/*
 * Drives one player slot of a room screen. It swaps between an empty root and an active root,
 * fills in the name, emblem, degree, country flag, rank, win count, emote comment and ready label,
 * and shows or hides the kick, friend, guild and invite buttons. InitializeBase must run first: it
 * stores the parent room, records the original colours of the invite-grey widgets and attaches
 * every click handler. Only after that may UpdateDisplayBase, SetInviteDisplay and the button
 * callbacks use parent. Global room state such as watch mode, owner or guest position and ready
 * status is read from the static RoomBase.ConnectController. The invite-copy button fetches a
 * hashtag through an API task, then builds the invite text, copies it to the clipboard and shows a
 * dialog.
 */
using UnityEngine;
using Cute;
using Wizard.Scripts.Network.Data.TaskData;
using Wizard.Scripts.Network.Data.TaskData.Guild;
using System;
using Wizard.Scripts.Network.Data;
using Wizard.RoomMatch.Manager;
using RoomMatch.RoomMatch.Navigation;
using System.Collections.Generic;
using static Cute.NetworkTask;
using Spine;

namespace Wizard.RoomMatch
{
    /// <summary>
    /// プレイヤー情報表示部（Case2,3で使用される）
    /// </summary>
    public class RoomPlayerDisplayBase : MonoBehaviour
    {
        /// <summary>  グレー化の割合 </summary>
        private const float GLAY_SCALE = 0.33f;

        /// <summary>
        /// SetExist shows exactly one of _emptyRoot and _activeRoot; either may be left unassigned.
        /// </summary>
        [SerializeField]
        private GameObject _emptyRoot;
        [SerializeField]
        private GameObject _activeRoot;

        [SerializeField]
        private UILabel _playerName;
        /// <summary>
        /// Set per instance in the inspector. When true, SetPlayerData masks the name and runs the
        /// friend and guild mark logic, and InitializeBase swaps the owner and guest label.
        /// </summary>
        [SerializeField]
        private bool _isEnemy;
        [SerializeField]
        private UISprite _friendMark;
        [SerializeField]
        private UISprite _sameGuildIcon;
        [SerializeField]
        private UITexture _emblem;
        [SerializeField]
        private UITexture _degree;
        [SerializeField]
        private UITexture _rank;
        [SerializeField]
        private UITexture _country;
        [SerializeField]
        private GameObject _aliveObject;
        [SerializeField]
        private UILabel _emoteMessage;
        [SerializeField]
        private UIButton _emoteButton;
        [SerializeField]
        private UIButton _enemyKickButton;
        [SerializeField] 
        private UIButton _friendInviteButton;
        [SerializeField]
        private UIButton _friendAddButton;
        [SerializeField]
        private UILabel _ownerOrGuestLabel;
        [SerializeField]
        private UILabel _winCount;
        [SerializeField]
        protected UILabel _readyLabel;
        [SerializeField]
        private GameObject _readyLine;
        [SerializeField]
        private UIButton _friendInviteCancelButton;
        [SerializeField]
        private UIButton _stageButton;
        [SerializeField]
        private UIButton _stageButton2;
        [SerializeField]
        private GameObject _inviteGreyRoot;
        /// <summary>
        /// Every UIWidget under _inviteGreyRoot, inactive ones included, gathered once in
        /// InitializeBase; stays null if no root is assigned.
        /// </summary>
        private UIWidget[] _inviteGreyList;
        /// <summary>
        /// Runs parallel to _inviteGreyList, one entry per index, holding the colour each widget
        /// had at InitializeBase; ungreying restores from this array.
        /// </summary>
        private Color[] _inviteGreyOriginalColor;
        [SerializeField] 
        private UIButton _inviteGuildAndFriendButton;

        //SNS Share
        [SerializeField]
        private UIButton _inviteTwitterButton;
        [SerializeField]
        private UIButton _inviteTextCopyButton;

        /// <summary>
        /// Assigned in InitializeBase. Methods that dereference it (refreshing the kick button,
        /// SetPlayerData and the click handlers) need InitializeBase to have run first.
        /// </summary>
        protected RoomBase parent;

        public bool IsEnemy { get { return _isEnemy; } }
        public Player AttachPlayer { get; private set; }

        /// <summary>
        /// Write-only. False greys the kick button and true restores it; this never changes whether
        /// the button is active.
        /// </summary>
        public bool KickButtonEnable
        {
            set
            {
                if (_enemyKickButton != null)
                {
                    UIManager.SetObjectToGrey(_enemyKickButton.gameObject, !value);
                }
            }
        }

        public void HideKickButton()
        {
            if (_enemyKickButton != null)
            {
                _enemyKickButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns the asset paths for this player's emblem, country flag, rank icon and small
        /// degree assets, or an empty list for an invalid player. Numbers are zero-padded: emblem
        /// 42 gives "000042" and rank 7 gives "07". The path calls pass false as the third
        /// argument, whereas SetPlayerData passes true.
        /// </summary>
        public virtual List<string> GetResourcePathList(Player player)
        {
            if (!player.IsValid)
            {
                return new List<string>();
            }

            var emblem = player.Emblem.ToString("000000");
            var country = player.Country;
            var rank = player.Rank.ToString("00");

            var ret = new List<string>() {
                Cute.Toolbox.ResourcesManager.GetAssetTypePath(emblem , ResourcesManager.AssetLoadPathType.Emblem_M , false),
                Cute.Toolbox.ResourcesManager.GetAssetTypePath(country, ResourcesManager.AssetLoadPathType.Country_S, false),
                Cute.Toolbox.ResourcesManager.GetAssetTypePath(rank   , ResourcesManager.AssetLoadPathType.RankIcon_S, false)
            };
            ret.AddRange(DegreeHelper.GetDegreeResourceList(player.Degree, DegreeHelper.DegreeType.SMALL));

            return ret;
        }

        /// <summary>
        /// Shows the kick button only when the local side is OWNER. Gathering and convention rooms
        /// return early and leave visibility untouched, because InitializeBase already hid the
        /// button there.
        /// </summary>
        public void RefreshKickButtonGameObjectActive()
        {
            if (_enemyKickButton == null)
            {
                return;
            }

            if (parent.IsGathering || parent.IsConvention)
            {
                return;
            }

            //対戦モードでホスト側だったら表示する
            _enemyKickButton.gameObject.SetActive(RoomBase.ConnectController.PositionModeValue == RoomConnectController.PositionMode.OWNER);
        }

	    protected void SetExist(bool exist)
        {
            if (_activeRoot != null)
            {
                _activeRoot.SetActive(exist);
            }
            if (_emptyRoot != null)
            {
                _emptyRoot.SetActive(!exist);
            }
        }

        /// <summary>
        /// AttachPlayer and the root toggle are updated even for an invalid player, and
        /// UpdateForWatch runs before the early return, so an empty slot still hides its buttons in
        /// watch mode.
        /// </summary>
        protected void UpdateDisplayBase(Player player)
        {
            AttachPlayer = player;
            SetExist(player.IsValid);
            UpdateForWatch();
            if (!player.IsValid)
            {
                return;
            }
            
            // The kick button is greyed once the local player's ready state has been sent.
            KickButtonEnable = !RoomBase.ConnectController.OwnCtrl.Target.IsReadySend;
            SetPlayerData(player);

            SetWinCount(player.WinCount);

            // A LastEmoteId of -1 clears the comment; any other id indexes the comment table.
            ChangeComment(player.LastEmoteId);
        }

        /// <summary>
        /// 観戦時は操作用のボタンを非表示にする
        /// </summary>
        private void UpdateForWatch()
        {
            if (!RoomBase.ConnectController.IsWatch)
            {
                return;
            }

            if (_emoteButton != null)
            {
                _emoteButton.gameObject.SetActive(false);
            }
            if (_friendInviteButton != null)
            {
                _friendInviteButton.gameObject.SetActive(false);
            }
            if (_friendAddButton != null)
            {
                _friendAddButton.gameObject.SetActive(false);
            }
            if (_inviteGuildAndFriendButton != null)
            {
                _inviteGuildAndFriendButton.gameObject.SetActive(false);
            }
            HideKickButton();
        }

        /// <summary>
        /// プレイヤーデータを設定
        /// </summary>
        /// <param name="player">プレイヤーデータ</param>
        protected void SetPlayerData(Player player)
        {
            //プレイヤー名を表示
            _playerName.text = player.Name;

            bool watch = RoomBase.ConnectController.IsWatch;

            //フレンドマーク登録
            if (_isEnemy)
            {
                //プレイヤー名を書き換え
                _playerName.text = VideoHostingUtil.GetUserNameHidden(player.Name);
                _friendMark.gameObject.SetActive(player.IsFriend);

                //同じギルドメンバーマーク設定
                if (_sameGuildIcon != null)
                {
                    _sameGuildIcon.gameObject.SetActive(player.IsSameGuildMember);
                }

                // ギルド・フレンド招待ボタン
                if (_inviteGuildAndFriendButton != null &&
                    !parent.IsGathering && !parent.IsConvention)
                {
                    // If the local side may invite to a guild and the player has none, the
                    // combined guild/friend button replaces friend-add. Otherwise friend-add shows
                    // only for a non-friend. Watching hides both.
                    bool enableGuildInvite = RoomBase.ConnectController.IsEnableGuildInviteButton &&
                        !player.IsJoinGuild;

                    if (enableGuildInvite)
                    {
                        _friendAddButton.gameObject.SetActive(false);
                        _inviteGuildAndFriendButton.gameObject.SetActive(!watch);
                    }
                    else
                    {
                        _friendAddButton.gameObject.SetActive(!player.IsFriend && !watch);
                        _inviteGuildAndFriendButton.gameObject.SetActive(false);
                    }

                    // Clearing first matters because SetPlayerData runs on every refresh; without
                    // it handlers would pile up. The closure captures this call's player.
                    _inviteGuildAndFriendButton.onClick.Clear();
                    _inviteGuildAndFriendButton.onClick.Add(new EventDelegate(delegate
                    {
                        OnClickGuildAndFriendInvite(player);
                    }));
                }
            }

            //エムブレムパスの作成
            var emblemPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(player.Emblem.ToString(), ResourcesManager.AssetLoadPathType.Emblem_M, true);
            _emblem.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(emblemPath, true, false);

            //称号の設定
            DegreeHelper.InitializeDegree(_degree, player.Degree, DegreeHelper.DegreeType.SMALL);

            //国コード
            if (player.Country != "")
            {
                var cPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(player.Country, ResourcesManager.AssetLoadPathType.Country_S, true);
                _country.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(cPath, true, false);
                _country.gameObject.SetActive(true);
            }
            else
            {
                _country.gameObject.SetActive(false);
            }

            //ランク表示
            if (_rank != null)
            {
                // ランクストリングを生成
                var rankPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(player.Rank.ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_S, true);
                _rank.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(rankPath, true, false);
            }

            // Resets any grey left by SetInviteDisplay and hides the cancel button, so a real
            // player slot never looks like a pending invite.
            SetInviteListToGrey(false);

            if (_friendInviteCancelButton != null)
            {
                _friendInviteCancelButton.gameObject.SetActive(false);
            }
            
            RefreshKickButtonGameObjectActive();
        }

        /// <summary>
        /// Shows an invited player who has not joined yet. SetPlayerData must run first because it
        /// ungreys and hides the cancel button; the steps after it override that with grey widgets,
        /// win count 0, a visible cancel button, a greyed kick button and hidden friend and invite
        /// buttons.
        /// </summary>
        public virtual void SetInviteDisplay(Player player)
        {
            SetExist(true);
            SetPlayerData(player);
            SetReadyLabel(Data.SystemText.Get("RoomBattle_0062"));
            SetInviteListToGrey(true);
            SetWinCount(0);
            
            if (_friendInviteCancelButton != null)
            {
                _friendInviteCancelButton.gameObject.SetActive(true);
            }

            KickButtonEnable = false;

            if (_friendAddButton != null)
            {
                _friendAddButton.gameObject.SetActive(false);
            }

            if (_inviteGuildAndFriendButton != null)
            {
                _inviteGuildAndFriendButton.gameObject.SetActive(false);
            }

	        // -1 clears any emote left from an earlier occupant.
	        ChangeComment(-1);
        }

        /// <summary>
        /// Returns the slot to its empty state and restores the grey widgets' original colours.
        /// </summary>
        public void OnInviteFriendCancel()
        {
            SetExist(false);
            SetInviteListToGrey(false);

            if (_friendInviteCancelButton != null)
            {
                _friendInviteCancelButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The subclass hook runs before the null check, so it is called even when no grey root
        /// exists.
        /// </summary>
        private void SetInviteListToGrey(bool grey)
        {
            SetInvitingDisplay(grey);

            if (_inviteGreyList == null)
            {
                return;
            }
            if (grey)
            {
                for (var i = 0; i < _inviteGreyList.Length; i++)
                {
                    var oc = _inviteGreyOriginalColor[i];
                    // Grey multiplies each RGB channel by GLAY_SCALE: an original (1.0, 0.6, 0.3)
                    // becomes (0.33, 0.198, 0.099).
                    _inviteGreyList[i].color = new Color(
                        oc.r * GLAY_SCALE, oc.g * GLAY_SCALE, oc.b * GLAY_SCALE, 255);
                }
            }
            else
            {
                for (var i = 0; i < _inviteGreyList.Length; i++)
                {
                    var oc = _inviteGreyOriginalColor[i];
                    _inviteGreyList[i].color = oc;
                }
            }
        }

        /// <summary>
        /// Empty in the base class; subclasses override it to change their own visuals while an
        /// invite is pending.
        /// </summary>
        protected virtual void SetInvitingDisplay(bool inviting)
        {

        }

        /// <summary>
        /// The On* handlers below only forward to the parent room's CommonEventHandler;
        /// InitializeBase wires them to the buttons.
        /// </summary>
        private void OnPushEmoteButton()
        {
            parent.CommonEventHandler.OnBtnShowComments(null);
        }

        private void OnPushEnemyKickButton()
        {
            parent.CommonEventHandler.KickButtonCallBack();
        }

        private void OnPushFriendInviteButton()
        {
            parent.CommonEventHandler.OnPushInviteFriend();
        }

        private void OnPushInviteCancelButton()
        {
            parent.CommonEventHandler.FriendInviteCancel();
        }

        private void OnPushFriendAddButton()
        {
            parent.CommonEventHandler.FriendApplyButtonCallBack();
        }

        /// <summary>
        /// Handlers are appended with Add and never cleared here, so each extra call registers
        /// every button handler again. Buttons hidden for convention or gathering rooms still
        /// receive their handlers.
        /// </summary>
        protected void InitializeBase(RoomBase room, Player player = null)
        {
            //参照先親クラス設定
            parent = room;
            AttachPlayer = player;

            //フレンド招待キャンセルボタン設定
            if (_friendInviteCancelButton != null)
            {
                _friendInviteCancelButton.gameObject.SetActive(false);
                _friendInviteCancelButton.onClick.Add(new EventDelegate(delegate
                {
                    OnPushInviteCancelButton();
                }));
            }
            if (_inviteGreyRoot != null)
            {
                // Passing true includes inactive children, so widgets hidden at this moment still
                // get their colours recorded.
                _inviteGreyList = _inviteGreyRoot.transform.GetComponentsInChildren<UIWidget>(true);
                _inviteGreyOriginalColor = new Color[_inviteGreyList.Length];
                for (var i = 0; i < _inviteGreyList.Length; i++)
                {
                    _inviteGreyOriginalColor[i] = _inviteGreyList[i].color;
                }
            }
            //敵のみの設定
            if (_enemyKickButton != null)
            {
                _enemyKickButton.onClick.Add(new EventDelegate(delegate
                {
                    OnPushEnemyKickButton();
                }));
                //コンベンション、集会所だったら非表示
                if (room.IsConvention || room.IsGathering)
                {
                    _enemyKickButton.gameObject.SetActive(false);
                }
            }

            //コメントイメージ表示
            if (_emoteButton != null)
            {
                _emoteButton.onClick.Add(new EventDelegate(delegate
                {
                    OnPushEmoteButton();
                }));
            }

            //フレンド招待ボタンイベント登録
            if (_friendInviteButton != null)
            {
                _friendInviteButton.onClick.Add(new EventDelegate(delegate
                {
                    OnPushFriendInviteButton();
                }));
                //コンベンション、集会所だったら非表示
                if (room.IsConvention || room.IsGathering)
                {
                    _friendInviteButton.gameObject.SetActive(false);
                }
            }

            if (_friendAddButton != null)
            {
                _friendAddButton.onClick.Add(new EventDelegate(delegate
                {
                    OnPushFriendAddButton();
                }));

                //コンベンション、集会所だったら非表示
                if (room.IsConvention || room.IsGathering)
                {
                    _friendAddButton.gameObject.SetActive(false);
                }
            }

            if (_inviteGuildAndFriendButton != null)
            {
                // コンベンション、集会所だったら非表示
                if (room.IsConvention || room.IsGathering)
                {
                    _inviteGuildAndFriendButton.gameObject.SetActive(false);
                }
            }

            if (_ownerOrGuestLabel != null)
            {
                // The local side counts as owner when its position is OWNER or WATCHER, and the
                // enemy slot inverts this. For example, a GUEST sees "RoomBattle_0032" on its own
                // slot and "RoomBattle_0031" on the enemy slot.
                bool isRoomOwner = RoomBase.ConnectController.PositionModeValue == RoomConnectController.PositionMode.OWNER || RoomBase.ConnectController.PositionModeValue == RoomConnectController.PositionMode.WATCHER;
                if (IsEnemy)
                {
                    isRoomOwner = !isRoomOwner;
                }

                if (isRoomOwner)
                {
                    _ownerOrGuestLabel.text = Data.SystemText.Get("RoomBattle_0031");
                }
                else
                {
                    _ownerOrGuestLabel.text = Data.SystemText.Get("RoomBattle_0032");
                }
            }

            if (_stageButton != null)
            {
                _stageButton.onClick.Add(new EventDelegate(delegate
                {
                    OnClickStageSettingButton();
                }));
            }
            if (_stageButton2 != null)
            {
                _stageButton2.onClick.Add(new EventDelegate(delegate
                {
                    OnClickStageSettingButton();
                }));
            }

            // The copy-invite button is shown unless the room is a gathering, a convention or a
            // watch.
            bool isEnableHashTag = true;

            //観戦、コンベンション、集会所だったら非表示
            if (
                RoomBase.ConnectController.IsGathering ||
                RoomBase.ConnectController.IsConvention ||
                RoomBase.ConnectController.IsWatch)
            {
                isEnableHashTag = false;
            }

            if (_inviteTwitterButton != null)
            {
                // The Twitter button is always hidden, whatever isEnableHashTag says.
                _inviteTwitterButton.gameObject.SetActive(false);
            }
            if (_inviteTextCopyButton != null)
            {
                _inviteTextCopyButton.gameObject.SetActive(isEnableHashTag);
                _inviteTextCopyButton.onClick.Add(new EventDelegate(OnClickCopyInviteTextButton));
            }

            //生存チェック表示を切る
            SetAliveCheckDisp(false);
        }

        /// <summary>
        /// Null-safe; does nothing if no alive indicator is assigned.
        /// </summary>
        public void SetAliveCheckDisp(bool disp)
        {
            if (_aliveObject == null)
            {
                return;
            }
            _aliveObject.SetActive(disp);
        }

        /// <summary>
        /// コメント画像を変更
        /// </summary>
        private void ChangeComment(int id)
        {
            //初期化
            if (id == -1)
            {
                ResetComment();
            }

            if (id != -1 && _emoteMessage != null)
            {
                _emoteMessage.text = RoomCommonEventHandler.COMMENT[id];
            }
        }

        /// <summary>
        /// コメントの初期化
        /// </summary>
        private void ResetComment()
        {
            if (_emoteMessage != null)
            {
                _emoteMessage.text = "";
            }
        }

        private void SetWinCount(int count)
        {
            if (_winCount != null)
            {
                // The count fills the single placeholder of the "RoomBattle_0024" text; for
                // example 3 is passed as "3".
                _winCount.text = Data.SystemText.Get("RoomBattle_0024" , new string[] {count.ToString() ?? ""});
            }
        }

        /// <summary>
        /// レディーラベルのテキストを設定する
        /// </summary>
        /// <param name="text">テキスト</param>
        public void SetReadyLabel(string text)
        {
            if (_readyLabel != null)
            {
                _readyLabel.text = text;
            }
        }

        /// <summary>
        /// レディーラベルの表示のオン・オフを切り替える
        /// </summary>
        /// <param name="disp">表示のオン・オフ</param>
        public void SetReadyLabelDisp(bool disp)
        {
            if (_readyLabel != null)
            {
	            _readyLabel.gameObject.SetActive(disp);
            }
        }

	    public void SetReadyLineDisp(bool disp)
	    {
		    if (_readyLine != null)
		    {
			    _readyLine.SetActive(disp);
		    }
	    }

        /// <summary>
        /// レディーラベルの場所を指定する
        /// </summary>
        /// <param name="pos">場所</param>
        public void SetReadyLabelPosition(Vector3 pos)
        {
            if (_readyLabel != null)
            {
                _readyLabel.transform.position = pos;
            }
        }

        /// <summary>
        /// ステージ設定ボタンの表示・非表示をセットする
        /// </summary>
        /// <param name="visible">ステージ設定ボタンの表示・非表示</param>
        public void SetStageSettingButtonVisible(bool visible)
        {
            if (_stageButton != null)
            {
                _stageButton.gameObject.SetActive(visible);
            }
        }

        void OnClickStageSettingButton()
        {
            parent.CommonEventHandler.OnBtnStageSelect(null);
        }

        //当該人物をギルドに招待する
        private void OnClickGuildInvite(Player player)
        {
            var guildInviteUserDialog = NGUITools.AddChild(gameObject, parent.RoomRoot.GuildInvitePrefab).GetComponent<GuildInviteUserDialog>();

            var user = new GuildUserInfo(player);

            //ギルド招待の成功時のコールバックの定義
            Action<ResultCode> cbSuccessGuildInvite = delegate (ResultCode errorCode)
            {
                var ruleCheckedDeckCountConfirmationDialog = UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Guild_List_0012"));
                RoomConnectController.RoomDialog.SetAutoCloseDialog(ruleCheckedDeckCountConfirmationDialog);
            };

            //ギルド招待の失敗時のコールバックの定義
            Action<int> cbFailuerGuildInvite = delegate (int errorId)
            {
                var errorDialog = ErrorDialog.Dialog.Create(errorId);

                //招待者が自分と同じギルドに参加している場合、「ギルドの脱退を促す画面」で必要なコンポーネント類がない為例外処理
                if (errorId == GuildErrorId.ALREADY_LEAVE_GUILD_INVITE_ERROR_ID || errorId == GuildErrorId.NOT_SUBLEADER_INVITE_ERROR_ID)
                {
                    errorDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

                    errorDialog.onPushButton1 = delegate ()
                    {
                        errorDialog.Close();
                        return;
                    };
                }

                RoomConnectController.RoomDialog.SetAutoCloseDialog(errorDialog);

            };

            //ギルド招待を行う
            var dialog = guildInviteUserDialog.Create(user, cbSuccessGuildInvite, cbFailuerGuildInvite, true);
            RoomConnectController.RoomDialog.SetAutoCloseDialog(dialog);
        }

        /// <summary>
        /// ギルド / フレンド申請ダイアログを表示
        /// </summary>
        /// <param name="player"></param>
        private void OnClickGuildAndFriendInvite(Player player)
        {
            // A container dialog holds the prefab's two buttons. Each button closes the dialog
            // before it starts its own action, friend request or guild invite.
            DialogBase dialog = parent.CreateDialog(
                Wizard.Data.SystemText.Get("RoomBattle_0119"), string.Empty);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);

            GameObject obj = UnityEngine.Object.Instantiate(parent.RoomRoot.GuildAndFriendInvitePrefab);
            dialog.SetObj(obj);

            RoomInviteGuildAndFriendDialog cmp = obj.GetComponent<RoomInviteGuildAndFriendDialog>();
            cmp.FriendAddButton.onClick.Add(new EventDelegate(() =>
            {
                dialog.Close();
                OnPushFriendAddButton();
            }));
            cmp.GuildInviteButton.onClick.Add(new EventDelegate(() =>
            {
                dialog.Close();
                OnClickGuildInvite(player);
            }));
        }

        /// <summary>
        /// Order decides the text: ready gives 0022, else an open deck select gives 0039, else
        /// 0023. The first check sets 0023 when either side is invalid but does not return, so the
        /// checks below overwrite it.
        /// </summary>
        protected void UpdateReadyLabelBase(Player player)
        {
            if (!player.IsValid)
            {
                return;
            }
            var owner = RoomBase.ConnectController.OwnCtrl.Target;
            var guest = RoomBase.ConnectController.OppoCtrl.Target;
            if (!owner.IsValid || !guest.IsValid)
            {
                SetReadyLabel(Data.SystemText.Get("RoomBattle_0023"));
            }

            if (player.IsReady)
            {
                SetReadyLabel(Data.SystemText.Get("RoomBattle_0022"));
                return;
            }

            if (player.IsDeckSelectOpen)
            {
                SetReadyLabel(Data.SystemText.Get("RoomBattle_0039"));
                return;
            }

            SetReadyLabel(Data.SystemText.Get("RoomBattle_0023"));
        }

        // ツイッタータグ, 対戦フォーマット, ルール
        private string GetFormatTexForHashTag()
        {
            var bppra = RoomBase.ConnectController.BattleParameterInstance;
            Format deckFormat = bppra.DeckFormat;

            if (deckFormat == Format.Hof)
            {
                return Data.SystemText.Get("RoomBattle_0188");
            }

            if (deckFormat == Format.Windfall)
            {
                return Data.SystemText.Get("RoomBattle_0193");
            }

            if (deckFormat == Format.Crossover)
            {
                return Data.SystemText.Get("RoomBattle_0194");
            }

            if (deckFormat == Format.MyRotation)
            {
                return Data.SystemText.Get("RoomBattle_0205");
            }

            if (deckFormat == Format.Avatar)
            {
                return Data.SystemText.Get("RoomBattle_0208");
            }

            // 下記のツイッタータグは
            // 2-Pickルームだけ
            if (RoomBase.ConnectController.IsTwoPick)
            {
                TwoPickFormat twoPickFormat = bppra.TwoPickFormat;

                if (twoPickFormat == TwoPickFormat.Normal)
                {
                    return Data.SystemText.Get("RoomBattle_0192");
                }

                if (twoPickFormat == TwoPickFormat.Chaos)
                {
                    return Data.SystemText.Get("RoomBattle_0191");
                }

                if (twoPickFormat == TwoPickFormat.Cube)
                {
                    return Data.SystemText.Get("RoomBattle_0190");
                }

                if (twoPickFormat == TwoPickFormat.Backdraft)
                {
                    return Data.SystemText.Get("RoomBattle_0189");
                }
                
                if(twoPickFormat == TwoPickFormat.BackdraftCube)
                {
                    return Data.SystemText.Get("RoomBattle_0221");
                }

                if(twoPickFormat == TwoPickFormat.BackdraftChaos)
                {
                    return Data.SystemText.Get("RoomBattle_0222");
                }               
            }

            string formatName = FormatBehaviorManager.GetFormatName(deckFormat);

            // 2-Pickの場合はさらに細分化する
            if (RoomBase.ConnectController.IsTwoPick)
            {
                formatName = RoomRuleSetting.GetBattleTypeString(RoomBase.ConnectController.BattleParameterInstance);
            }

            return formatName;
        }

        /// <summary>
        /// Asynchronous: onReceiveText runs only once the hashtag task completes, and the text is
        /// built at that moment from the current room id, rule and format.
        /// </summary>
        private void GetInviteText(Action<string> onReceiveText)
        {
            var task = new RoomTwitterHashTagTask();
            RoomBase.ConnectController.OwnCtrl.ConnectAPI(task, () =>
            {
                string hashTag = task.HashTag;

                // ルームID
                var displayRoomID = RoomBase.ConnectController.DisplayRoomID;

                // 勝利条件
                var winType = RoomBase.ConnectController.BattleParameterInstance.Rule;
                string rule = RoomRuleSetting.GetWinTypeString(winType);

                // The argument order hashtag, room id, format, rule, campaign text must match the
                // placeholders of "RoomBattle_0173".
                var text = Wizard.Data.SystemText.Get("RoomBattle_0173", 
                    new string[] {hashTag, displayRoomID, GetFormatTexForHashTag(), rule, task.CampaignText });
                onReceiveText(text);
            });
        }

        /// <summary>
        /// The sound plays at once. The dialog and the clipboard copy wait for GetInviteText's
        /// callback, so nothing is copied until the API replies.
        /// </summary>
        private void OnClickCopyInviteTextButton()
        {
            var gameMgr = GameMgr.GetIns();
            gameMgr.GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

            // 文字列をクリップボードにコピーして表示する
            GetInviteText((text) => {
                parent.CreateDialog(
                    Data.SystemText.Get("RoomBattle_0186"),
                    Data.SystemText.Get("RoomBattle_0187"));
                Cute.NativePluginWrapper.SetStringToClipboard(text);
            });
        }

        void OnClickTwitterInviteButton()
        {

        }
    }
}

/*
 * Supplies the network layer's UI: a shared user-profile base that fills its fields from JSON,
 * room-match players or friend records, and a lazily created singleton that shows loading views
 * and builds error dialogs. The retry and go-to-mypage dialogs use the keepLastRequest flag as a
 * guard, so a second request for either is dropped while it is set, and each dialog's close
 * handler clears it. Every dialog except the retry one is stored in _errorDialog, which
 * IsOpenErrorDialog checks and CloseErrorDialog closes and clears. Dialog texts come from system
 * text codes.
 */
using System;
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// ユーザー情報の基底クラス
    /// </summary>
    public abstract class UserInfoBase
    {
        public int ViewerId { get; private set; } //!< ユーザID
        public string Name { get; private set; } //!< 名前
        public long EmblemId { get; private set; } //!< エンブレムID
        public string CountryCode { get; private set; } //!< 国コード
        public int Rank { get; private set; } //!< ランク
        public int DegreeId { get; private set; } //!< 称号ID
        /// <summary>
        /// Null means no value was given; the JSON constructor leaves it null when is_friend is
        /// missing.
        /// </summary>
        public bool? IsFriend { get; private set; } //!< フレンドフラグ
        /// <summary>
        /// Set only by the JSON constructor, and only when is_friend_apply is present; every other
        /// constructor leaves it null.
        /// </summary>
        public bool? IsFriendRequestSending { get; private set; } //!< フレンド申請済みフラグ
        public bool IsSelf
        {
            // Compared on every read against the viewer ID held in PlayerStaticData, so it follows
            // that value if it changes.
            get { return ViewerId == PlayerStaticData.UserViewerID; }
        }

        public UserInfoBase(int viewerId, string name, long emblemId, string country, int rank, int degreeId, bool isFriend)
        {
            this.ViewerId = viewerId;
            this.Name = name;
            this.EmblemId = emblemId;
            this.CountryCode = country;
            this.Rank = rank;
            this.DegreeId = degreeId;
            this.IsFriend = isFriend;
        }

        public UserInfoBase(LitJson.JsonData json)
        {
            ViewerId = json["viewer_id"].ToInt();
            Name = json["name"].ToString();
            EmblemId = json["emblem_id"].ToLong();
            CountryCode = json["country_code"].ToString();
            Rank = json["rank"].ToInt();
            DegreeId = json["degree_id"].ToInt();
            // Optional keys are checked first because indexing a missing key on LitJson JsonData
            // throws; the fields above have no such check and must be present.
            if ( json.Keys.Contains( "is_friend" ) )
            {
                IsFriend = json[ "is_friend" ].ToBoolean();
            }
            if (json.Keys.Contains("is_friend_apply"))
            {
                IsFriendRequestSending = json["is_friend_apply"].ToBoolean();
            }
        }

        public UserInfoBase(RoomMatch.Player player)
        {
            ViewerId = player.ViewerId;
            Name = player.Name;
            EmblemId = player.Emblem;
            CountryCode = player.Country;
            Rank = player.Rank;
            DegreeId = player.Degree;
            IsFriend = player.IsFriend;
        }

        public UserInfoBase(UserFriend friend)
        {
            ViewerId = friend.viewerId;
            Name = friend.name;
            EmblemId = friend.emblemId;
            CountryCode = friend.countryCode;
            Rank = friend.rank;
            DegreeId = friend.degreeId;
            IsFriend = friend.IsFriend;
        }

        /// <summary>
        /// Texture and asset lookups are left to subclasses; this base only holds the profile data.
        /// </summary>
        public abstract UnityEngine.Texture GetUserEmblemTexture();
        public abstract UnityEngine.Texture GetUserRankTexture();
        public abstract void InitializeDegreeTexture(UITexture texture);
        public abstract UnityEngine.Texture GetUserCountryTexture();
        public abstract List<string> GetUserAssetPathList();
    }

    /// <summary>
    /// ネットワーク通信系のUIを表示管理するクラス
    /// </summary>
    public class NetworkUI : Cute.INetworkUI
    {
        #region メンバ変数

        // singleton
        private static NetworkUI instance = null;

        /// <summary>
        /// Only this class assigns it, and only CloseErrorDialog sets it back to null, so a dialog
        /// closed by the user is still referenced here.
        /// </summary>
        private DialogBase _errorDialog = null;

        /// <summary>
        /// Panel depth given to every dialog built by hand in this class, so they all sit at the
        /// same depth.
        /// </summary>
        private const int DEAPTH = 6000;

        /// <summary>
        /// Result code whose ErrorDialog entry OpenGotoStoreErrorPopup opens.
        /// </summary>
        private const int PC_ERROR_NEW_VERSION_AVAILABLE = 214;

        /// <summary>
        /// Guard shared by the retry and go-to-mypage dialogs: while true, further requests for
        /// them are dropped. Their OnClose resets it, while OpenGoToTitleErrorPopUp and
        /// OpenRetryFailErrorPopup force it to false.
        /// </summary>
        public bool keepLastRequest;
        #endregion

        #region SingletonPattern
        public static NetworkUI GetInstance()
        {
            // Created on the first call and reused by every later call.
            if (instance == null) {
                instance = new NetworkUI();
            }
            return instance;
        }

        #endregion


        #region 生成・破棄
        public NetworkUI() {
            this.keepLastRequest = false;
        }
        #endregion

        #region public function

        public bool IsKeepLastRequest()
        {
            return this.keepLastRequest;
        }

        public void SetKeepLastRequest(bool flag)
        {
            this.keepLastRequest = flag;
        }

        public void StartLoading(bool notEditor)
        {
            if (notEditor) {
                UIManager.GetInstance().createInSceneCenterLoading(true, false, false, null);
            }
            else {
				UIManager.GetInstance().createInSceneCenterLoading(true, false, false, null);
            }
        }

        public void StopLoading()
        {
			UIManager.GetInstance().closeInSceneCenterLoading(false, false);
        }

        public string GetText(string code)
        {

            string text = "";

            text = Data.SystemText.Get(code);

            // Falls back to the code itself, so a missing entry such as System_0012 shows as
            // "System_0012" instead of a blank label.
            if (string.IsNullOrEmpty(text)) {
                text = code;
            }


            return text;

        }

        public void GoToMypage()
        {
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
        }

        public void SoftwareRest()
        {
            SoftwareReset.exec(null, false);
        }

        public void OpenRetryAndToTitleErrorPopUp(string title, string message, string errorCode) {

            // The flag is set before the dialog is built, so a call made while this or the
            // go-to-mypage dialog is up returns without opening anything.
            if (this.keepLastRequest == true) return;
            this.keepLastRequest = true;

            // Any centered loading view is closed before the dialog appears.
            UIManager.GetInstance().closeInSceneCenterLoading(true, false);

            DialogBase dialog;
          dialog = UIManager.GetInstance().CreateDialogClose(true, false);
            dialog.SetFadeButtonEnabled(false);
            dialog.SetSize(DialogBase.Size.M);
			dialog.SetPanelDepth(DEAPTH, false);
            dialog.SetTitleLabel(title);
            dialog.SetText(message);
            // Button presses are routed by message name to the network manager's game object; this
            // dialog is not kept in _errorDialog, so IsOpenErrorDialog and CloseErrorDialog do not
            // see it.
            dialog.SetReturnMsg(Cute.Toolbox.NetworkManager.gameObject, "Retry", "ReturnToTitle", "", "");
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
            dialog.SetButtonText(GetText("System_0012"),GetText("System_0006"));
            dialog.ClickSe_Btn2 = Se.TYPE.SYS_BTN_CANCEL_TRANS;
            dialog.SetVisibleContactButton(true, errorCode);
            // Clearing the flag on close lets the next retry or go-to-mypage request open a dialog
            // again.
            dialog.OnClose = () => { this.keepLastRequest = false; };
        }

        public void OpenGoToMypageErrorPopUp(string title, string message, string errorCode) {

            if (this.keepLastRequest == true) return;
            this.keepLastRequest = true;

            UIManager.GetInstance().closeInSceneCenterLoading(true, false);

            DialogBase dialog;
            dialog = UIManager.GetInstance().CreateDialogClose(true, false);
            dialog.SetFadeButtonEnabled(false);
            dialog.SetSize(DialogBase.Size.M);
			dialog.SetPanelDepth(DEAPTH, false);
            // Only an empty string takes the default title and body; a null title or message is
            // passed through unchanged.
            dialog.SetTitleLabel(title == "" ? GetText("Error_0002") : title);
            dialog.SetText(message == "" ? GetText("System_0011") : message);
            dialog.SetReturnMsg(Cute.Toolbox.NetworkManager.gameObject, "GoToMypage", "", "", "");
            dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
            dialog.SetButtonText(GetText("System_0010"), null);
            dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;
            dialog.SetVisibleContactButton(true, errorCode);
            dialog.OnClose = () => { this.keepLastRequest = false; };
            _errorDialog = dialog;
        }

        public void OpenGoToTitleErrorPopUp(string title, string message, string errorCode) {
            // Forces the guard off instead of checking it, so this dialog opens even while a retry
            // or go-to-mypage dialog holds the flag, and it sets no OnClose handler.
            this.keepLastRequest = false;

            UIManager.GetInstance().closeInSceneCenterLoading(true, false);

            DialogBase dialog;
            dialog = UIManager.GetInstance().CreateDialogClose(true, false);
            dialog.SetFadeButtonEnabled(false);
            dialog.SetSize(DialogBase.Size.M);
			dialog.SetPanelDepth(DEAPTH, false);
			dialog.SetTitleLabel(title);
			dialog.SetText(message);
			dialog.SetReturnMsg(Cute.Toolbox.NetworkManager.gameObject, "ReturnToTitle", "", "", "");
			// The title is compared with the localized text, not the code: a title equal to
			// System_0022's text gets the OK layout with no custom button text; any other title
			// gets one gray button labelled with System_0006's text.
			if (title == GetText("System_0022")) {
                dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            }
            else {
                dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
                dialog.SetButtonText(GetText("System_0006"), null);
                dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;
            }
			dialog.SetVisibleContactButton(true, errorCode);
			_errorDialog = dialog;    
		}

        public void OpenCloseOnlyErrorPopUp(int resultCode) {
			// Layout and text come from the ErrorDialog entry for resultCode; the similar one-line
			// methods below differ only in the code or key they pass.
			_errorDialog = Wizard.ErrorDialog.Dialog.Create(resultCode);
        }

        public void OpenAccountBlockErrorPopUp(int resultCode)
        {
			_errorDialog = ErrorDialog.Dialog.Create(resultCode);
        }

        public void OpenAccountLimitedBlockErrorPopUp(int resultCode, string endTimeText)
        {
            SystemText sys = Data.SystemText;
            // The entry is looked up separately to get its BodyId, whose text is then filled with
            // the ban end time converted to local time, replacing the default body.
            Wizard.ErrorDialog.Data data = Wizard.ErrorDialog.Dialog.FindData(resultCode);
            DialogBase dialog = Wizard.ErrorDialog.Dialog.Create(resultCode);
            dialog.SetText(sys.Get(data.BodyId, ConvertTime.ToLocal(endTimeText, ConvertTime.FORMAT.TIME_DATE_LONG)));
            _errorDialog = dialog;
        }

        public void OpenOtherServerErrorPopUp(int resultCode)
        {
			_errorDialog = ErrorDialog.Dialog.Create(resultCode);
		}

        public void OpenGotoStoreErrorPopup()
        {
            _errorDialog = ErrorDialog.Dialog.Create(PC_ERROR_NEW_VERSION_AVAILABLE);
        }

        public void OpenRetryFailErrorPopup()
        {
            // Clears the guard like OpenGoToTitleErrorPopUp; the dialog always shows the same
            // title and body texts and leads only back to the title.
            this.keepLastRequest = false;

            UIManager.GetInstance().CreatFadeOpen();
            UIManager.GetInstance().closeInSceneCenterLoading(true, false);

            DialogBase dialog;
            dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            dialog.SetFadeButtonEnabled(false);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetPanelDepth(DEAPTH, false);
            dialog.SetTitleLabel(GetText("Error_0002"));
            dialog.SetText(GetText("System_0018"));
            dialog.SetReturnMsg(Cute.Toolbox.NetworkManager.gameObject, "ReturnToTitle", "", "", "");

            dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
            dialog.SetButtonText(GetText("System_0006"), null);
            dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;
            _errorDialog = dialog;
        }

        public void OpenTimeOutErrorPopUp()
        {
            _errorDialog = ErrorDialog.Dialog.Create("TIMEOUT");
        }

        public void OpenHttpStatusErrorPopUp()
        {
            _errorDialog = ErrorDialog.Dialog.Create("COMMUNICATION");
        }

        public void OpenResourceVersionUpPopUp()
        {
            _errorDialog = ErrorDialog.Dialog.Create("RES_VERSION_UP");
        }

        public void OpenSessionErrorPopUp()
        {
            _errorDialog = ErrorDialog.Dialog.Create(201);
        }

		public bool isCloseDialogGroupError(int resultCode)
        {
            // Only delegates to NetworkDefine and opens nothing.
            return NetworkDefine.IsCloseOnlyDialogError(resultCode);
		}
        public void OpenAllMaintenancePopUp(int resultCode, string endTime)
        {
            SystemText sys = Data.SystemText;
            // In the urgent case resultCode is ignored and the body is filled with the Common_0118
            // text instead of a time.
            if (string.IsNullOrEmpty(endTime))
            {
                // 終了時間指定がない場合は、緊急メンテ
                string err_code = "URGENCY_MAINTENANCE";
                Wizard.ErrorDialog.Data data = Wizard.ErrorDialog.Dialog.FindData(err_code);
                DialogBase dialog = Wizard.ErrorDialog.Dialog.Create(err_code);
                dialog.SetText(sys.Get(data.BodyId, sys.Get("Common_0118")));
                _errorDialog = dialog;
            }
            else
            {
                // With an end time, the entry for resultCode is used and its body gets that time
                // converted to local time.
                Wizard.ErrorDialog.Data data = Wizard.ErrorDialog.Dialog.FindData(resultCode);
                DialogBase dialog = Wizard.ErrorDialog.Dialog.Create(resultCode);
                dialog.SetText(sys.Get(data.BodyId, ConvertTime.ToLocal(endTime, ConvertTime.FORMAT.TIME_DATE_LONG)));
                _errorDialog = dialog;
            }
        }

        public void OpenStrictServerErrorPopUp(int resultCode)
        {
            _errorDialog = ErrorDialog.Dialog.Create(resultCode);
        }

        public void OpenEachFunctionMaintenancePopUp(int resultCode)
        {
            _errorDialog = ErrorDialog.Dialog.Create(resultCode);
        }

        public void OpenSocialServiceNoResponseErrorPopup()
        {
            SystemText sys = Data.SystemText;
            DialogBase dialog = ErrorDialog.Dialog.Create("SOCIAL_SERVICE_NO_RESPONSE");
            // The body is filled with the current social service's name, so the same entry works
            // for any service.
            string serviceName = Cute.SocialServiceUtility.GetSocialServiceName();
            ErrorDialog.Data data = ErrorDialog.Dialog.FindData("SOCIAL_SERVICE_NO_RESPONSE");
            dialog.SetText(sys.Get(data.BodyId, serviceName));
            _errorDialog = dialog;
        }

        /// <summary>
        /// エラーダイアログが開いているかどうか.
        /// </summary>
        public bool IsOpenErrorDialog()
        {
            {
                // Reports only whether a reference is held, not whether the dialog is still on
                // screen.
                if (_errorDialog != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// エラーダイアログを閉じる.
        /// </summary>
		public void CloseErrorDialog()
		{
            if(_errorDialog != null)
            {
                _errorDialog.Close();
            }
            // The reference is cleared even when it was already null, so a second call does
            // nothing.
            _errorDialog = null;
		}

        #endregion
    }
}

/*
 * Provides the body of the account-transfer dialogs and wires up the flows that start from them.
 * Init first calls SetDisplayType to choose which containers are visible. It then wraps this
 * GameObject in a closable dialog and attaches handlers to the transfer-code, Google, Facebook and
 * get-code buttons. The transfer-code and get-code handlers close that dialog and open a second
 * AccountBase, through AccountTransferHelper, in ID_PASSWORD_INPUT or PASSWORD_SETTING mode, and
 * read that instance's public input panels. Submitted passwords go to the server only as the hash
 * from Cryptographer.MakeMd5, and each request runs after a CheckTimeSlipRotationPeriodTask round
 * trip, which is skipped only on the Title scene for the input flow.
 */
using Cute;
using UnityEngine;

namespace Wizard
{
    public class AccountBase : MonoBehaviour
    {
        /// <summary>
        /// Containers that SetDisplayType switches on and off. Any container a given case does not
        /// touch keeps the state set in the prefab.
        /// </summary>
        [SerializeField] private GameObject TransferContainer;
        [SerializeField] private GameObject InputContainer;
        /// <summary>
        /// Public so that the handlers of another AccountBase can reach this instance's input
        /// panels through GetComponent&lt;AccountBase&gt;() on a newly created dialog.
        /// </summary>
        [SerializeField] public Dialog.DataLink.IdPasswordInput _idPasswordInput;
        [SerializeField] public Dialog.DataLink.PasswordSetting _passwordSetting;
        [SerializeField] private GameObject TopContainer;
        [SerializeField] private Transform _topContainerLine;
        [SerializeField] private GameObject TitleContainer;
        [SerializeField] private GameObject OtherContainer;
        [SerializeField] private UIButton _appleButton;

        private readonly Vector3 TopContainerPosition = new Vector3(0, -90, 0);
        /// <summary>
        /// Local position given to TransferContainer only in the ACCOUNT_LINK display type.
        /// </summary>
        private Vector3 AccountPos = new Vector3(0f, 70f, 0f);

        /// <summary>
        /// Positions in an NguiObjs labels array. The two button NguiObjs use only index 0. The
        /// PasswordConfirm prefab built in UpdatePassword uses all five indices.
        /// </summary>
        private const int INDEX_TOP_LABEL = 0;
        private const int INDEX_MID_LABEL = 1;
        private const int INDEX_INPUT_LABEL = 2;
        private const int INDEX_BOTTOM_LABEL = 3;
        private const int INDEX_BUTTON_LABEL = 4;

        /// <summary>
        /// SetDisplayType counts this grid's active children to pick the ACCOUNT_LINK layout.
        /// </summary>
        [SerializeField] private UIGrid ButtonGrid;
        //引き継ぎ名ボタン
        [SerializeField] public NguiObjs BtnTransferCode;
        //Google引き継ぎボタン
        [SerializeField] public NguiObjs BtnGoogle;
        //FB引き継ぎボタン
        [SerializeField] public NguiObjs BtnFaceBook;

        [SerializeField] public NguiObjs ButtonGetCode;
        [SerializeField] public UILabel CommonLabelTop;
        [SerializeField] public UILabel CommonLabelBtm;

        /// <summary>
        /// Inclusive bounds that CheckDataLinkPassword uses: 8 and 16 characters both pass, while 7
        /// and 17 are rejected.
        /// </summary>
        private const int MIN_PASSWORD_LENGTH = 8;
        private const int MAX_PASSWORD_LENGTH = 16;

        /// <summary>
        /// Fills the labels before Init runs, and hides the Google and Apple buttons. Setting
        /// repositionNow asks the NGUI grid to lay out its remaining active buttons again, so the
        /// hidden ones leave no gap.
        /// </summary>
        void Awake()
        {
            SetLabels();

            BtnGoogle.gameObject.SetActive(false);
            _appleButton.gameObject.SetActive(false);
            ButtonGrid.repositionNow = true;

        }

        /// <summary>
        /// The get-code label key depends on GameStartCheckTask.IsSetTransitionPassword.
        /// UpdatePassword sets that flag to true after a successful publish, so any AccountBase
        /// created later shows the other key.
        /// </summary>
        private void SetLabels()
        {
            SystemText systemText = Data.SystemText;

            BtnTransferCode.labels[INDEX_TOP_LABEL].text = systemText.Get("Account_0094");
            ButtonGetCode.labels[INDEX_TOP_LABEL].text = GameStartCheckTask.IsSetTransitionPassword
                ? systemText.Get("Account_0100") : systemText.Get("Account_0099");

            CommonLabelTop.text = systemText.Get("Account_0095");
            CommonLabelBtm.text = systemText.Get("Account_0073");
        }

        /// <summary>
        /// TITLE and OTHER both show the transfer buttons. Only TITLE also hides OtherContainer and
        /// the top line and pins TopContainer at y = -90. NONE, and any other value, leaves every
        /// object as the prefab set it.
        /// </summary>
        public void SetDisplayType(DisplayType type)
        {
            switch (type)
            {
                case DisplayType.TITLE:
                    // @"アカウント引継ぎー引継ぎ名ボタン"
                    TransferContainer.SetActive(true);
                    // @"アカウント引継ぎー引き継ぎ名ボタン"
                    InputContainer.SetActive(false);
                    _idPasswordInput.gameObject.SetActive(false);
                    _passwordSetting.gameObject.SetActive(false);
                    OtherContainer.SetActive(false);
                    TitleContainer.SetActive(false);
                    UIUtil.SetPositionY(TopContainer.transform, -90);
                    _topContainerLine.gameObject.SetActive(false);
                    break;
                case DisplayType.OTHER:
                    // @"アカウント引継ぎー引継ぎ名ボタン"
                    TransferContainer.SetActive(true);
                    // @"アカウント引継ぎー引き継ぎ名ボタン"
                    InputContainer.SetActive(false);
                    _idPasswordInput.gameObject.SetActive(false);
                    _passwordSetting.gameObject.SetActive(false);
                    TitleContainer.SetActive(false);
                    break;
                case DisplayType.ACCOUNT_LINK:
                    // @"アカウント引継ぎー引継ぎ名ボタン"
                    TransferContainer.SetActive(true);
                    TransferContainer.transform.localPosition = AccountPos;
                    // @"アカウント引継ぎー引き継ぎ名ボタン"
                    InputContainer.SetActive(false);
                    _idPasswordInput.gameObject.SetActive(false);
                    _passwordSetting.gameObject.SetActive(false);
                    // @"アカウント引継ぎートップ"
                    TopContainer.SetActive(false);
                    OtherContainer.SetActive(false);

                    // Picks the layout from the number of visible buttons. For example, two active
                    // buttons in the grid put the title at y = 50 and the grid at y = -96. Three
                    // or more active buttons put them at 0 and -60.
                    if (GetActiveChildCount(ButtonGrid.transform) <= 2)
                    {
                        UIUtil.SetPositionY(TitleContainer.transform, 50);
                        UIUtil.SetPositionY(ButtonGrid.transform, -96);
                    }
                    else
                    {
                        UIUtil.SetPositionY(TitleContainer.transform, 0);
                        UIUtil.SetPositionY(ButtonGrid.transform, -60);
                    }
                    break;
                // The two form modes hide the transfer and input containers and show only the
                // matching panel. These are the modes used for the second-stage dialogs that the
                // click handlers below create.
                case DisplayType.ID_PASSWORD_INPUT:
                    // @"アカウント引継ぎー引継ぎ名ボタン"
                    TransferContainer.SetActive(false);
                    InputContainer.SetActive(false);
                    _idPasswordInput.gameObject.SetActive(true);
                    _passwordSetting.gameObject.SetActive(false);
                    break;
                case DisplayType.PASSWORD_SETTING:
                    // @"アカウント引継ぎー引継ぎ名ボタン"
                    TransferContainer.SetActive(false);
                    InputContainer.SetActive(false);
                    _idPasswordInput.gameObject.SetActive(false);
                    _passwordSetting.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns the created dialog so the caller can hold on to it. Every lambda captures
        /// dialogBase, from and close_callback, and the handlers are added to each button's onClick
        /// list rather than replacing what is already there. In PASSWORD_SETTING mode the title and
        /// the close-button layout are not applied.
        /// </summary>
        public DialogBase Init(DisplayType type, TransitionOriginalScreen from, System.Action close_callback = null)
        {
            SystemText systemText = Data.SystemText;

            SetDisplayType(type);

            var dialogBase = UIManager.GetInstance().CreateDialogClose();
            //サイズ
            dialogBase.SetSize(DialogBase.Size.M);

            //表示
            dialogBase.SetObj(gameObject);
            //二段目以降はページタイトルを表示しない
            if (type != DisplayType.PASSWORD_SETTING)
            {
                //タイトル
                if (type == AccountBase.DisplayType.OTHER)
                {
                    dialogBase.SetTitleLabel(systemText.Get("Account_0001"));
                }
                else
                {
                    dialogBase.SetTitleLabel(systemText.Get("Account_0004"));
                }

                //表示ボタン
                dialogBase.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
            }

            //ボタン処理
            BtnTransferCode.buttons[0].onClick.Add(new EventDelegate(() => OnClickIdPasswordInputButton(dialogBase, from)));

            // Closes this dialog and records GOOGLE_PLAY as the pressed account type on the shared
            // AccountTransferHelper. It then opens a two-button confirmation. Only the blue
            // button's delegate calls DataTransfer, which receives close_callback; the gray button
            // does nothing further here.
            BtnGoogle.buttons[0].onClick.Add(new EventDelegate(() =>
            {
                dialogBase.CloseWithoutSelect();
                UIManager.GetInstance().AccountTransferHelper.PressedTransitongButton = Cute.CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY;
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON, false); // 効果音再生

                var confirmDialog = UIManager.GetInstance().CreateDialogClose();
                confirmDialog.SetSize(DialogBase.Size.M);
                confirmDialog.SetTitleLabel(systemText.Get("Account_0015"));
                confirmDialog.SetText(systemText.Get("Account_0077"), false);
                confirmDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
                confirmDialog.SetButtonText(systemText.Get("Account_0084"), systemText.Get("Account_0080"));

                var decisionHandler = new EventDelegate(() =>
                {
                    UIManager.GetInstance().AccountTransferHelper.DataTransfer(close_callback);
                }
            );
                confirmDialog.SetButtonDelegate(decisionHandler);
            }));

            // Follows the same pattern as the Google handler, but records FACEBOOK. On
            // confirmation it opens the Facebook URL window through WebViewHelper instead of
            // calling DataTransfer, so close_callback is not used on this path.
            BtnFaceBook.buttons[0].onClick.Add(new EventDelegate(() =>
            {
                dialogBase.CloseWithoutSelect();
                UIManager.GetInstance().AccountTransferHelper.PressedTransitongButton = Cute.CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK;
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON, false); // 効果音再生

                var confirmDialog = UIManager.GetInstance().CreateDialogClose();
                confirmDialog.SetSize(DialogBase.Size.M);
                confirmDialog.SetTitleLabel(systemText.Get("Account_0058"));
                confirmDialog.SetText(systemText.Get("Account_0079"), false);
                confirmDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
                confirmDialog.SetButtonText(systemText.Get("Account_0084"), systemText.Get("Account_0080"));

                var decisionHandler = new EventDelegate(() =>
                    {
                        UIManager.GetInstance().WebViewHelper.CreateOpenURLWindow(WebViewHelper.UrlType.FACEBOOK);
                    }
                );
                confirmDialog.SetButtonDelegate(decisionHandler);
            }));

            //データ引継ぎコード発行
            ButtonGetCode.buttons[0].onClick.Add(new EventDelegate(() => OnClickPasswordSettingButton(dialogBase, from)));

            // The get-code handler is wired just above; it leads to OnClickPasswordSettingButton,
            // which opens the password-setting flow.
            return dialogBase;
        }

        /// <summary>
        /// Replaces the previous dialog with a new AccountBase dialog in ID_PASSWORD_INPUT mode.
        /// The input fields are taken from that new instance, not from this one. The decision
        /// button stays disabled until both fields hold text.
        /// </summary>
        private void OnClickIdPasswordInputButton(DialogBase previousDialog, TransitionOriginalScreen from)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false); // 効果音再生
            previousDialog.CloseWithoutSelect();
            var idPasswordInputDialog = UIManager.GetInstance().AccountTransferHelper.CreateAccountTransferDialog(AccountBase.DisplayType.ID_PASSWORD_INPUT, from);
            var idPasswordInputObject = idPasswordInputDialog.InsideObject.GetComponent<AccountBase>()._idPasswordInput;
            var idInput = idPasswordInputObject._idInput;
            var passwordInput = idPasswordInputObject._passwordInput;

            // One delegate is shared by both fields, so editing either one re-checks that both are
            // non-empty.
            EventDelegate textChangingHandler = new EventDelegate(() =>
            {
                idPasswordInputDialog.SetButtonDisable((string.IsNullOrEmpty(idInput.value) || string.IsNullOrEmpty(passwordInput.value)));
            });

            // Since C# 5 a foreach variable is a fresh variable on each pass. Each limit handler
            // therefore checks the characterLimit of its own field.
            foreach (var input in new[] { idInput, passwordInput })
            {
                EventDelegate textLimitHandler = new EventDelegate(() =>
                {
                    InputDialog.TextInputLimitCheck(input.characterLimit);
                });
                input.onChange.Add(textChangingHandler);
                input.onSubmit.Add(textLimitHandler);
                input.onDeselect.Add(textLimitHandler);
            }

            var systemText = Data.SystemText;
            idPasswordInputDialog.SetSize(DialogBase.Size.S);
            idPasswordInputDialog.SetTitleLabel(systemText.Get("Account_0001"));
            idPasswordInputDialog.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);
            // The first argument disables the decision button. The change handler above enables it
            // again once both fields are non-empty.
            idPasswordInputDialog.SetButtonDisable(true, false, false, false);

            // Keeps the dialog open when the decision button is pressed. A failed request can then
            // clear the fields and let the user try again; on success the dialog is closed
            // explicitly.
            idPasswordInputDialog.isNotCloseWindowButton1 = true;
            idPasswordInputDialog.onPushButton1 = () =>
            {

                // The values are read when the button is pressed, not when the dialog is built.
                // The password itself is never sent, only its MD5 hash.
                string userId = idInput.value;
                string passwordHash = Cryptographer.MakeMd5(idPasswordInputObject._passwordInput.value);

                // The transfer request starts only after CheckTimeSlipRotationPeriod has called
                // back, so off the Title scene it waits for that check's success.
                CheckTimeSlipRotationPeriod(() =>
                {
                    GetGameDataByTransitionCode getGameDataByTransitionCodeTask = new GetGameDataByTransitionCode();
                    getGameDataByTransitionCodeTask.SetParameter(userId, passwordHash);
                    // Arguments to Connect are the task, a success callback, an unused callback
                    // slot, a failure callback, and four flags.
                    UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(getGameDataByTransitionCodeTask,
                        // 成功した時はパスワード入力画面を閉じて処理進行
                        (Cute.NetworkTask.ResultCode code) =>
                        {
                            idPasswordInputDialog.Close();
                            UIManager.GetInstance().AccountTransferHelper.ShowAccountMagritionConfirmByTransferCode(code);
                        },
                        null,
                        // 失敗した場合はPWを削除する
                        (int code) =>
                        {
                            // On failure the dialog stays open and ResetInputValue is called on
                            // the input panel before the user retries.
                            idPasswordInputObject.ResetInputValue();
                        },
                        true, false, true, true
                    ));
                });
            };
        }

        /// <summary>
        /// On the Title scene onFinish runs at once, without any request. Elsewhere it runs from
        /// the check task's success callback only; both other callback slots are null, so a failed
        /// check never reaches onFinish.
        /// </summary>
        private static void CheckTimeSlipRotationPeriod(System.Action onFinish)
        {
            if (UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Title)
            {
                //Titleならタイムスリップ機能の周期チェックをしない
                onFinish.Call();
                return;
            }

            var checkTask = new CheckTimeSlipRotationPeriodTask();
            UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(checkTask, (resultCode) =>
            {
                onFinish.Call();
            }, null, null, true, false, true, true));
        }


        /// <summary>
        /// Builds a two-stage flow. First comes an explanatory dialog with a blue button and a
        /// cancel button. Its blue button opens a separate AccountBase dialog in PASSWORD_SETTING
        /// mode holding the form.
        /// </summary>
        private void OnClickPasswordSettingButton(DialogBase previousDialog, TransitionOriginalScreen from)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
            previousDialog.CloseWithoutSelect();

            var systemText = Data.SystemText;
            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(systemText.Get("Account_0101"));
            dialog.SetText(systemText.Get("Account_0102"), false);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(systemText.Get("Account_0103"), null);
            dialog.onPushButton1 = () =>
            {
                //確認画面表示
                var passwordSettingDialog = UIManager.GetInstance().AccountTransferHelper.CreateAccountTransferDialog(AccountBase.DisplayType.PASSWORD_SETTING, from);
                // This instance's UIPanel depth is used later to place the error dialog above the
                // form.
                var passwordSettingAccountBase = passwordSettingDialog.InsideObject.GetComponent<AccountBase>();
                var passwordSettingObject = passwordSettingAccountBase._passwordSetting;
                var firstInput = passwordSettingObject._firstInput;
                var secondInput = passwordSettingObject._secondInput;

                //値が変わってたらボタンを制限解除
                EventDelegate textChangingHandler = new EventDelegate(() =>
                {
                    // The button is enabled only when both fields are non-empty and the acceptance
                    // toggle is on. The same delegate is also registered as the toggle's change
                    // callback, so ticking or unticking the toggle re-evaluates the button.
                    passwordSettingDialog.SetButtonDisable(
                        (string.IsNullOrEmpty(firstInput.value) || string.IsNullOrEmpty(secondInput.value) || !passwordSettingObject._acceptToggle.GetValue()));
                });

                // As in the input flow, each limit handler captures its own field through the
                // per-iteration loop variable.
                foreach (var input in new[] { firstInput, secondInput })
                {
                    EventDelegate textLimitHandler = new EventDelegate(() =>
                    {
                        InputDialog.TextInputLimitCheck(input.characterLimit);
                    });
                    input.onChange.Add(textChangingHandler);
                    input.onSubmit.Add(textLimitHandler);
                    input.onDeselect.Add(textLimitHandler);
                }


                //個人情報保護方針
                passwordSettingObject._privacyPolicyButton.onClick.Add(
                    new EventDelegate(() =>
                    {
                        // Opens the privacy policy web view without closing the form.
                        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
                        UIManager.GetInstance().WebViewHelper.OpenWebView(WebViewHelper.WebViewType.PRIVACY_POLICY);
                    })
                );

                //契約内容同意
                var acceptToggle = passwordSettingObject._acceptToggle;
                // The toggle starts off each time this form is built, so the button's enabled
                // state depends on the user ticking it.
                acceptToggle.SetValue(false, true);
                acceptToggle.AddChangeCallback(textChangingHandler);

                passwordSettingDialog.SetSize(DialogBase.Size.M);
                passwordSettingDialog.SetTitleLabel(systemText.Get("Account_0101"));
                passwordSettingDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
                passwordSettingDialog.SetButtonText(systemText.Get("Account_0103"), null);

                // Starts disabled until textChangingHandler sees both fields filled and the toggle
                // on.
                passwordSettingDialog.SetButtonDisable(true, false, false, false);

                // Keeps the form open on press, so a failed validation leaves the user on it.
                passwordSettingDialog.isNotCloseWindowButton1 = true;
                passwordSettingDialog.onPushButton1 = () =>
                {
                    //入力が規定に沿っていなければエラー表示する
                    if (CheckDataLinkPassword(firstInput.value, secondInput.value) == false)
                    {

                        // On failure both inputs are cleared and an error dialog opens five depth
                        // units above the form's panel. For example, a form panel at depth 10 puts
                        // the error dialog at depth 15.
                        passwordSettingObject.ResetInputValue();
                        var errorDialog = UIManager.GetInstance().CreateDialogClose();
                        errorDialog.SetPanelDepth(passwordSettingAccountBase.GetComponent<UIPanel>().depth + 5, false);
                        errorDialog.SetTitleLabel(systemText.Get("Account_0101"));
                        errorDialog.SetText(systemText.Get("Account_0107"), false);
                        errorDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
                        return;
                    }


                    // Validation has passed at this point. The form closes and the raw first input
                    // goes to UpdatePassword, which hashes it.
                    passwordSettingDialog.Close();
                    //完了画面表示
                    UpdatePassword(firstInput.value);
                };
            };
        }

        /// <summary>
        /// Static, so it touches no state of the AccountBase instance. It always runs the time-slip
        /// rotation check first, even on the Title scene, then sends PublistTransitionCode with the
        /// MD5 hash. Only a successful publish sets the flag and builds the confirmation, so on
        /// failure no confirmation appears.
        /// </summary>
        private static void UpdatePassword(string password)
        {
            var systemText = Data.SystemText;
            var checkTask = new CheckTimeSlipRotationPeriodTask();
            UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(checkTask, (resultCode) =>
            {
                var passwordHash = Cryptographer.MakeMd5(password);
                var task = new PublistTransitionCode();
                task.SetParameter(passwordHash);
                UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(task,
                (resultCode2) =>
                {
                    // 一文字でも入力があり、エラーにならなければパスワード設定済みとみなす
                    GameStartCheckTask.IsSetTransitionPassword = true;
                    // The prefab is loaded first; Get then fetches it under the same path for
                    // AddChild.
                    GameMgr.GetIns().GetPrefabMgr().Load("UI/layoutParts/Dialog/PasswordConfirm");
                    var dialog = UIManager.GetInstance().CreateDialogClose();
                    dialog.SetSize(DialogBase.Size.M);
                    dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
                    // Adds the PasswordConfirm prefab as a child of the dialog and fills its
                    // labels through the index constants.
                    NguiObjs nguiObjs = NGUITools.AddChild(dialog.gameObject, GameMgr.GetIns().GetPrefabMgr().Get("UI/layoutParts/Dialog/PasswordConfirm")).GetComponent<NguiObjs>();
                    nguiObjs.labels[INDEX_TOP_LABEL].text = systemText.Get("Account_0108");
                    nguiObjs.labels[INDEX_MID_LABEL].text = systemText.Get("Account_0109");
                    // The ID is formatted with "{0:#,0}" and its commas are replaced with spaces.
                    // For example, 123456789 becomes "123,456,789" and then "123 456 789", where
                    // the culture's group separator is a comma. The result passes through
                    // VideoHostingUtil.GetUserIDHidden before display.
                    nguiObjs.labels[INDEX_INPUT_LABEL].text = systemText.Get("Profile_0008") + ":  " + VideoHostingUtil.GetUserIDHidden(string.Format("{0:#,0}", PlayerStaticData.UserViewerID).Replace(",", " "));
                    nguiObjs.labels[INDEX_BOTTOM_LABEL].text = systemText.Get("Account_0110");
                    nguiObjs.labels[INDEX_BUTTON_LABEL].text = systemText.Get("Profile_0009");

                    nguiObjs.buttons[0].onClick.Add(new EventDelegate(() =>
                        {
                            // Copies the plain ToString of UserViewerID, not the spaced and hidden
                            // text shown in the label.
                            NativePluginWrapper.SetStringToClipboard(PlayerStaticData.UserViewerID.ToString());
                            var successDialog = UIManager.GetInstance().CreateDialogClose();
                            // A fixed depth of 100 is used here, rather than one derived from the
                            // confirmation dialog's panel.
                            successDialog.SetPanelDepth(100, false);
                            successDialog.SetSize(DialogBase.Size.S);
                            successDialog.SetText(systemText.Get("Profile_0015"), false);
                            successDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
                        }
                    ));
                }, null, null, true, false, true, true));
            }, null, null, true, false, true, true));
        }

        /// <summary>
        /// Returns true only when both strings are equal, the length is 8 to 16, every character is
        /// an ASCII digit or letter, and at least one digit, one lowercase and one uppercase letter
        /// appear. For example, "Abcdefg1" passes, "abcdefg1" fails for lack of an uppercase
        /// letter, and "Abcdef1!" fails on '!'.
        /// </summary>
        private bool CheckDataLinkPassword(string firstPass, string secondPass)
        {
            //確認用の値が違う
            if (firstPass != secondPass)
            {
                return false;
            }

            // The equality check has already passed, so measuring only firstPass is enough.
            if (firstPass.Length < MIN_PASSWORD_LENGTH || MAX_PASSWORD_LENGTH < firstPass.Length)
            {
                return false;
            }

            //英数字
            var numCount = 0;
            var lowerAlphaCount = 0;
            var upperAlphaCount = 0;
            // Any character outside the three ASCII ranges, such as a space, a symbol or a
            // non-ASCII letter, rejects the password at once.
            foreach (var c in firstPass)
            {
                if ('0' <= c && c <= '9')
                {
                    numCount++;
                    continue;
                }

                if ('a' <= c && c <= 'z')
                {
                    lowerAlphaCount++;
                    continue;
                }

                if ('A' <= c && c <= 'Z')
                {
                    upperAlphaCount++;
                    continue;
                }
                //条件外の文字がある
                return false;
            }

            //英数字がそれぞれ１文字以上
            if (numCount <= 0 || lowerAlphaCount <= 0 || upperAlphaCount <= 0)
            {
                // Catches passwords made only of allowed characters that still lack one of the
                // three classes.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Counts only direct children whose own activeSelf is true. Deeper descendants and the
        /// parent's own active state are ignored.
        /// </summary>
        private int GetActiveChildCount(Transform parent) {
            int total = 0;
            for (int i = 0; i < parent.childCount; ++i) {
                if (parent.GetChild(i).gameObject.activeSelf) total++;
            }

            return total;
        }

        /// <summary>
        /// Passed unchanged into CreateAccountTransferDialog by both click flows; nothing in this
        /// class branches on it.
        /// </summary>
        public enum TransitionOriginalScreen
        {
            TITLE,
            OTHER,
            Setting,
        }

        /// <summary>
        /// NONE has no case in SetDisplayType, so it leaves the prefab's visibility as it is.
        /// </summary>
        public enum DisplayType
        {
            NONE,
            TITLE,
            OTHER,
            ACCOUNT_LINK,
            ID_PASSWORD_INPUT,
            PASSWORD_SETTING,
        }
    }
}

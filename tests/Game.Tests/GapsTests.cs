using System;
using System.Diagnostics;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Shared parts in the player loop after a login against the server stand-in: a dialog's
    /// button callback on the dialog it closes, settings and account, sound.
    /// </summary>
    [Collection("PlayerPrefs")]
    public class GapsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own server and its own
        /// data.
        /// </summary>
        private readonly GameServer.Server _server = new GameServer.Server();
        /// <summary>
        /// Saved so that Dispose can restore it; if the variable was unset this is null, and
        /// setting null removes the variable again.
        /// </summary>
        private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);

        public GapsTests()
        {
            _server.Start(GameServer.Server.FreePort());
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
            PlayerLoopRunner.Reset();
            PlayerPrefs.DeleteAll();
            string dir = AppContext.BaseDirectory;
            // Walks up from the build output to the first directory holding src/Resources; if none
            // exists, the directory eventually becomes null and Path.Combine throws, failing the
            // set-up.
            while (!System.IO.Directory.Exists(System.IO.Path.Combine(dir, "src", "Resources")))
            {
                dir = System.IO.Path.GetDirectoryName(dir);
            }
            Resources.ResourcesRoot = System.IO.Path.Combine(dir, "src", "Resources");
            // Runs before boot and login, as the transfer test does again when it plays a new
            // device.
            Certification.InitializeFileds();
            BootSystem boot = new GameObject("BootSystem").AddComponent<BootSystem>();
            // Boot must finish before Toolbox.NetworkManager is used below.
            RunFramesUntil(() => boot.IsBootFinished);
            NetworkManager manager = Toolbox.NetworkManager;
            manager.Certification();
            // The login coroutine only advances as frames are stepped, so the next line has to
            // pump frames until it reports done.
            manager.StartCoroutine(manager._certification.Login());
            RunFramesUntil(() => manager._certification.IsLoginDone);
        }

        public void Dispose()
        {
            PlayerLoopRunner.Reset();
            Resources.ResourcesRoot = null;
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _oldUrl);
            _server.Stop();
        }

        private static void RunFramesUntil(Func<bool> done)
        {
            // Allows at most 10000 steps with a 1 ms sleep after each, so the wait lasts at least
            // about ten seconds before it gives up.
            for (int step = 0; !done() && step < 10000; step++)
            {
                PlayerLoopRunner.Step();
                System.Threading.Thread.Sleep(1);
            }
            // Checks the condition once more, so a condition first met on the last step still
            // passes.
            Assert.True(done(), "timed out");
        }

        private static GameObject Child(Component root, string name)
        {
            // Searches inactive children too (the true argument) and returns the first match in
            // hierarchy order, or null.
            return root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
        }

        [Fact]
        public void GuildCreateDialog_ItsButtonMakesTheGuild_FromTheDialogItCloses()
        {
            UIManager ui = UIManager.GetInstance();
            ui.ChangeViewScene(UIManager.ViewScene.Guild);
            GameObject create = null;
            // The button is assigned inside the lambda, so the instance found is the one clicked;
            // the wait continues until it is also active.
            RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.Guild) && (create = Child(ui.GetUiBaseOfCurrentScene(), "_btnCreateGuild")) != null && create.activeInHierarchy);
            create.SendMessage("OnClick");
            DialogBase dialog = ui.NowOpenDialog;
            GuildSettingDialog setting = dialog.GetComponentInChildren<GuildSettingDialog>();
            // Lets the dialog's content run one frame before its name input is filled.
            PlayerLoopRunner.Step();
            Child(setting, "_inputGuildName").GetComponent<UIInputWizard>().value = "Knights";
            dialog.transform.Find("button1").gameObject.SendMessage("OnClick");
            // The request goes from the dialog's own content as it closes; its answer refreshes the screen.
            var guild = (GuildManager)ui.GetUiBaseOfCurrentScene();
            // A member count of 1 means only the creator is in the guild.
            RunFramesUntil(() => guild.GuildInfo?.DetailInfo?.MemberNum == 1 && !create.activeInHierarchy && !ui.isOpenLoading());
            // Unity's == treats a destroyed object as null, so this passes once the closed dialog
            // has been destroyed.
            Assert.True(dialog == null);
            Assert.Equal("Knights", _server.GuildOf(Certification.ViewerId).Name);
        }
        [Fact]
        public void TitleBgm_PlaysThroughSoundMgrOnTheAudioManagersBgmSource()
        {
            SoundMgr sound = GameMgr.GetIns().GetSoundMgr();
            RunFramesUntil(() => sound.IsPlayBGM(Bgm.BGM_TYPE.TITLE));
            // A BGM played without a cross fade plays on the first of the two BGM sources.
            Assert.True(Toolbox.AudioManager.IsPlayBgm(0));
            // Source 1 stays silent because no cross fade was used.
            Assert.False(Toolbox.AudioManager.IsPlayBgm(1));
        }

        [Fact]
        public void TransferCodePasswordDialog_ShowsNoneOfTheAccountMenusButtons()
        {
            var other = new GameObject("MyPageOtherBtns").AddComponent<MyPageOtherButtons>();
            Child(other, "_btnData").SendMessage("OnClick");
            UIManager ui = UIManager.GetInstance();
            ui.NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");
            AccountBase menu = ui.NowOpenDialog.InsideObject.GetComponent<AccountBase>();
            Assert.True(menu.ButtonGetCode.gameObject.activeInHierarchy);
            menu.ButtonGetCode.buttons[0].SendMessage("OnClick");
            ui.NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");
            AccountBase password = ui.NowOpenDialog.InsideObject.GetComponent<AccountBase>();
            // One frame lets the password panel's activation take effect before it is checked.
            PlayerLoopRunner.Step();
            Assert.True(password._passwordSetting.gameObject.activeInHierarchy);
            // Passing each part's name as the message makes a failure name the part that is still
            // shown.
            Assert.All(new Component[] { password.BtnTransferCode, password.BtnFaceBook, password.ButtonGetCode, password.CommonLabelTop, password.CommonLabelBtm },
                part => Assert.False(part.gameObject.activeInHierarchy, part.name));
        }

        [Fact]
        public void TransferCode_IsIssuedFromTheOtherMenusDataButtonThroughItsDialogs()
        {
            // The other menu's data button (it first asks the video hosting manager whether a video is being made).
            var other = new GameObject("MyPageOtherBtns").AddComponent<MyPageOtherButtons>();
            Child(other, "_btnData").SendMessage("OnClick");
            UIManager ui = UIManager.GetInstance();
            ui.NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");
            AccountBase account = ui.NowOpenDialog.InsideObject.GetComponent<AccountBase>();
            account.ButtonGetCode.buttons[0].SendMessage("OnClick");
            ui.NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");
            DialogBase setting = ui.NowOpenDialog;
            var password = setting.InsideObject.GetComponent<AccountBase>()._passwordSetting;
            // If both fields were one object, setting the second value would overwrite the first.
            Assert.NotSame(password._firstInput, password._secondInput);
            PlayerLoopRunner.Step();
            password._firstInput.value = "Pass1234";
            password._secondInput.value = "Pass1234";
            password._acceptToggle.SetValue(true);
            setting.transform.Find("button1").gameObject.SendMessage("OnClick");
            RunFramesUntil(() => GameStartCheckTask.IsSetTransitionPassword);
            int owner = Certification.ViewerId;

            // A new device (fresh player data, its own sign-up) takes the account over with the
            // viewer id and the password, through the title's transfer dialogs.
            ui.NowOpenDialog.Close();
            // The cleared PlayerPrefs and fields make the next login sign up as a new user.
            PlayerPrefs.DeleteAll();
            Certification.InitializeFileds();
            NetworkManager manager = Toolbox.NetworkManager;
            manager.Certification();
            manager.StartCoroutine(manager._certification.Login());
            // Waiting for a nonzero viewer id makes sure the new sign-up has assigned one.
            RunFramesUntil(() => manager._certification.IsLoginDone && Certification.ViewerId != 0);
            Assert.NotEqual(owner, Certification.ViewerId);
            DialogBase transfer = ui.AccountTransferHelper.CreateAccountTransferDialog(AccountBase.DisplayType.TITLE, AccountBase.TransitionOriginalScreen.TITLE, null);
            transfer.InsideObject.GetComponent<AccountBase>().BtnTransferCode.buttons[0].SendMessage("OnClick");
            DialogBase input = ui.NowOpenDialog;
            var idPassword = input.InsideObject.GetComponent<AccountBase>()._idPasswordInput;
            PlayerLoopRunner.Step();
            idPassword._idInput.value = owner.ToString();
            idPassword._passwordInput.value = "Pass1234";
            input.transform.Find("button1").gameObject.SendMessage("OnClick");
            // The account found, the take-over confirmed: this device plays the owner's account.
            for (int i = 0; i < 2; i++)
            {
                // Each pass waits for an open dialog other than the one it just answered, then
                // presses that dialog's first button.
                DialogBase asked = input;
                RunFramesUntil(() => ui.NowOpenDialog != null && ui.NowOpenDialog != asked && ui.NowOpenDialog.IsOpen());
                input = ui.NowOpenDialog;
                input.transform.Find("button1").gameObject.SendMessage("OnClick");
            }
            RunFramesUntil(() => Certification.ViewerId == owner);
            // The device's stored udid now matches the one the server keeps for the owner's
            // account.
            Assert.Equal(PlayerPrefs.GetString("Certification.udid"), _server.GetUser(owner).Udid);
        }
    }
}

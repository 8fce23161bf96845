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
    /// Gatherings in the player loop: the program boots and logs in against the server stand-in,
    /// and the gathering screen joins another user's gathering by its six-digit id.
    /// </summary>
    [Collection("PlayerPrefs")]
    public class GatheringTests : IDisposable
    {
        private readonly GameServer.Server _server = new GameServer.Server();
        private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);

        public GatheringTests()
        {
            _server.Start(GameServer.Server.FreePort());
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
            PlayerLoopRunner.Reset();
            PlayerPrefs.DeleteAll();
            string dir = AppContext.BaseDirectory;
            while (!System.IO.Directory.Exists(System.IO.Path.Combine(dir, "src", "Resources")))
            {
                dir = System.IO.Path.GetDirectoryName(dir);
            }
            Resources.ResourcesRoot = System.IO.Path.Combine(dir, "src", "Resources");
            Certification.InitializeFileds();
            BootSystem boot = new GameObject("BootSystem").AddComponent<BootSystem>();
            RunFramesUntil(() => boot.IsBootFinished);
            NetworkManager manager = Toolbox.NetworkManager;
            manager.Certification();
            manager.StartCoroutine(manager._certification.Login());
            RunFramesUntil(() => manager._certification.IsLoginDone);
            // The error dialogs' presenter, as the set-up scene gives it.
            manager.NetworkUI = NetworkUI.GetInstance();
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
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 10000)
            {
                PlayerLoopRunner.Step();
                System.Threading.Thread.Sleep(1);
            }
            Assert.True(done(), "timed out");
        }

        private static GameObject Child(string name)
        {
            return UIManager.GetInstance().GetComponentsInChildren<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        //! The first button of the open dialog whose title is the text.
        private static GameObject Button1(string title)
        {
            return UnityEngine.Object.FindObjectsOfType<DialogBase>().Where(d => d.GetComponentsInChildren<UILabel>().Any(l => l.text == title))
                .Select(d => d.GetComponentsInChildren<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == "button1")).FirstOrDefault(b => b != null);
        }

        private static void Search(string id)
        {
            Child("_idInput").GetComponent<UIInputWizard>().value = id;
            Child("_searchButton").SendMessage("OnClick");
        }

        [Fact]
        public void TheGatheringScreen_JoinsAGatheringByItsSixDigitId_AWrongIdRefused()
        {
            // Another user makes a free battle gathering (straight to the server): its id has six digits.
            string signup = _server.Handle("tool/signup", "{}", "master-udid", "0");
            string master = LitJson.JsonMapper.ToObject(signup)["data_headers"]["viewer_id"].ToString();
            string made = _server.Handle("gathering/create", "{\"join_member_limit\":8,\"is_master_joined\":1,\"deck_format\":1,\"battle_type\":1,\"watch_type\":1,"
                + "\"battle_hours\":2,\"gathering_type\":1,\"is_deck_entry\":0,\"tournament_format\":0}", "master-udid", master);
            string id = LitJson.JsonMapper.ToObject(made)["data"]["gathering"]["id"].ToString();
            Assert.Equal(6, id.Length);

            UIManager ui = UIManager.GetInstance();
            ui.ChangeViewScene(UIManager.ViewScene.Gathering);
            RunFramesUntil(() => Child("_searchButton") != null && Child("_searchButton").GetComponent<UIButton>().onClick.Count > 0);
            // An id no gathering has: the program's error dialog, and no confirmation.
            Search(id == "999999" ? "999998" : "999999");
            RunFramesUntil(() => Button1("ErrorHeader_DEFAULT") != null);
            Assert.Null(Button1("Gathering_Menu_0002"));
            Button1("ErrorHeader_DEFAULT").SendMessage("OnClick");
            // The gathering's id: its confirmation, whose join opens the gathering's page.
            Search(id);
            RunFramesUntil(() => Button1("Gathering_Menu_0002") != null);
            Button1("Gathering_Menu_0002").SendMessage("OnClick");
            RunFramesUntil(() => Child("_joiningRoot") != null);
            Assert.Null(Child("_entryRoot"));
        }
    }
}

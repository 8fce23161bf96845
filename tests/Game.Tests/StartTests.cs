/*
 * Tests the start-up pieces: language and font mapping in Global, the text helpers, the asset
 * manifest and download flow, how loaded assets are counted and removed, UIManager's screen
 * changes and its dialog stack. Coroutine methods are driven by RunToEnd, which wraps a routine so
 * a flag is set when it ends, then steps the player loop until that flag is set. Tests that change
 * shared globals, such as the view-scene type names and the Toolbox managers, put them back in
 * finally blocks. The PlayerPrefs collection keeps these tests from running in parallel with the
 * other tests that share that state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Cute;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start job: the settings the boot and the sign-up rest on. (The boot-to-title run in the
    /// player loop needs Cute.Toolbox and GameMgr in the build; see the README's left-out list.)
    /// </summary>
    [Collection("PlayerPrefs")]
    public class StartTests
    {
        [Fact]
        public void SystemLanguage_MapsToGameLanguageAndFont()
        {
            Assert.Equal("Jpn", Global.GetLanguageType("Japanese"));
            Assert.Equal("Chs", Global.GetLanguageType("Chinese"));
            // An unknown system language maps to null and is reported as unsupported.
            Assert.Null(Global.GetLanguageType("Klingon"));
            Assert.False(Global.IsSupportedSystemLanguage("Klingon"));
            Assert.Equal("kor", Global.GetFontLangType("Kor"));
            // "Kor" has its own font, but a language without one, such as "Ger", falls back to
            // "eng", and so does an unknown key.
            Assert.Equal("eng", Global.GetFontLangType("Ger"));
            Assert.Equal("eng", Global.GetFontLangType("Unknown"));
        }

        [Fact]
        public void TextHelpers_StripBBCodeAndCountLines()
        {
            // Both bold tags and colour codes such as [ff0000]…[-] are removed, and only the plain
            // text is left.
            Assert.Equal("Fanfare: Draw a card.", Global.ConvertToWithoutBBCode("[b]Fanfare[/b]: [ff0000]Draw[-] a card."));
            Assert.Equal(3, Global.GetTextLineCount("a\nb\nc"));
            // An empty string counts as zero lines, not one, while "a\nb\nc" counts as three.
            Assert.Equal(0, Global.GetTextLineCount(""));
        }

        /// <summary>
        /// Starts the routine on host and steps the player loop up to 300 times until the wrapper
        /// reports the end; the assert fails if that limit is reached. It then returns result(),
        /// and callers that only need the side effects pass () =&gt; 0.
        /// </summary>
        private static T RunToEnd<T>(MonoBehaviour host, IEnumerator routine, Func<T> result)
        {
            bool done = false;
            host.StartCoroutine(Wrap(routine, () => done = true));
            Assert.True(UnityEngine.PlayerLoopRunner.RunUntil(() => done, 300));
            return result();
        }

        private static IEnumerator Wrap(IEnumerator routine, Action onEnd)
        {
            // Yielding the inner enumerator makes the host run it to its end before onEnd sets the
            // caller's flag.
            yield return routine;
            onEnd();
        }

        [Fact]
        public void Download_ManifestAssetsNotSavedAreListedThenSaved()
        {
            string folder = Path.Combine(Application.persistentDataPath, "a");
            Directory.CreateDirectory(folder);
            // The expected download size is the second column summed, 1000 + 3000 = 4000. Only the
            // row in the tutorial group shows up in the tutorial list.
            File.WriteAllLines(Path.Combine(folder, "manifest.csv"), new[]
            {
                "ui_title.unity3d,1000,400,tutorial",
                "card_100011010.unity3d,3000,0,card",
            });
            GameObject obj = new GameObject("StartTestsAssets");
            try
            {
                AssetManager assets = obj.AddComponent<AssetManager>();
                ResourcesManager resources = obj.AddComponent<ResourcesManager>();
                resources.AssetManager = assets;
                // Clears the saved asset files first, so files left over from an earlier run
                // cannot count as saved and change the expected sizes.
                assets.ClearAllAssetFile();

                RunToEnd(assets, assets.InitializeManifest(null), () => 0);
                Assert.Equal(4000, assets.GetDownloadSize(true));
                Assert.Equal(new List<string> { "ui_title.unity3d" }, assets.GetTutorialDownloadList(true));

                List<string> normal = null;
                List<string> small = null;
                // The callback gets the full list, which holds both assets, and the small list,
                // which here holds only the tutorial asset.
                RunToEnd(assets, assets.PreDownloadListCoroutine((n, s) => { normal = n; small = s; }), () => 0);
                Assert.Equal(2, normal.Count);
                Assert.Equal(new List<string> { "ui_title.unity3d" }, small);

                bool finished = false;
                // Once the normal group is downloaded, the download size drops to 0 and the check
                // of the saved data passes.
                RunToEnd(resources, resources.DownloadAssetGroup(normal, () => finished = true), () => 0);
                Assert.True(finished);
                Assert.Equal(0, assets.GetDownloadSize(true));
                Assert.True(assets.CheckSavedDataAccuracy(normal));

                // A saved asset whose file went missing fails the check until its hash is dropped,
                // and is then listed for download again.
                File.Delete(Path.Combine(folder, "card_100011010.unity3d"));
                Assert.False(assets.CheckSavedDataAccuracy(normal));
                assets.DeleteUnity3dAssetHash(new List<string> { "card_100011010.unity3d" });
                Assert.True(assets.CheckSavedDataAccuracy(normal));
                // With the card's hash dropped, only its 3000 counts toward the download size
                // again.
                Assert.Equal(3000, assets.GetDownloadSize(true));
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(obj);
                // Only the manifest is deleted here; the downloaded assets are left in the folder.
                File.Delete(Path.Combine(folder, "manifest.csv"));
            }
        }

        [Fact]
        public void LoadedAssets_StayUntilTheirLastUserRemovesThem()
        {
            GameObject obj = new GameObject("StartTestsResources");
            try
            {
                ResourcesManager resources = obj.AddComponent<ResourcesManager>();
                // The path is the asset type's lowercase folder, a slash, then the name: "10" with
                // RankIcon_L gives "rankicon_l/10".
                string path = resources.GetAssetTypePath("10", ResourcesManager.AssetLoadPathType.RankIcon_L);
                Assert.Equal("rankicon_l/10", path);
                // The bundle path is lowercase as bundle names are; the object path keeps the name.
                Assert.Equal("emblem_m/emblem_Gold", resources.GetAssetTypePath("emblem_Gold", ResourcesManager.AssetLoadPathType.Emblem_M, true));
                Assert.Equal("emblem_m/emblem_gold", resources.GetAssetTypePath("emblem_Gold", ResourcesManager.AssetLoadPathType.Emblem_M));

                // The group load and the async load below each count as a user of the bundle.
                // RemoveAsset takes away one of them and leaves the bundle loaded;
                // RemoveAssetGroup takes away the last one and unloads it.
                resources.LoadAssetGroupSync(new List<string> { path });
                bool loaded = false;
                RunToEnd(resources, resources.LoadAssetAsync(path, () => loaded = true), () => 0);
                Assert.True(loaded);
                Assert.True(resources.IsLoadedAssetBundle(path));

                resources.RemoveAsset(path);
                Assert.True(resources.IsLoadedAssetBundle(path));
                resources.RemoveAssetGroup(new List<string> { path });
                Assert.False(resources.IsLoadedAssetBundle(path));
                // Two loads completed: the sync group load and the async load.
                Assert.Equal(2, resources.GetLoadingCompleted());
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(obj);
            }
        }

        /// <summary>
        /// Title screen for the test: it records each lifecycle call in order and sets its version
        /// label on first start, so the test can check the order and the text.
        /// </summary>
        private class TitleScreenForTest : UIBase
        {
            [SerializeField]
            private UILabel VersionIDLabel = null;
            public readonly List<string> Calls = new List<string>();

            public string VersionText { get { return VersionIDLabel.text; } }

            public override void onFirstStart()
            {
                Calls.Add("first");
                VersionIDLabel.text = "Ver." + Application.version;
                // Opens the fade at the end of set-up; the test then waits for IsFadeIn before it
                // reads the screen.
                UIManager.GetInstance().CreatFadeOpen();
            }

            protected override void onOpen() { Calls.Add("open"); }

            protected override void onClose() { Calls.Add("close"); }
        }

        private class HomeScreenForTest : UIBase
        {
            public override void onFirstStart()
            {
                // The footer flag set here is what IsFooterMenuVisible later reports as true. The
                // screen also reports itself ready to the manager as soon as it is set up.
                IsShowFooterMenu = true;
                UIManager.GetInstance().OnReadyViewScene(true);
            }
        }

        [Fact]
        public void UIManager_OpensEachScreenByItsViewScene_WithFades()
        {
            var names = UIManager.ViewSceneTypeNames;
            string title = names[UIManager.ViewScene.Title];
            string home = names[UIManager.ViewScene.MyPage];
            // UIManager looks up each ViewScene's screen by its assembly-qualified type name, so
            // swapping these two entries makes Title and MyPage open the test screens. The
            // original names were saved above and are restored in finally.
            names[UIManager.ViewScene.Title] = typeof(TitleScreenForTest).AssemblyQualifiedName;
            names[UIManager.ViewScene.MyPage] = typeof(HomeScreenForTest).AssemblyQualifiedName;
            GameObject obj = new GameObject("UIManager");
            try
            {
                // The boot makes the managers before the UI manager; a screen's atlases load through them.
                Toolbox.ResourcesManager = obj.AddComponent<ResourcesManager>();
                // Both managers are given the same AssetManager: the one the ResourcesManager uses
                // and the one Toolbox holds.
                Toolbox.ResourcesManager.AssetManager = Toolbox.AssetManager = obj.AddComponent<AssetManager>();
                UIManager manager = obj.AddComponent<UIManager>();
                Assert.Same(manager, UIManager.GetInstance());
                // The first change to Title starts from this black fade.
                manager.CreatFadeBlack();

                var param = new UIManager.ChangeViewSceneParam { IsSimpleChange = true };
                manager.ChangeViewScene(UIManager.ViewScene.Title, param);
                Assert.True(UnityEngine.PlayerLoopRunner.RunUntil(() => manager.IsFadeIn, 100));
                var titleScreen = (TitleScreenForTest)manager.GetUiBaseOfCurrentScene();
                Assert.Equal(UIManager.ViewScene.Title, manager.GetCurrentScene());
                Assert.Equal("Ver." + Application.version, titleScreen.VersionText);
                // On its first open the title runs its set-up and then onOpen, once each.
                Assert.Equal(new[] { "first", "open" }, titleScreen.Calls);

                bool finished = false;
                manager.ChangeViewScene(UIManager.ViewScene.MyPage, new UIManager.ChangeViewSceneParam { OnFinishChangeView = () => finished = true });
                Assert.True(UnityEngine.PlayerLoopRunner.RunUntil(() => finished && manager.IsFadeIn, 100));
                Assert.True(manager.IsCurrentScene(UIManager.ViewScene.MyPage));
                // Leaving the title calls its onClose once and deactivates it, and the new screen
                // turns the footer on.
                Assert.Equal(new[] { "first", "open", "close" }, titleScreen.Calls);
                Assert.False(titleScreen.gameObject.activeSelf);
                Assert.True(manager.IsFooterMenuVisible);

                // While a screen holds the lock, a change waits for it.
                manager.Force_Increment_LockCountChangeView();
                manager.ChangeViewScene(UIManager.ViewScene.Title, new UIManager.ChangeViewSceneParam { IsSimpleChange = true });
                UnityEngine.PlayerLoopRunner.RunFrames(3);
                Assert.True(manager.IsCurrentScene(UIManager.ViewScene.MyPage));
                manager.Force_Decrement_LockCountChangeView();
                // Once the lock count is back down, the held change to Title completes within 10
                // steps.
                Assert.True(UnityEngine.PlayerLoopRunner.RunUntil(() => manager.IsCurrentScene(UIManager.ViewScene.Title), 10));
                // A title left before is made anew on return (its set-up runs when it is made).
                Assert.Equal(new[] { "first", "open", "close" }, titleScreen.Calls);
                // The current title is a new instance with its own calls, while the old instance
                // keeps its three.
                Assert.Equal(new[] { "first", "open" }, ((TitleScreenForTest)manager.GetUiBaseOfCurrentScene()).Calls);
                manager.ChangeViewScene(UIManager.ViewScene.MyPage, new UIManager.ChangeViewSceneParam { IsSimpleChange = true });
                Assert.True(UnityEngine.PlayerLoopRunner.RunUntil(() => manager.IsCurrentScene(UIManager.ViewScene.MyPage), 10));

                // A screen whose part is not in the build does not open; the current one stays.
                names[UIManager.ViewScene.Mail] = "Wizard.NoSuchScreen";
                // The Mail entry names a type that does not exist, so the change cannot make its
                // screen.
                manager.ChangeViewScene(UIManager.ViewScene.Mail, new UIManager.ChangeViewSceneParam { IsSimpleChange = true });
                UnityEngine.PlayerLoopRunner.RunFrames(2);
                Assert.True(manager.IsCurrentScene(UIManager.ViewScene.MyPage));
                Assert.True(manager.GetUiBaseOfCurrentScene().gameObject.activeSelf);
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(obj);
                names[UIManager.ViewScene.Title] = title;
                names[UIManager.ViewScene.MyPage] = home;
                // Mail is reset to the fixed name "Wizard.MailUI", not to a value saved before the
                // test.
                names[UIManager.ViewScene.Mail] = "Wizard.MailUI";
                Toolbox.ResourcesManager = null;
                Toolbox.AssetManager = null;
            }
        }

        [Fact]
        public void Dialog_ButtonRunsItsCallbackAndCloses()
        {
            GameObject obj = new GameObject("UIManager");
            try
            {
                UIManager manager = obj.AddComponent<UIManager>();
                // The dialog prefab the manager holds is inactive and is only used as a template.
                Assert.False(manager.DialogPrefab.gameObject.activeInHierarchy);

                DialogBase first = manager.CreateDialogClose();
                first.SetTitleLabel("Account");
                first.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
                // The dialog created later is stacked above the earlier one: it gets the higher
                // panel depth and becomes NowOpenDialog.
                DialogBase second = manager.CreateConfirmationDialog("Done");
                Assert.Same(second, manager.NowOpenDialog);
                Assert.True(second.GetPanelDepth() > first.GetPanelDepth());
                Assert.Equal("Done", second.GetText());

                bool pushed = false;
                bool closed = false;
                second.onPushButton1 = () => pushed = true;
                second.OnClose = () => closed = true;
                // Running button1's onClick calls onPushButton1 and closes the dialog, which calls
                // OnClose, so the earlier dialog becomes the open one again.
                EventDelegate.Execute(second.button1.onClick);
                Assert.True(pushed);
                Assert.True(closed);
                Assert.Same(first, manager.NowOpenDialog);

                bool withoutSelect = false;
                first.onCloseWithoutSelect = () => withoutSelect = true;
                // Closing through CloseLatestDialog counts as closing without a choice, so
                // onCloseWithoutSelect is called; after that no dialog is open.
                Assert.True(manager.CloseLatestDialog());
                Assert.True(withoutSelect);
                Assert.False(manager.isOpenDialog());
                UnityEngine.PlayerLoopRunner.RunFrames(1);
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(obj);
            }
        }
    }
}

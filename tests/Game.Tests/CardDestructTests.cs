/*
 * Tests the card destruction screen and the card list's sell-all flow against a local
 * GameServer.Server, stepping the player loop by hand. The constructor logs in and loads as the
 * other suites do, sending the load through Connect directly. It then crafts CARD_ID twice and
 * OTHER_CARD_ID once, so every test starts with two and one copies on the server. Tests drive
 * screens through UIManager and OnClick messages, then check the screen's state, the server's
 * goods and the labels.
 */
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
    /// The card destruction screen in the player loop: after login it opens through UIManager and
    /// pages the cards the player holds.
    /// </summary>
    [Collection("PlayerPrefs")]
    public class CardDestructTests : IDisposable
    {
        /// <summary>
        /// Crafted twice in the constructor, so two copies are held and they are the most a
        /// selection can take.
        /// </summary>
        private const int CARD_ID = 100011010;
        /// <summary>
        /// Crafted once in the constructor; it gives the destruction list a second plate.
        /// </summary>
        private const int OTHER_CARD_ID = 100011020;

        private readonly GameServer.Server _server = new GameServer.Server();
        private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);

        public CardDestructTests()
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
            var load = new LoadTask();
            load.SetParameter();
            bool loaded = false;
            // The callback sets loaded whatever the result, so a failed load only shows up in the
            // later waits.
            manager.StartCoroutine(manager.Connect(load, r => loaded = true));
            RunFramesUntil(() => loaded);
            CardMake make = new GameObject("CardDetail").AddComponent<CardMake>();
            int bought = 0;
            make.OnCardBuy = () => bought++;
            foreach (int id in new[] { CARD_ID, CARD_ID, OTHER_CARD_ID })
            {
                make.StartCardCraft(id);
                // expected is a new variable in each pass, so each lambda compares against its own
                // target. Example: with bought at 0 it waits for 1, so each craft finishes before
                // the next one starts.
                int expected = bought + 1;
                RunFramesUntil(() => bought == expected);
            }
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
            for (int step = 0; !done() && step < 10000; step++)
            {
                PlayerLoopRunner.Step();
                System.Threading.Thread.Sleep(1);
            }
            Assert.True(done(), "timed out");
        }

        [Fact]
        public void CardDestruct_OpensFromUIManager_OnTheCardsHeld()
        {
            UIManager ui = UIManager.GetInstance();
            ui.ChangeViewScene(UIManager.ViewScene.CardDestruct);
            // The cast requires the current scene's UI to be a CardDestructUI; IsSlideEnd waits
            // until its slide-in has finished before the plates are read.
            RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.CardDestruct) && ((Wizard.CardDestruct.CardDestructUI)ui.GetUiBaseOfCurrentScene()).IsSlideEnd);
            CardListTemplate[] shown = ui.GetUiBaseOfCurrentScene().GetComponentsInChildren<CardListTemplate>();
            // Ids are sorted because plate order is not checked; CARD_ID appears once even though
            // two copies are held, which shows one plate per card.
            Assert.Equal(new[] { CARD_ID, OTHER_CARD_ID }, shown.Select(c => c.Id).OrderBy(id => id).ToArray());

            // A click picks one copy; no more copies than are held.
            var screen = (Wizard.CardDestruct.CardDestructUI)ui.GetUiBaseOfCurrentScene();
            GameObject card = shown.First(c => c.Id == CARD_ID).gameObject;
            for (int i = 0; i < 3; i++)
            {
                // DontRequireReceiver keeps SendMessage from logging an error if no component
                // handles OnClick.
                card.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            }
            // Example: two copies are held, so of three clicks only two are counted and the third
            // is refused.
            Assert.Equal(2, screen.SelectionAreaList.CountSum);
        }

        /// <summary>
        /// The card list's sell all (BtnSellAll, the auto destruct mode, its red button) destroys the copies
        /// beyond three on the server, shows the new counts and red ether at once and closes its dialogs.
        /// </summary>
        [Fact]
        public void SellAll_DestroysTheCopiesBeyondThree_AndClosesItsDialogs()
        {
            // Five copies of CARD_ID and four of OTHER_CARD_ID, made through the card screen's CardMake.
            CardMake make = new GameObject("Craft").AddComponent<CardMake>();
            int bought = 0;
            make.OnCardBuy = () => bought++;
            foreach (int id in new[] { CARD_ID, CARD_ID, CARD_ID, OTHER_CARD_ID, OTHER_CARD_ID, OTHER_CARD_ID })
            {
                make.StartCardCraft(id);
                int expected = bought + 1;
                // Same per-craft wait as in the constructor, so each copy is on the server before
                // the next request is made.
                RunFramesUntil(() => bought == expected);
            }
            GameServer.Server.User user = _server.GetUser(Certification.ViewerId);
            // The ether is read before destruction as the baseline; the indexer throws if the
            // server has no red ether entry.
            int ether = user.Goods[(GameServer.Server.GOODS_RED_ETHER, 0)];
            UIManager ui = UIManager.GetInstance();
            ui.ChangeViewScene(UIManager.ViewScene.CardAllList);
            RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.CardAllList) && ui.GetUiBaseOfCurrentScene().GetComponentsInChildren<CardListTemplate>().Any(c => c.Id == CARD_ID));
            Component list = ui.GetUiBaseOfCurrentScene();

            list.transform.Find("BtnSellAll").gameObject.SendMessage("OnClick");
            // The auto destruct mode button exists only after BtnSellAll's view has opened, so it
            // is polled by name.
            RunFramesUntil(() => GameObject.Find("_btnAutoDestructMode") != null);
            GameObject.Find("_btnAutoDestructMode").SendMessage("OnClick");
            // The dialog is identified by its title key; button1 then confirms it.
            RunFramesUntil(() => ui.NowOpenDialog != null && ui.NowOpenDialog.transform.Find("_titleLabel").GetComponent<UILabel>().text == "Card_0065");
            ui.NowOpenDialog.button1.gameObject.SendMessage("OnClick");
            // This second dialog, with a different title, appears only after the server has
            // answered the destruction.
            RunFramesUntil(() => ui.NowOpenDialog != null && ui.NowOpenDialog.transform.Find("_titleLabel").GetComponent<UILabel>().text == "Card_0152");
            // Example: the constructor's two copies plus three crafts give five of CARD_ID, and
            // one plus three give four of OTHER_CARD_ID; cutting both to three destroys 2 + 1 = 3
            // copies.
            Assert.Equal(3, user.Goods[(GameServer.Server.GOODS_CARD, CARD_ID)]);
            Assert.Equal(3, user.Goods[(GameServer.Server.GOODS_CARD, OTHER_CARD_ID)]);
            // Three destroyed copies raise the ether by three times DESTROY_RED_ETHER.
            Assert.Equal(ether + 3 * GameServer.Server.DESTROY_RED_ETHER, user.Goods[(GameServer.Server.GOODS_RED_ETHER, 0)]);
            // The list's label must already show the new ether while the result dialog is still
            // open, without reopening the screen.
            Assert.Equal((ether + 3 * GameServer.Server.DESTROY_RED_ETHER).ToString(), list.transform.Find("RedEtherLabel").GetComponent<UILabel>().text);
            Assert.Equal("×3", list.GetComponentsInChildren<CardListTemplate>().First(c => c.Id == CARD_ID)._numLabel.text);
            ui.NowOpenDialog.button1.gameObject.SendMessage("OnClick");
            // Closing the result dialog must leave no dialog open.
            RunFramesUntil(() => ui.NowOpenDialog == null);
        }
    }
}

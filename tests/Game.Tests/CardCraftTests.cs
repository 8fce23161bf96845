/*
 * Exercises the card detail's craft panel, the card list and the ticket count dialog against a
 * local GameServer.Server, driving the client by stepping the player loop and sending OnClick
 * messages. Setup follows the login order: start the server, point the URL variable at it, clear
 * the loop and PlayerPrefs, find src/Resources by walking up from the test output directory, boot,
 * log in and load. Each test first gets its cards through CardMake.StartCardCraft, waiting for
 * OnCardBuy, and only then opens a screen. Dispose also clears Global.IS_LOAD_ALLDONE so that this
 * test's load state does not reach the next test.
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
    /// The card detail's craft panel and the ticket count in the player loop, against the server stand-in.
    /// </summary>
    [Collection("PlayerPrefs")]
    public class CardCraftTests : IDisposable
    {
        /// <summary>
        /// The card crafted and then destroyed in the first test, and the follower whose detail is
        /// opened first in the second.
        /// </summary>
        private const int CARD_ID = 100011020;

        private readonly GameServer.Server _server = new GameServer.Server();
        private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);

        public CardCraftTests()
        {
            _server.Start(GameServer.Server.FreePort());
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
            PlayerLoopRunner.Reset();
            PlayerPrefs.DeleteAll();
            string dir = AppContext.BaseDirectory;
            // Walks up one directory at a time; if no ancestor has src/Resources, GetDirectoryName
            // finally returns null and Path.Combine throws.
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
            Send(load);
        }

        private static void Send(NetworkTask task)
        {
            bool ended = false;
            Toolbox.NetworkManager.StartCoroutine(Toolbox.NetworkManager.Connect(task, r => ended = true));
            RunFramesUntil(() => ended);
        }

        public void Dispose()
        {
            PlayerLoopRunner.Reset();
            Resources.ResourcesRoot = null;
            Global.IS_LOAD_ALLDONE = false;
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _oldUrl);
            _server.Stop();
        }

        private static void RunFramesUntil(Func<bool> done)
        {
            // A cap of 10000 frames with 1 ms sleeps allows at least about 10 seconds before the
            // assertion below fails.
            for (int step = 0; !done() && step < 10000; step++)
            {
                PlayerLoopRunner.Step();
                System.Threading.Thread.Sleep(1);
            }
            Assert.True(done(), "timed out");
        }

        [Fact]
        public void DestructButton_IsDisabledOnceNoCopyIsHeld()
        {
            // One copy held, made through the card screen's CardMake.
            CardMake make = new GameObject("CardDetail").AddComponent<CardMake>();
            bool bought = false;
            // OnCardBuy fires when the craft completes, so the wait below ensures the server holds
            // the copy before the list is opened.
            make.OnCardBuy = () => bought = true;
            make.StartCardCraft(CARD_ID);
            RunFramesUntil(() => bought);

            UIManager ui = UIManager.GetInstance();
            ui.ChangeViewScene(UIManager.ViewScene.CardAllList);
            // Both parts are needed: the scene changes before its list is filled, so the card's
            // plate may not exist yet.
            RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.CardAllList) && ui.GetUiBaseOfCurrentScene().GetComponentsInChildren<CardListTemplate>().Any(c => c.Id == CARD_ID));
            ui.GetUiBaseOfCurrentScene().GetComponentsInChildren<CardListTemplate>().First(c => c.Id == CARD_ID).gameObject.SendMessage("OnClick");
            CardDetailUI detail = ui.GetUiBaseOfCurrentScene().GetComponentInChildren<CardDetailUI>();
            // The destruct button sits under the detail's craft panel and is only active once the
            // detail has been shown, which is why the wait comes next.
            UIButton destruct = detail.transform.Find("_craftPanel/_destructButton").GetComponent<UIButton>();
            RunFramesUntil(() => destruct.gameObject.activeInHierarchy);
            Assert.True(destruct.isEnabled);

            // Its one copy destroyed: nothing left to destroy, the button is disabled.
            destruct.gameObject.SendMessage("OnClick");
            // button1 of the confirmation dialog confirms the destruction.
            ui.NowOpenDialog.button1.gameObject.SendMessage("OnClick");
            // Waits for the held count to reach zero and for the button to become disabled, since
            // the button refreshes after the server answers.
            RunFramesUntil(() => PlayerStaticData.GetHaveUserGoods(UserGoods.Type.Card, CARD_ID) == 0 && !destruct.isEnabled);
        }

        [Fact]
        public void SpellDetail_AfterAFollowersDetail_ShowsOnlyTheSpellsText()
        {
            // A follower (Fighter) and a spell (Mana Bolt) made, one copy each.
            foreach (int id in new[] { CARD_ID, 100011070 })
            {
                CardMake make = new GameObject("CardDetail").AddComponent<CardMake>();
                bool bought = false;
                make.OnCardBuy = () => bought = true;
                make.StartCardCraft(id);
                RunFramesUntil(() => bought);
            }
            UIManager ui = UIManager.GetInstance();
            ui.ChangeViewScene(UIManager.ViewScene.CardAllList);
            // The null-conditionals make plate return null while there is no scene UI or no
            // matching plate yet, so the waits can poll it without throwing.
            Func<int, GameObject> plate = id => ui.GetUiBaseOfCurrentScene()?.GetComponentsInChildren<CardListTemplate>().FirstOrDefault(c => c.Id == id)?.gameObject;
            // Waits for the spell's plate, because the list must contain both cards before the
            // follower's plate is clicked.
            RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.CardAllList) && plate(100011070) != null);
            plate(CARD_ID).SendMessage("OnClick");
            CardDetailUI detail = ui.GetUiBaseOfCurrentScene().GetComponentInChildren<CardDetailUI>();
            // Inactive parts are searched as well, so their active state can be asserted; First
            // throws if no part has that name.
            Func<string, GameObject> part = n => detail.GetComponentsInChildren<Transform>(true).First(t => t.name == n).gameObject;
            // The detail must both show the follower's skill and accept interaction before its
            // return button is clicked.
            RunFramesUntil(() => part("UnitCardSkill").activeInHierarchy && detail.IsEnableShowDetail);

            // Back to the list and the spell's detail: its text, none of the follower's skill and values.
            part("ReturnButton").SendMessage("OnClick");
            // The detail must be hidden before the spell's plate is clicked; the same CardDetailUI
            // object is reused, so the follower's parts could still be showing.
            RunFramesUntil(() => !detail.gameObject.activeInHierarchy);
            plate(100011070).SendMessage("OnClick");
            RunFramesUntil(() => part("SpellCardSkill").activeInHierarchy);
            Assert.False(part("UnitCardSkill").activeInHierarchy);
            Assert.False(part("UnitCardAtkRight").activeInHierarchy);
        }

        [Fact]
        public void LegendPackTicket_ItsCountRowReadsItsDescription_AndGoesToItsPack()
        {
            // The ticket is placed on the server before MyPageTask, so the home answer carries it.
            _server.GetUser(Certification.ViewerId).Goods[(GameServer.Server.GOODS_ITEM, GameServer.Server.LEGEND_PACK_ID)] = 1;
            var home = new MyPageTask();
            home.SetParameter();
            Send(home);
            var other = new GameObject("MyPageOtherBtns").AddComponent<MyPageOtherButtons>();
            other.GetComponentsInChildren<Transform>(true).First(t => t.name == "_btnTicketCount").gameObject.SendMessage("OnClick");
            UserTicketCountContents row = null;
            // The assignment inside the lambda keeps the first row whose name label is filled; the
            // null-conditional covers the frames before the dialog opens.
            RunFramesUntil(() => (row = UIManager.GetInstance().NowOpenDialog?.GetComponentsInChildren<UserTicketCountContents>().FirstOrDefault(r => r.transform.Find("ItemNameLabel").GetComponent<UILabel>().text != "")) != null);
            Assert.Equal("Opens one Legend Card Pack.", row.transform.Find("InfoLabel").GetComponent<UILabel>().text);

            // Its go-to button opens the pack screen on the ticket's pack: the ticket layout, one held.
            row.transform.Find("ButtonChangeScene").gameObject.SendMessage("OnClick");
            // GameObject.Find returns null until the pack screen's ticket layout exists, and the
            // null-conditional keeps the wait polling until then.
            RunFramesUntil(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.Gacha) && GameObject.Find("_layoutPurchaseTicketButton/_layoutRoot/_haveItemLabel")?.GetComponent<UILabel>().text == "1");
        }
    }
}

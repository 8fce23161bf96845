using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard;
using Wizard.Bingo;
using Wizard.Lottery;
using Wizard.Scripts.Network.Data.TaskData.SpotCardExchange;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Shop and events against the server stand-in: a card pack bought with rupies, a crystal
    /// purchase through the PC payment path, a bingo draw and a lottery reward, through the
    /// program's own tasks while the player loop runs frames.
    /// </summary>
    [Collection("PlayerPrefs")]
    public class ShopTests : IDisposable
    {
        private readonly GameServer.Server _server = new GameServer.Server();
        private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);
        private readonly NetworkManager _manager;
        private readonly string _oldResourcesRoot = Resources.ResourcesRoot;

        public ShopTests()
        {
            _server.Start(GameServer.Server.FreePort());
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
            PlayerLoopRunner.Reset();
            GameObject boot = new GameObject("Network");
            Toolbox.DeviceManager = boot.AddComponent<DeviceManager>();
            _manager = Toolbox.NetworkManager = boot.AddComponent<NetworkManager>();
            Certification.InitializeFileds();
            PlayerPrefs.DeleteAll();
            _manager.Certification();
            Certification certification = _manager._certification;
            _manager.StartCoroutine(certification.Login());
            RunFramesUntil(() => certification.IsLoginDone);
        }

        public void Dispose()
        {
            PlayerLoopRunner.Reset();
            Toolbox.NetworkManager = null;
            Toolbox.DeviceManager = null;
            Toolbox.ResourcesManager = null;
            Resources.ResourcesRoot = _oldResourcesRoot;
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _oldUrl);
            _server.Stop();
        }

        private GameServer.Server.User User
        {
            get { return _server.GetUser(Certification.ViewerId); }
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

        /// <summary>
        /// Sends one task and runs frames until it ends; returns 1, or the result code it failed with.
        /// </summary>
        private int Send(NetworkTask task)
        {
            int code = 0;
            _manager.StartCoroutine(_manager.Connect(task, r => code = 1, r => code = -1, c => code = c, false, false, false, true));
            RunFramesUntil(() => code != 0);
            return code;
        }

        [Fact]
        public void CardPackBoughtWithRupies_OpensAndItsCardsReachTheCollection()
        {
            var pack = GameServer.Server.Packs.First(p => p.Value.Any(x => x.PayType == GameServer.Server.GOODS_RUPY));
            var price = pack.Value.First(x => x.PayType == GameServer.Server.GOODS_RUPY);
            int rupies = User.Goods[(GameServer.Server.GOODS_RUPY, 0)];

            PackOpenTask task = new PackOpenTask(false, null);
            task.SetParameter(pack.Key, price.GachaId, 1, 1, null);
            Assert.Equal(1, Send(task));

            var cards = Data.PackOpen.data.pack_list;
            Assert.Equal(GameServer.Server.CARDS_PER_PACK, cards.Count);
            Assert.Equal(rupies - price.Cost, PlayerStaticData.GetHaveUserGoods(UserGoods.Type.Rupy, 0));
            foreach (int cardId in cards.Select(c => c.card_id).Distinct())
            {
                int held = User.Goods[(GameServer.Server.GOODS_CARD, cardId)];
                Assert.Equal(cards.Count(c => c.card_id == cardId), held);
                Assert.Equal(held, PlayerStaticData.GetHaveUserGoods(UserGoods.Type.Card, cardId));
            }
        }

        [Fact]
        public void SpotCardExchange_SpendsThePointsForTheCardOnce_AShortageIsRefused()
        {
            User.Goods[(GameServer.Server.GOODS_SPOT_CARD_POINT, 0)] = GameServer.Server.SPOT_CARD_EXCHANGE_POINT * 3 / 2;
            var info = new SpotCardExchangeInfoTask();
            Assert.Equal(1, Send(info));
            Assert.Equal(GameServer.Server.SPOT_CARD_EXCHANGE_POINT * 3 / 2, info.HaveSpotCardPoint);
            SpotCardExchangeInfo card = info.SpotCardExchangeInfoList[0], other = info.SpotCardExchangeInfoList[1];
            Assert.Equal(SpotCardExchangeInfo.ExchangeStatus.EnableExchange, card.SpotCardExchangeStatus);
            User.Goods.TryGetValue((GameServer.Server.GOODS_CARD, card.CardId), out int held);

            var exchange = new SpotCardExchangeTask();
            exchange.SetParameter(card.CardId);
            Assert.Equal(1, Send(exchange));
            Assert.Equal(held + 1, PlayerStaticData.GetHaveUserGoods(UserGoods.Type.Card, card.CardId));
            Assert.Equal(GameServer.Server.SPOT_CARD_EXCHANGE_POINT / 2, PlayerStaticData.GetHaveUserGoods(UserGoods.Type.SpotCardPoint, 0));
            var after = new SpotCardExchangeInfoTask();
            Assert.Equal(1, Send(after));
            Assert.Equal(SpotCardExchangeInfo.ExchangeStatus.AlreadyExchange, after.SpotCardExchangeInfoList[0].SpotCardExchangeStatus);

            // The same card again, or another short of points, is refused.
            User.Goods[(GameServer.Server.GOODS_SPOT_CARD_POINT, 0)] = GameServer.Server.SPOT_CARD_EXCHANGE_POINT;
            Assert.Equal(GameServer.Server.RESULT_BAD_REQUEST, Send(exchange));
            User.Goods[(GameServer.Server.GOODS_SPOT_CARD_POINT, 0)] = GameServer.Server.SPOT_CARD_EXCHANGE_POINT - 1;
            exchange.SetParameter(other.CardId);
            Assert.Equal(GameServer.Server.RESULT_BAD_REQUEST, Send(exchange));
        }

        [Fact]
        public void PackPoints_AddedByEachPackBought_AreExchangedForACardOfThePack()
        {
            var pack = GameServer.Server.Packs.First(p => p.Value.Any(x => x.PayType == GameServer.Server.GOODS_RUPY));
            var price = pack.Value.First(x => x.PayType == GameServer.Server.GOODS_RUPY);
            User.Goods[(GameServer.Server.GOODS_RUPY, 0)] = price.Cost * GameServer.Server.GACHA_POINT_EXCHANGE;
            LoadTask load = new LoadTask();
            load.SetParameter();
            Assert.Equal(1, Send(load));
            PackOpenTask open = new PackOpenTask(false, null);
            open.SetParameter(pack.Key, price.GachaId, 1, GameServer.Server.GACHA_POINT_EXCHANGE / GameServer.Server.GACHA_POINT_PER_PACK, null);
            Assert.Equal(1, Send(open));
            PackInfoTask packs = new PackInfoTask(ApiType.Type.GetCrystalPackInfo);
            packs.SetParameter();
            Assert.Equal(1, Send(packs));
            GachaPointData points = Data.PackInfo.dataList.First(p => p.PackId == pack.Key).GachaPointData;
            Assert.Equal(GameServer.Server.GACHA_POINT_EXCHANGE, points.GachaPoint);
            Assert.True(points.IsExchangeableGachaPoint);

            var list = new GachaPointExchangeInfoTask();
            list.SetParameter(pack.Key, points.GachaPointPackId);
            Assert.Equal(1, Send(list));
            // Each class's tab finds its list, empty or not.
            Assert.Equal(Enumerable.Range(0, (int)Wizard.Battle.Card.CardBasePrm.ClanType.NONE), list.ExchangeableRewardListInClassDict.Keys.Select(c => (int)c).OrderBy(c => c));
            int cardId = list.ExchangeableRewardListInClassDict[Wizard.Battle.Card.CardBasePrm.ClanType.FOREST][0].CardId;
            int held = PlayerStaticData.GetHaveUserGoods(UserGoods.Type.Card, cardId);
            var exchange = new GachaPointExchangeTask();
            exchange.SetParameter(cardId, points.GachaPointPackId, pack.Key);
            Assert.Equal(1, Send(exchange));
            Assert.Equal(held + 1, PlayerStaticData.GetHaveUserGoods(UserGoods.Type.Card, cardId));
            Assert.Equal(1, Send(packs));
            Assert.Equal(0, Data.PackInfo.dataList.First(p => p.PackId == pack.Key).GachaPointData.GachaPoint);
            Assert.Equal(GameServer.Server.RESULT_BAD_REQUEST, Send(exchange));
        }

        [Fact]
        public void CardPackWithoutEnoughRupies_IsRefusedAndNothingIsTakenOrGiven()
        {
            var pack = GameServer.Server.Packs.First(p => p.Value.Any(x => x.PayType == GameServer.Server.GOODS_RUPY));
            var price = pack.Value.First(x => x.PayType == GameServer.Server.GOODS_RUPY);
            User.Goods[(GameServer.Server.GOODS_RUPY, 0)] = price.Cost - 1;
            Data.PackOpen.data = new PackOpenDetail();
            int rupiesHeld = PlayerStaticData.GetHaveUserGoods(UserGoods.Type.Rupy, 0);

            PackOpenTask task = new PackOpenTask(false, null);
            task.SetParameter(pack.Key, price.GachaId, 1, 1, null);
            Assert.Equal(GameServer.Server.RESULT_BAD_REQUEST, Send(task));

            // The refused answer's Parse leaves the last opening and the goods held as they were.
            Assert.Empty(Data.PackOpen.data.pack_list);
            Assert.Equal(rupiesHeld, PlayerStaticData.GetHaveUserGoods(UserGoods.Type.Rupy, 0));
        }

        [Fact]
        public void BingoDrawAndLotteryReward_ComeBackInTheNextInfoAndTheGoodsHeld()
        {
            BingoInfoTask info = new BingoInfoTask();
            info.SetParameter(false);
            Assert.Equal(1, Send(info));
            Assert.DoesNotContain(info.Result.SquareDataList, s => s.IsOpen);
            BingoDrawTask draw = new BingoDrawTask();
            draw.SetParameter(2, Certification.ViewerId);
            Assert.Equal(1, Send(draw));
            BingoInfoTask after = new BingoInfoTask();
            after.SetParameter(false);
            Assert.Equal(1, Send(after));
            Assert.Equal(info.Result.BingoTicketNum - 2, after.Result.BingoTicketNum);
            Assert.Equal(draw.Result.HitSquareIdList.Distinct().OrderBy(id => id), after.Result.SquareDataList.Where(s => s.IsOpen).Select(s => s.SquareId));

            LotteryInfoTask lottery = new LotteryInfoTask();
            lottery.SetParameter(GameServer.Server.LOTTERY_CAMPAIGN_ID);
            Assert.Equal(1, Send(lottery));
            LotteryRewardData entry = lottery.Result.LotteryRewardList[0];
            Assert.Equal(LotteryRewardData.eLotteryRewardState.NotReceived, entry.state);
            LotteryReceiveTask receive = new LotteryReceiveTask();
            receive.SetParameter(entry.MissionId);
            Assert.Equal(1, Send(receive));
            Assert.Equal(LotteryRewardData.eLotteryRewardState.Received, receive.Result.state);
            receive.Result.UpdateHaveUserGoodsByNormalRwardList();
            Assert.Equal(GameServer.Server.START_RUPY + entry.NormalGotRewardList.Sum(r => r.RewardGotNum), PlayerStaticData.GetHaveUserGoods(UserGoods.Type.Rupy, 0));
        }
        [Fact]
        public void BattlePassScreen_OpensFromUIManagerWithTheUsersSeason()
        {
            User.BattlePassPoint = 250;
            LoadTask load = new LoadTask();
            load.SetParameter();
            Assert.Equal(1, Send(load));

            GameObject ui = new GameObject("UIManager");
            Toolbox.ResourcesManager = ui.AddComponent<ResourcesManager>();
            UIManager manager = ui.AddComponent<UIManager>();
            manager.CreatFadeBlack();
            manager.ChangeViewScene(UIManager.ViewScene.BattlePass, new UIManager.ChangeViewSceneParam { IsSimpleChange = true });
            RunFramesUntil(() => manager.IsCurrentScene(UIManager.ViewScene.BattlePass) && manager.IsFadeIn);

            Transform screen = manager.GetUiBaseOfCurrentScene().transform;
            Assert.IsType<BattlePass>(manager.GetUiBaseOfCurrentScene());
            Transform header = screen.Find("_battlePassHeader");
            Assert.Equal("Season " + GameServer.Server.BATTLE_PASS_SEASON_ID, header.Find("_seasonNameLabel").GetComponent<UILabel>().text);
            Assert.Equal("2/" + GameServer.Server.BATTLE_PASS_MAX_LEVEL, header.Find("_levelLabel").GetComponent<UILabel>().text);
            Assert.Equal("50", header.Find("_nextLevelPointLabel").GetComponent<UILabel>().text);
            Assert.True(screen.Find("_premiumPassPurchaseButton").gameObject.activeSelf);
        }
        [Fact]
        public void LeaderPopularityVote_TheVoteOfEachClassComesBackInTheInfo()
        {
            // The candidates' card data come from the card master the game ships, as in the player.
            Resources.ResourcesRoot = GameServer.Server.ShippedPath("src/Resources");
            Toolbox.ResourcesManager = new GameObject("Resources").AddComponent<ResourcesManager>();
            var info = new Wizard.PopularityVote.Leader.InfoTask();
            Assert.Equal(1, Send(info));
            Assert.False(info.SceneInfo.IsCompleteVote);
            var candidates = info.SceneInfo.CandidateCardInfosPerClass;
            int[] votes = candidates.Select(c => c.CardInfos[c.CardInfos.Count - 1].CardId).ToArray();

            Assert.Equal(1, Send(new Wizard.PopularityVote.Leader.VoteTask(votes)));
            var after = new Wizard.PopularityVote.Leader.InfoTask();
            Assert.Equal(1, Send(after));
            Assert.True(after.SceneInfo.IsCompleteVote);
            Assert.Equal(candidates.Select(c => c.ClassId), after.SceneInfo.VotedCardInfos.Select(v => v.ClassId));
            Assert.Equal(votes, after.SceneInfo.VotedCardInfos.Select(v => v.CardInfo.CardId));
        }
    }
    /// <summary>
    /// The shop and the bingo as the player reaches them from the home screen after the start.
    /// </summary>
    [Collection("PlayerPrefs")]
    public class ShopScreenTests : IDisposable
    {
        private readonly GameServer.Server _server = new GameServer.Server { NewUserTutorialStep = GameServer.Server.TUTORIAL_DONE_STEP };
        private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);
        private readonly string _oldRoot = Application.DataRoot;

        public ShopScreenTests()
        {
            _server.Start(GameServer.Server.FreePort());
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
            Application.DataRoot = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "shop-" + Guid.NewGuid().ToString("N"));
            PlayerPrefs.Reload();
            Resources.ResourcesRoot = GameServer.Server.ShippedPath("src/Resources");
            PlayerLoopRunner.Reset();
        }

        public void Dispose()
        {
            PlayerLoopRunner.Reset();
            GameMgr.Destroy();
            PlayerStaticData.UserName = "";
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _oldUrl);
            Application.DataRoot = _oldRoot;
            PlayerPrefs.Reload();
            Resources.ResourcesRoot = null;
            _server.Stop();
        }

        private static void Step(Func<bool> done, string what = "")
        {
            for (int step = 0; !done() && step < 30000; step++)
            {
                PlayerLoopRunner.Step();
                System.Threading.Thread.Sleep(1);
            }
            Assert.True(done(), "timed out " + what);
        }

        // Waits for the object, lets its panel settle and taps it.
        private static void Click(string path)
        {
            Step(() => GameObject.Find(path) != null, path);
            PlayerLoopRunner.RunFrames(60);
            GameObject.Find(path).SendMessage("OnClick");
        }

        private static void Home()
        {
            new GameObject("BootSystem").AddComponent<BootSystem>();
            Step(() => GameObject.Find("BtnTouchStart") != null);
            Step(() =>
            {
                GameObject.Find("BtnTouchStart").SendMessage("OnClick");
                return UIManager.GetInstance().NowOpenDialog != null;
            });
            while (true)
            {
                Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.MyPage) || UIManager.GetInstance().NowOpenDialog != null);
                DialogBase dialog = UIManager.GetInstance().NowOpenDialog;
                if (dialog == null)
                {
                    break;
                }
                string title = dialog.transform.Find("_titleLabel").GetComponent<UILabel>().text;
                if (title == "Title_0001")
                {
                    dialog.InputAreaObjs.GetComponent<UIInput>().value = "Taro";
                }
                dialog.transform.Find(title == "Account_0082" ? "button2" : "button1").gameObject.SendMessage("OnClick");
                Step(() => dialog == null || !dialog.IsOpen());
            }
            Step(() => MyPageMenu.Instance != null && MyPageMenu.Instance.IsSetupComplete, "home");
        }

        /// <summary>
        /// From the Shop page the card pack screen shows the pack's rupy price with the rupies the
        /// load gave; the purchase (count, confirmation) opens a pack whose cards reach the
        /// collection on the server and in the client, and the screen comes back to its packs.
        /// </summary>
        [Fact]
        public void CardPackBoughtWithRupiesFromTheShopPage_OpensIntoTheCollection()
        {
            Home();
            UIManager ui = UIManager.GetInstance();
            ui._Footer._underButtons[5].SendMessage("OnClick");
            Click("_cardButton");
            Click("_buyCardPackButton");
            // The pack's rupy price shows (its cost label's text) once the pack list is laid out.
            Step(() => ui.IsCurrentScene(UIManager.ViewScene.Gacha) && GameObject.Find("_layoutPurchaseRupyButton/_layoutRoot/_buyCostLabel")?.GetComponent<UILabel>().text == "Shop_0059", "pack screen");
            GameServer.Server.User user = _server.GetUser(Certification.ViewerId);
            int rupies = user.Goods[(GameServer.Server.GOODS_RUPY, 0)];
            Assert.Equal(rupies, PlayerStaticData.UserRupyCount);
            var held = user.Goods.Where(g => g.Key.Item1 == GameServer.Server.GOODS_CARD).ToDictionary(g => g.Key.Item2, g => g.Value);

            // Two packs bought in one visit: each opening shows the skip button while its cards turn (the second is skipped with
            // it), the finish button only once all are turned; over the packs, before and after, neither shows.
            var drawn = new List<int>();
            for (int open = 0; open < 2; open++)
            {
                Assert.Null(GameObject.Find("_cardPackManager/_skipButton"));
                Assert.Null(GameObject.Find("_cardPackManager/_finishButton"));
                Click("_layoutPurchaseRupyButton/_layoutRoot/_purchaseButton");
                Click("_prefabDialogSelectBuyNumber(Clone)/_buttonPurchase");
                Step(() => ui.NowOpenDialog != null && ui.NowOpenDialog.transform.Find("_prefabDialogPurchaseConfirm(Clone)") != null, "confirmation");
                PlayerLoopRunner.RunFrames(60);
                // The pack's confirmation shows its pack points, not the pre-release points nor the free packs.
                Assert.NotNull(GameObject.Find("_prefabDialogPurchaseConfirm(Clone)/_pointRoot"));
                Assert.Null(GameObject.Find("_prefabDialogPurchaseConfirm(Clone)/_preReleasePointRoot"));
                Assert.Null(GameObject.Find("_prefabDialogPurchaseConfirm(Clone)/_freePackRoot"));
                ui.NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");
                Step(() => GameObject.Find("_cardRoot/Card" + (GameServer.Server.CARDS_PER_PACK - 1)) != null, "opened pack");
                // A card waiting to turn shows no boss rush icon.
                Assert.Equal(string.Empty, GameObject.Find("_cardRoot/Card" + (GameServer.Server.CARDS_PER_PACK - 1)).GetComponent<CardListTemplate>()._nameLabel.text);
                Assert.Null(GameObject.Find("_cardRoot/Card" + (GameServer.Server.CARDS_PER_PACK - 1) + "/_bossRushIconSprite"));
                Assert.NotNull(GameObject.Find("_cardPackManager/_skipButton"));
                Assert.Null(GameObject.Find("_cardPackManager/_finishButton"));
                // The pack list hides with its panel while the cards show: its skip toggle, drumroll, format buttons and purchase layouts.
                foreach (string listPart in new[] { "_skipToggleBtn", "_drumrollManager", "_rotationBtn", "_unlimitedBtn", "_packAreaLayout", "_layoutPurchaseRupyButton" })
                {
                    Assert.Null(GameObject.Find(listPart));
                }
                if (open == 1)
                {
                    GameObject.Find("_cardPackManager/_skipButton").SendMessage("OnClick");
                    Assert.NotNull(GameObject.Find("_cardPackManager/_finishButton"));
                }
                // Each card opened shows its name from the card master, in the open: no fade or loading over it.
                PlayerLoopRunner.RunFrames(300);
                Assert.False(ui.IsFadeClosed || ui.LoadingViewManager.IsOpenAny());
                for (int i = 0; i < GameServer.Server.CARDS_PER_PACK; i++)
                {
                    Assert.Equal(CardMaster.GetInstance().GetCardParameterFromId(Data.PackOpen.data.pack_list[i].card_id).CardName, GameObject.Find("_cardRoot/Card" + i).GetComponent<CardListTemplate>()._nameLabel.text);
                }
                if (open == 0)
                {
                    // A pack card's detail shows no count, as its plate shows none: CardNum hides with its label.
                    Click("_cardRoot/Card3");
                    Step(() => GameObject.Find("_cardDetailPrefab(Clone)/_nameValueLabel") != null, "card detail");
                    Assert.Null(GameObject.Find("_cardNumLabel"));
                    Click("_cardDetailPrefab(Clone)/ReturnButton");
                    Step(() => GameObject.Find("_cardDetailPrefab(Clone)/_nameValueLabel") == null, "detail closed");
                }
                Assert.Null(GameObject.Find("_cardPackManager/_skipButton"));
                Click("_cardPackManager/_finishButton");
                Step(() => !((GachaUI)ui.GetUiBaseOfCurrentScene()).IsDuringPackOpen && GameObject.Find("_cardPackTopPanel") != null, "packs again");
                Assert.NotNull(GameObject.Find("_cardPackTopPanel/_packAreaLayout/_layoutPurchaseRupyButton"));
                if (open == 1)
                {
                    // The skipped opening shows its cards in the result dialog.
                    Step(() => ui.NowOpenDialog?.transform.Find("_titleLabel")?.GetComponent<UILabel>().text == "Shop_0010", "result");
                    ui.NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");
                    Step(() => ui.NowOpenDialog == null, "result closed");
                }
                // No campaign was applied: no notice waits to be closed.
                Assert.Null(ui.NowOpenDialog);
                drawn.AddRange(Data.PackOpen.data.pack_list.Select(c => c.card_id));
            }
            Assert.Null(GameObject.Find("_cardPackManager/_skipButton"));
            Assert.Null(GameObject.Find("_cardPackManager/_finishButton"));

            Assert.Equal(2 * GameServer.Server.CARDS_PER_PACK, drawn.Count);
            Assert.Equal(rupies - 2 * GameServer.Server.PACK_COST, user.Goods[(GameServer.Server.GOODS_RUPY, 0)]);
            Assert.Equal(rupies - 2 * GameServer.Server.PACK_COST, PlayerStaticData.UserRupyCount);
            foreach (int cardId in drawn.Distinct())
            {
                int have = (held.TryGetValue(cardId, out int h) ? h : 0) + drawn.Count(id => id == cardId);
                Assert.Equal(have, user.Goods[(GameServer.Server.GOODS_CARD, cardId)]);
                Assert.Equal(have, GameMgr.GetIns().GetDataMgr().GetPossessionCardNum(cardId));
            }
            // Back gives the shop tab, no fade left over it as home's ring makes its cards again; the footer then opens the Other tab.
            Click("Gacha/TopBar/BackButton");
            Step(() => ui.IsCurrentScene(UIManager.ViewScene.MyPage) && MyPageMenu.Instance.IsSetupComplete && MyPageMenu.Instance.currentIndex == 5, "shop tab");
            PlayerLoopRunner.RunFrames(300);
            Assert.Null(GameObject.Find("_loadingLayerObject/Fade/FadeSprite"));
            ui._Footer._underButtons[6].SendMessage("OnClick");
            Step(() => MyPageMenu.Instance.currentIndex == 6, "other tab");
        }

        /// <summary>
        /// The spot card exchange's list is its dialog's: shown in it, gone from the shop page once
        /// it closes, and shown again by the next opening.
        /// </summary>
        [Fact]
        public void SpotCardExchangeList_GoesWithItsDialog_AndComesBackWithTheNext()
        {
            Home();
            UIManager ui = UIManager.GetInstance();
            ui._Footer._underButtons[5].SendMessage("OnClick");
            Click("_cardButton");
            for (int open = 0; open < 2; open++)
            {
                Click("_exchangeSpotCardButton");
                Step(() => ui.NowOpenDialog?.transform.Find("_dialogSpotCardExchange/_scrollView/_plateGrid")?.childCount > 0, "list");
                // Each plate shows its card (SpotCardExchangePlate.SetCardObject), made as a card list's cards are.
                Transform[] plates = ui.NowOpenDialog.transform.Find("_dialogSpotCardExchange/_scrollView/_plateGrid").Cast<Transform>().Where(p => p.gameObject.activeSelf).ToArray();
                Step(() => plates.All(p => p.Find("_objCardRoot").childCount > 0), "cards");
                foreach (Transform plate in plates)
                {
                    string name = plate.Find("_labelSpotCardName").GetComponent<UILabel>().text;
                    CardListTemplate card = plate.Find("_objCardRoot").GetChild(0).GetComponent<CardListTemplate>();
                    Assert.Equal(name, card._nameLabel.text);
                    Assert.Equal(CardMaster.GetInstance().GetCardParameterFromId(card.Id).Cost.ToString(), card._costLabel.text);
                }
                ui.NowOpenDialog.transform.Find("_closeButton").gameObject.SendMessage("OnClick");
                Step(() => ui.NowOpenDialog == null, "closed");
                Assert.Null(GameObject.Find("_plateGrid/_plateOriginal"));
            }
        }

        /// <summary>
        /// Free packs (twenty, ten an open) opened twice: the free layout counts the opens left, and
        /// with none left it goes.
        /// </summary>
        [Fact]
        public void FreePacksOpenedToNone_TheirLayoutCountsDownAndGoes()
        {
            Home();
            _server.GetUser(Certification.ViewerId).FreePacks = 20;
            UIManager ui = UIManager.GetInstance();
            ui._Footer._underButtons[5].SendMessage("OnClick");
            Click("_cardButton");
            Click("_buyCardPackButton");
            Func<string> left = () => GameObject.Find("_layoutPurchaseFree10PacksButton/_layoutRoot/_haveItemLabel")?.GetComponent<UILabel>().text;
            Step(() => left() == "2", "free packs");
            Click("_firstTipsPrefab(Clone)/_closeButton");
            Click("_skipToggleBtn");
            foreach (string after in new[] { "1", null })
            {
                Click("_layoutPurchaseFree10PacksButton/_layoutRoot/_purchaseButton");
                Step(() => ui.NowOpenDialog != null, "confirmation");
                ui.NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");
                // The finish button is there before the purchase is answered; it finishes the opened pack.
                Step(() => GameObject.Find("_cardRoot/Card0") != null, "opened pack");
                // The turned card shows its cost, as a card list's card does.
                Assert.Equal(CardMaster.GetInstance().GetCardParameterFromId(Data.PackOpen.data.pack_list[0].card_id).Cost.ToString(), GameObject.Find("_cardRoot/Card0/_costLabel").GetComponent<UILabel>().text);
                Click("_cardPackManager/_finishButton");
                Step(() => ui.NowOpenDialog != null && ui.NowOpenDialog.transform.Find("_titleLabel").GetComponent<UILabel>().text == "Shop_0010" && GameObject.Find("cardObjPool")?.transform.childCount > 0, "result");
                ui.NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");
                Step(() => left() == after, "packs again");
            }
        }

        /// <summary>
        /// The sleeve page lists each sleeve of the series, the last one is bought with rupies, and
        /// the page's back button goes home to the shop page with its supply menu.
        /// </summary>
        [Fact]
        public void SleevePage_ListsTheSeriesSleevesAndBuysTheLast_BackGoesToTheSupplyMenu()
        {
            Home();
            UIManager ui = UIManager.GetInstance();
            ui._Footer._underButtons[5].SendMessage("OnClick");
            Click("_supplyButton");
            // The supply menu shows its own buttons, not the card menu's.
            Assert.Null(GameObject.Find("_buyDeckButton"));
            Click("_buyCardSleeveButton");
            Step(() => ui.IsCurrentScene(UIManager.ViewScene.CardSleevePurchasePage), "sleeve page");
            int last = GameServer.Server.SLEEVE_IDS.Length - 1;
            Step(() => GameObject.Find("_wrapContent/" + last + "/_nameLabel")?.GetComponent<UILabel>().text == "Sleeve " + (last + 1), "last sleeve");
            Click("_wrapContent/" + last + "/_buyButton");
            Click("_buyRupyButton");
            Step(() => ui.NowOpenDialog != null && ui.NowOpenDialog.transform.Find("_PrefabDialogPurchaseConfirm(Clone)") != null, "confirmation");
            // A sleeve's confirmation shows no pack points nor free packs.
            Assert.All(new[] { "_pointRoot", "_preReleasePointRoot", "_freePackRoot" }, r => Assert.Null(GameObject.Find("_PrefabDialogPurchaseConfirm(Clone)/" + r)));
            ui.NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");
            Step(() => GameObject.Find("_wrapContent/" + last + "/_purchasedMark") != null, "bought");
            Assert.Equal(1, _server.GetUser(Certification.ViewerId).Goods[(GameServer.Server.GOODS_SLEEVE, GameServer.Server.SLEEVE_IDS[last])]);
            ui.NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");
            Click("CardSleevePurchasePage/TopBar/BackButton");
            Step(() => ui.IsCurrentScene(UIManager.ViewScene.MyPage) && GameObject.Find("_buyCardSleeveButton") != null, "supply menu");
        }

        /// <summary>
        /// The home's bingo banner opens the bingo page; a draw with one ticket fades the page
        /// dark, plays the draw and stamps the drawn square on the sheet, then gives the touch back.
        /// </summary>
        [Fact]
        public void BingoDrawFromTheHomeBanner_StampsTheDrawnSquare()
        {
            Home();
            Click("_bannerPrefab/_uiWrapContent/1");
            Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.Bingo) && GameObject.Find("_bingoTicketAreaLayout/_layoutRoot/_haveItemLabel")?.GetComponent<UILabel>().text == GameServer.Server.BINGO_START_TICKETS.ToString(), "bingo page");
            if (GameObject.Find("_firstTipsPrefab(Clone)/_closeButton") != null)
            {
                Click("_firstTipsPrefab(Clone)/_closeButton");
            }
            Click("_bingoTicketAreaLayout/_layoutRoot/_purchaseButton");
            Click("_prefabDialogSelectBuyNumber(Clone)/_buttonPurchase");
            Step(() => GameObject.Find("_stampTexutre") != null && GameMgr.GetIns().GetInputMgr().isBackKeyEnable, "stamp");

            GameServer.Server.User user = _server.GetUser(Certification.ViewerId);
            Assert.Equal(GameServer.Server.BINGO_START_TICKETS - GameServer.Server.BINGO_DRAW_COST, user.BingoTickets);
            Assert.Single(user.BingoOpened);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<BingoSheetBlock>().Where(b => b.transform.Find("_stampTexutre") != null && b.transform.Find("_stampTexutre").gameObject.activeInHierarchy));
        }

        /// <summary>
        /// A bingo line's reward comes with the draw that completes the line: its rupies are given
        /// once and its side bar row is marked; no row, complete or not, offers a receive button.
        /// </summary>
        [Fact]
        public void BingoLineCompletedByADraw_GivesItsRewardOnceAndMarksItsRow()
        {
            Home();
            // Square 25 alone stays closed: its row, column and diagonal (lines 5, 10, 11) are incomplete; on the last sheet, which stays when completed.
            _server.GetUser(Certification.ViewerId).BingoSheet = GameServer.Server.BINGO_SHEETS;
            _server.GetUser(Certification.ViewerId).BingoOpened.UnionWith(Enumerable.Range(1, 24));
            Click("_bannerPrefab/_uiWrapContent/1");
            Func<AchievementWindowBase[]> rows = () => GameObject.Find("_bingoRewardsGrid").GetComponentsInChildren<AchievementWindowBase>();
            Step(() => GameObject.Find("_bingoRewardsGrid") != null && rows().Length == 12, "side bar");
            Assert.Equal(new[] { "5", "10", "11" }, rows().Where(r => r.Type == AchievementWindowBase.AchievementType.Running).Select(r => r.GetComponentInChildren<UILabel>().text));
            Assert.DoesNotContain(rows(), r => r.transform.Find("_receiveButton").gameObject.activeSelf);
            if (GameObject.Find("_firstTipsPrefab(Clone)/_closeButton") != null)
            {
                Click("_firstTipsPrefab(Clone)/_closeButton");
            }
            int rupies = PlayerStaticData.GetHaveUserGoods(UserGoods.Type.Rupy, 0);
            Click("_bingoTicketAreaLayout/_layoutRoot/_purchaseButton");
            Click("_prefabDialogSelectBuyNumber(Clone)/_buttonPurchase");
            Click("_hiddenFullScreenButton");
            Step(() => UIManager.GetInstance().NowOpenDialog != null, "line rewards");
            Assert.Equal(rupies + 3 * GameServer.Server.BINGO_LINE_RUPY, PlayerStaticData.GetHaveUserGoods(UserGoods.Type.Rupy, 0));
            UIManager.GetInstance().NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");
            Step(() => rows().Length == 12 && rows().All(r => r.Type == AchievementWindowBase.AchievementType.Clear), "rows marked");
            Assert.DoesNotContain(rows(), r => r.transform.Find("_receiveButton").gameObject.activeSelf);
            Assert.Equal(rupies + 3 * GameServer.Server.BINGO_LINE_RUPY, _server.GetUser(Certification.ViewerId).Goods[(GameServer.Server.GOODS_RUPY, 0)]);
        }

        /// <summary>
        /// The items history of 40 entries (ten rows recycled by its wrap content) scrolls by a
        /// finger on a row: dragged up three times and down four (the last past the first entry),
        /// it shows consecutive entries after each drag and at the end its first entries again.
        /// </summary>
        [Fact]
        public void ItemsHistoryOfFortyEntries_DraggedUpAndBackReturnsToItsFirstEntries()
        {
            Home();
            GameServer.Server.User user = _server.GetUser(Certification.ViewerId);
            for (int i = 1; i <= 40; i++)
            {
                GameServer.Server.Acquire(user, GameServer.Server.GOODS_RUPY, 0, i, "Entry " + i);
            }
            UIManager.GetInstance()._Footer._underButtons[6].SendMessage("OnClick");
            Click("_btnItemsHistory");
            // The rows shown, top first (the newest entry first).
            Func<AchievementWindowBase[]> rows = () => GameObject.Find("_dialogRewardScroll(Clone)")?.GetComponentsInChildren<AchievementWindowBase>().OrderByDescending(r => r.transform.position.y).ToArray() ?? new AchievementWindowBase[0];
            Func<string[]> shown = () => rows().Select(r => r.transform.Find("_labelTitle").GetComponent<UILabel>().text).ToArray();
            Step(() => shown().FirstOrDefault() == "Entry 40", "history");
            string[] opening = shown();
            Assert.DoesNotContain("Entry 30", opening);
            for (int i = 0; i < 7; i++)
            {
                DragUp(rows()[2].gameObject, i < 3 ? 300f : -300f);
                string[] now = shown();
                int top = int.Parse(now[0].Substring(6));
                Assert.Equal(i < 3 ? 38 - 3 * i : Math.Min(40, 32 + 3 * (i - 2)), top);
                Assert.Equal(Enumerable.Range(0, now.Length).Select(k => "Entry " + (top - k)), now);
                // No row lies beyond the view by more than a row.
                Vector3[] view = rows()[0].GetComponentInParent<UIScrollView>().panel.worldCorners;
                Assert.All(rows(), r => Assert.InRange(r.transform.position.y, view[0].y - 100f, view[1].y + 100f));
            }
            Assert.Equal(opening, shown());
        }

        /// <summary>An items history of one entry keeps its row at the top of its view after a drag either way.</summary>
        [Fact]
        public void ItemsHistoryOfOneEntry_DraggedEitherWayKeepsItsRowAtTheTop()
        {
            Home();
            GameServer.Server.Acquire(_server.GetUser(Certification.ViewerId), GameServer.Server.GOODS_RUPY, 0, 1, "Entry 1");
            UIManager.GetInstance()._Footer._underButtons[6].SendMessage("OnClick");
            Click("_btnItemsHistory");
            Func<AchievementWindowBase> row = () => GameObject.Find("_dialogRewardScroll(Clone)")?.GetComponentsInChildren<AchievementWindowBase>().FirstOrDefault(r => r.name == "Item");
            Step(() => row() != null, "history");
            PlayerLoopRunner.RunFrames(60);
            Camera camera = UIManager.GetInstance().getCamera();
            float top = camera.WorldToScreenPoint(row().transform.position).y;
            foreach (float dy in new[] { 300f, -300f })
            {
                DragUp(row().gameObject, dy);
                PlayerLoopRunner.RunFrames(120);
                AchievementWindowBase shown = row();
                Assert.True(shown != null && Mathf.Abs(camera.WorldToScreenPoint(shown.transform.position).y - top) < 1f, "row at the top after " + dy);
            }
        }

        // A finger on the object, as the player's drag moves it (NGUI's touch on it): down, dy pixels up over five frames, held, up.
        internal static void DragUp(GameObject go, float dy)
        {
            Camera camera = UIManager.GetInstance().getCamera();
            Vector2 start = camera.WorldToScreenPoint(go.transform.position);
            UICamera.ProcessTouch(go, camera, start, true, false);
            PlayerLoopRunner.RunFrames(3);
            for (int i = 1; i <= 5; i++)
            {
                UICamera.ProcessTouch(go, camera, start + new Vector2(0f, dy * i / 5f), false, false);
                PlayerLoopRunner.RunFrames(i == 5 ? 4 : 1);
            }
            UICamera.ProcessTouch(go, camera, start + new Vector2(0f, dy), false, true);
            PlayerLoopRunner.RunFrames(1);
        }
    }
}

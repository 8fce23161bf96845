using System;
using System.Collections.Generic;
using System.Diagnostics;
using Cute;
using UnityEngine;
using Wizard;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Cards and decks job against the server stand-in: creating and destroying cards through the
    /// card screen's CardMake, as the card details and the card list use it.
    /// </summary>
    [Collection("PlayerPrefs")]
    public class HomeRoundTripTests : IDisposable
    {
        private const int CARD_ID = 100011010;

        private readonly GameServer.Server _server = new GameServer.Server();
        private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);
        private readonly NetworkManager _manager;

        public HomeRoundTripTests()
        {
            _server.Start(GameServer.Server.FreePort());
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
            PlayerLoopRunner.Reset();
            GameObject boot = new GameObject("Network");
            Toolbox.DeviceManager = boot.AddComponent<DeviceManager>();
            _manager = boot.AddComponent<NetworkManager>();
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

        [Fact]
        public void CardCreateAndDestroy_ThroughCardMake_ChangeTheCountsHeld()
        {
            CardMake make = new GameObject("CardDetail").AddComponent<CardMake>();
            int bought = 0;
            make.OnCardBuy = () => bought++;
            make.StartCardCraft(CARD_ID);
            RunFramesUntil(() => bought == 1);
            make.StartCardCraft(CARD_ID);
            RunFramesUntil(() => bought == 2);
            Assert.Equal(2, PlayerStaticData.GetHaveUserGoods(UserGoods.Type.Card, CARD_ID));

            bool sold = false;
            make.OnCardSell = () => sold = true;
            make.StartCardDestruct(CARD_ID);
            RunFramesUntil(() => sold);
            Assert.Equal(1, PlayerStaticData.GetHaveUserGoods(UserGoods.Type.Card, CARD_ID));

            // Destroying a set: each card of the set is reported, and the screen is told at the end.
            var soldIds = new List<int>();
            bool closed = false;
            make.OnCardSellId = soldIds.Add;
            make.OnClose = () => closed = true;
            make.StartDestructAll(new Dictionary<int, int> { { CARD_ID, 1 } });
            RunFramesUntil(() => closed);
            Assert.Equal(new[] { CARD_ID }, soldIds.ToArray());
            Assert.Equal(0, PlayerStaticData.GetHaveUserGoods(UserGoods.Type.Card, CARD_ID));
        }

        [Fact]
        public void DestroyingAnEmptySet_EndsAtOnceWithoutTheServer()
        {
            CardMake make = new GameObject("CardList").AddComponent<CardMake>();
            bool finished = false;
            bool closed = false;
            make.OnClose = () => closed = true;
            make.StartDestructAll(new Dictionary<int, int> { { CARD_ID, 0 } }, () => finished = true);
            Assert.True(finished);
            Assert.True(closed);
            Assert.False(make.IsConnecting);
        }
    }
}

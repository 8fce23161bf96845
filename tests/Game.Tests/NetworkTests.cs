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
    /// The network layer against the server stand-in on loopback: tasks go through the program's
    /// NetworkManager while the player loop runs frames.
    /// </summary>
    [Collection("PlayerPrefs")]
    public class NetworkTests : IDisposable
    {
        private readonly GameServer.Server _server = new GameServer.Server();
        private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);
        private readonly NetworkManager _manager;

        public NetworkTests()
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
        }

        public void Dispose()
        {
            PlayerLoopRunner.Reset();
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

        /// <summary>
        /// Sends one task and runs frames until it ends; returns the result code it ended with.
        /// </summary>
        private int Send(NetworkTask task)
        {
            int code = 0;
            _manager.StartCoroutine(_manager.Connect(task, r => code = 1, r => code = -1, c => code = c, false, false, false, true));
            RunFramesUntil(() => code != 0);
            return code;
        }

        [Fact]
        public void SignUpLoginAndOneTaskOfEachFamily_RoundTripThroughTheServer()
        {
            // Sign-up, then the login check: viewer and session come from the server.
            Certification certification = _manager._certification;
            _manager.StartCoroutine(certification.Login());
            RunFramesUntil(() => certification.IsLoginDone);
            Assert.Equal(1, certification.LoginResultCode);
            Assert.NotNull(_server.GetUser(Certification.ViewerId));
            Assert.False(string.IsNullOrEmpty(Certification.SessionId));
            Assert.False(GameStartCheckTask.IsTutorialClear);

            // Deck: the first free deck number of a player without decks.
            EmptyDeckInfoTask deck = new EmptyDeckInfoTask();
            deck.SetParameter(Format.Rotation);
            Assert.Equal(1, Send(deck));
            Assert.Equal(1, Data.EmptyDeckInfo.EmptyDeckID);

            // Shop: a bought sleeve is held.
            SleeveBuyTask sleeve = new SleeveBuyTask();
            sleeve.SetParameter(GameServer.Server.SUPPLY_SERIES_ID, 1, ShopCommonUtility.SalesType.rupy);
            Assert.Equal(1, Send(sleeve));
            Assert.Equal(1, PlayerStaticData.GetHaveUserGoods(UserGoods.Type.Sleeve, GameServer.Server.SLEEVE_IDS[0]));

            // Missions: the receive setting comes back in the mission info.
            MissionChangeReceiveSettingTask mission = new MissionChangeReceiveSettingTask();
            mission.SetParameter(MissionInfoDetail.eMissionReceiveType.Auto);
            Assert.Equal(1, Send(mission));
            Assert.Equal(MissionInfoDetail.eMissionReceiveType.Auto, Data.MissionInfo.data.mission_receive_type);

            // Friends: another player applies (straight to the server), this one approves.
            string other = _server.Handle("tool/signup", "{}", "other-udid", "0");
            int otherId = int.Parse(LitJson.JsonMapper.ToObject(other)["data_headers"]["viewer_id"].ToString());
            _server.Handle("friend/send_apply", "{\"friend_id\":" + Certification.ViewerId + "}", "other-udid", otherId.ToString());
            FriendApplyApproveTask approve = new FriendApplyApproveTask();
            approve.SetParameter(otherId);
            Assert.Equal(1, Send(approve));
            Assert.Null(approve.RewardList); // no reward given, so no reward dialog
            Assert.Contains(otherId, _server.GetUser(Certification.ViewerId).Friends);
        }

        [Fact]
        public void ErrorResultCode_ReachesTheTasksErrorPath()
        {
            // No sign-up: the server does not know this viewer and answers the session error.
            Certification.ViewerId = 424242;
            bool succeeded = false;
            int errorCode = 0;
            EmptyDeckInfoTask task = new EmptyDeckInfoTask();
            task.SetParameter(Format.Rotation);
            Data.EmptyDeckInfo.EmptyDeckID = 0;
            _manager.StartCoroutine(_manager.Connect(task, r => succeeded = true, null, c => errorCode = c));
            RunFramesUntil(() => errorCode != 0 || succeeded);
            Assert.False(succeeded);
            Assert.Equal(NetworkManager.RESULT_CODE_SESSION_ERROR, errorCode);
            Assert.Equal(0, Data.EmptyDeckInfo.EmptyDeckID);
            Assert.False(_manager.isConnect);
        }
    }
}

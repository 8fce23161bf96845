using System;
using System.Diagnostics;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard;
using Wizard.Lottery;
using Xunit;

namespace Game.Tests
{
	/// <summary>The lottery page's missions in the player loop: counted from the battles played, a reached one's box received.</summary>
	[Collection("PlayerPrefs")]
	public class LotteryMissionTests : IDisposable
	{
		private readonly GameServer.Server _server = new GameServer.Server { NewUserTutorialStep = GameServer.Server.TUTORIAL_DONE_STEP };
		private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);

		public LotteryMissionTests()
		{
			_server.Start(GameServer.Server.FreePort());
			Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
			PlayerLoopRunner.Reset();
			PlayerPrefs.DeleteAll();
			Resources.ResourcesRoot = GameServer.Server.ShippedPath("src/Resources");
			Certification.InitializeFileds();
			BootSystem boot = new GameObject("BootSystem").AddComponent<BootSystem>();
			Step(() => boot.IsBootFinished);
			NetworkManager manager = Toolbox.NetworkManager;
			manager.Certification();
			manager.StartCoroutine(manager._certification.Login());
			Step(() => manager._certification.IsLoginDone);
			LoadTask load = new LoadTask();
			load.SetParameter();
			Send(load);
		}

		public void Dispose()
		{
			PlayerLoopRunner.Reset();
			Resources.ResourcesRoot = null;
			Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _oldUrl);
			_server.Stop();
		}

		private static void Step(Func<bool> done)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done() && watch.ElapsedMilliseconds < 20000)
			{
				PlayerLoopRunner.Step();
			}
			Assert.True(done(), "timed out");
		}

		private static void Send(NetworkTask task)
		{
			bool ended = false;
			Toolbox.NetworkManager.StartCoroutine(Toolbox.NetworkManager.Connect(task, r => ended = true));
			Step(() => ended);
		}

		[Fact]
		public void MissionReachedByBattles_ItsBoxReceived_TheTopBarsRupiesFollow()
		{
			var mission = GameServer.Server.LOTTERY_BATTLE_MISSIONS[0];
			for (int i = 0; i < mission.Battles; i++)
			{
				PracticeFinishTask finish = new PracticeFinishTask();
				finish.SetParameter(1, 0, 0, 3, 2, 1, Format.Rotation, 1);
				Send(finish);
			}
			LotteryPage.ChangeSceneLotteryPage(GameServer.Server.LOTTERY_CAMPAIGN_ID);
			Func<LotteryMissionTreasureBox> box = () => UIManager.GetInstance().GetComponentsInChildren<LotteryMissionTreasureBox>().FirstOrDefault(b => b.LotteryRewardData != null);
			Step(() => box() != null);
			Assert.Equal(LotteryRewardData.eLotteryRewardState.NotReceived, box().LotteryRewardData.state);
			Assert.Equal(mission.Battles, box().LotteryRewardData.MissionData.MissionCurrent);

			box().gameObject.SendMessage("OnClick");
			UILabel rupies = UIManager.GetInstance().GetUiBaseOfCurrentScene().GetComponentInChildren<TopBar>().RupyLabel;
			Step(() => box().LotteryRewardData.state == LotteryRewardData.eLotteryRewardState.Received);
			Assert.Equal((GameServer.Server.START_RUPY + mission.Rupy).ToString("#,0"), rupies.text);
		}
	}
}

/*
 * Checks bingo missions against a local GameServer.Server by driving the game's own network tasks
 * in the player loop. The constructor starts the server on a free port, points the application
 * server URL at it, boots and logs in; Dispose restores the URL and stops the server. Every
 * request goes through Send, which runs NetworkManager.Connect as a coroutine and steps frames
 * until its callback fires. Tests read the sheet with Info before and after a battle or a draw and
 * compare the two.
 */
using System;
using System.Diagnostics;
using Cute;
using UnityEngine;
using Wizard;
using Wizard.Bingo;
using Xunit;

namespace Game.Tests
{
	/// <summary>The bingo sheet's missions, counted from the battles the user plays, in the player loop.</summary>
	[Collection("PlayerPrefs")]
	public class BingoMissionTests : IDisposable
	{
		private readonly GameServer.Server _server = new GameServer.Server { NewUserTutorialStep = GameServer.Server.TUTORIAL_DONE_STEP };
		/// <summary>
		/// Captured at construction so Dispose can put back whatever URL other tests in the
		/// collection expect.
		/// </summary>
		private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);

		public BingoMissionTests()
		{
			_server.Start(GameServer.Server.FreePort());
			// Set before boot, so certification and login talk to this server.
			Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
			PlayerLoopRunner.Reset();
			PlayerPrefs.DeleteAll();
			Resources.ResourcesRoot = GameServer.Server.ShippedPath("src/Resources");
			Certification.InitializeFileds();
			BootSystem boot = new GameObject("BootSystem").AddComponent<BootSystem>();
			Step(() => boot.IsBootFinished);
			NetworkManager manager = Toolbox.NetworkManager;
			// Certification has to run before the Login coroutine starts, and login has to finish
			// before any test sends a task.
			manager.Certification();
			manager.StartCoroutine(manager._certification.Login());
			Step(() => manager._certification.IsLoginDone);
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
			// At most 20000 frames, each with a 1 ms sleep so the server's answers can arrive; the
			// assert then fails with "timed out".
			for (int step = 0; !done() && step < 20000; step++)
			{
				PlayerLoopRunner.Step();
				System.Threading.Thread.Sleep(1);
			}
			Assert.True(done(), "timed out");
		}

		private static void Send(NetworkTask task)
		{
			bool ended = false;
			// The callback ignores its result, so a failed request only surfaces through the later
			// reads.
			Toolbox.NetworkManager.StartCoroutine(Toolbox.NetworkManager.Connect(task, r => ended = true));
			Step(() => ended);
		}

		private static BingoInfoTask.BingoInfoData Info()
		{
			BingoInfoTask info = new BingoInfoTask();
			info.SetParameter(false);
			Send(info);
			return info.Result;
		}

		private static void Battle()
		{
			PracticeFinishTask finish = new PracticeFinishTask();
			finish.SetParameter(1, 0, 0, 3, 2, 1, Format.Rotation, 1);
			Send(finish);
		}

		[Fact]
		public void BattlePlayed_AchievesTheBingoMission_ItsTicketsGivenOnce()
		{
			BingoInfoTask.BingoInfoData before = Info();
			Assert.DoesNotContain(before.MissionList, m => m.IsCleared);
			Battle();
			BingoInfoTask.BingoInfoData after = Info();
			BingoInfoTask.BingoMissionData played = after.MissionList[0];
			Assert.True(played.IsCleared);
			Assert.Equal(1, played.MissionCurrent);
			// The ticket count grows by exactly the cleared mission's reward count.
			Assert.Equal(before.BingoTicketNum + played.Reward.reward_count, after.BingoTicketNum);
			Assert.Equal("Bingo Ticket", UserGoods.getUserGoodsName((UserGoods.Type)played.Reward.reward_type, played.Reward.rewardUserGoodsId));
			Battle();
			BingoInfoTask.BingoInfoData again = Info();
			Assert.Equal(2, again.MissionList[0].MissionCurrent);
			Assert.False(again.MissionList[1].IsCleared);
			// The second battle raises the first mission's count to 2 but pays no tickets again.
			Assert.Equal(after.BingoTicketNum, again.BingoTicketNum);
		}

		[Fact]
		public void DrawCompletingTheSheet_ItsLineRewardsGiven_TheNextSheetBegins()
		{
			// Squares 1 to 24 are marked opened straight on the server's user record, so the draw
			// below completes the sheet.
			_server.GetUser(Certification.ViewerId).BingoOpened.UnionWith(System.Linq.Enumerable.Range(1, 24));
			BingoInfoTask.BingoInfoData before = Info();
			Assert.Equal(new[] { 0, 1, 2, 3, 4 }, before.AllLineRewardsListDic.Keys);
			Assert.Equal(9, before.AllLineRewardsListDic[0].FindAll(r => r.isReceived).Count);
			BingoDrawTask draw = new BingoDrawTask();
			draw.SetParameter(1, Certification.ViewerId);
			Send(draw);
			Assert.Equal(3, draw.Result.LineRewardData.Count);
			BingoInfoTask.BingoInfoData after = Info();
			Assert.Equal(2, after.SheetNum);
			Assert.DoesNotContain(after.SquareDataList, s => s.IsOpen);
			Assert.True(after.AllLineRewardsListDic[0].TrueForAll(r => r.isReceived) && after.AllLineRewardsListDic[1].TrueForAll(r => !r.isReceived));
		}
	}
}

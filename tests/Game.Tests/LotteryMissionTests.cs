/*
 * Drives the booted program against a GameServer.Server started on a free port, which each test's
 * constructor points the program at through an environment variable. The constructor then boots
 * BootSystem, logs in and sends a LoadTask, running frames until each stage is done, and Dispose
 * restores the variable and stops the server. Step is the one wait used throughout: it polls a
 * condition between frames, up to a frame cap. Send wraps a task in NetworkManager.Connect and
 * waits for its callback. The tests count battles through PracticeFinishTask to reach a mission's
 * box, and click through the gathering screens, then read the invite back from the server.
 */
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
	/// <summary>The lottery page's missions in the player loop: counted from the battles played, a reached one's box received; and a gathering invitation by viewer id.</summary>
	[Collection("PlayerPrefs")]
	public class LotteryMissionTests : IDisposable
	{
		/// <summary>
		/// The user the server creates starts with its tutorial step already at the done step.
		/// </summary>
		private readonly GameServer.Server _server = new GameServer.Server { NewUserTutorialStep = GameServer.Server.TUTORIAL_DONE_STEP };
		/// <summary>
		/// Kept so Dispose can put the variable back for later tests.
		/// </summary>
		private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);

		public LotteryMissionTests()
		{
			_server.Start(GameServer.Server.FreePort());
			Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
			// Frames and saved prefs left by earlier tests are cleared; the PlayerPrefs collection
			// keeps such test classes from running at the same time.
			PlayerLoopRunner.Reset();
			PlayerPrefs.DeleteAll();
			Resources.ResourcesRoot = GameServer.Server.ShippedPath("src/Resources");
			Certification.InitializeFileds();
			BootSystem boot = new GameObject("BootSystem").AddComponent<BootSystem>();
			// Boot must finish before NetworkManager is taken from Toolbox.
			Step(() => boot.IsBootFinished);
			NetworkManager manager = Toolbox.NetworkManager;
			manager.Certification();
			// Login is a coroutine, so it advances only while Step runs frames.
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
			// Up to 20000 frames with a 1 ms sleep after each, so at least 20 seconds pass before
			// giving up; the final assert fails with "timed out" if the condition never held.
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
			// Only the first callback of Connect is given, and Send returns once it has run.
			Toolbox.NetworkManager.StartCoroutine(Toolbox.NetworkManager.Connect(task, r => ended = true));
			Step(() => ended);
		}

		[Fact]
		public void MissionReachedByBattles_ItsBoxReceived_TheTopBarsRupiesFollow()
		{
			var mission = GameServer.Server.LOTTERY_BATTLE_MISSIONS[0];
			// The first treasure box under UIManager that has reward data, or null while none is
			// shown.
			Func<LotteryMissionTreasureBox> box = () => UIManager.GetInstance().GetComponentsInChildren<LotteryMissionTreasureBox>().FirstOrDefault(b => b.LotteryRewardData != null);
			LotteryPage.ChangeSceneLotteryPage(GameServer.Server.LOTTERY_CAMPAIGN_ID);
			Step(() => box() != null);
			Assert.Equal(LotteryRewardData.eLotteryRewardState.NotAchieved, box().LotteryRewardData.state);
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
			// Leaving for MyPage and waiting until no box is left makes the later reopen build the
			// page anew.
			Step(() => box() == null);
			// One practice finish is sent per battle the mission asks for. With Battles = n,
			// MissionCurrent later equals n and the state moves from NotAchieved to NotReceived.
			for (int i = 0; i < mission.Battles; i++)
			{
				PracticeFinishTask finish = new PracticeFinishTask();
				finish.SetParameter(1, 0, 0, 3, 2, 1, Format.Rotation, 1);
				Send(finish);
			}
			// The page opened again shows the missions anew.
			LotteryPage.ChangeSceneLotteryPage(GameServer.Server.LOTTERY_CAMPAIGN_ID);
			Step(() => box() != null);
			Assert.Equal(LotteryRewardData.eLotteryRewardState.NotReceived, box().LotteryRewardData.state);
			Assert.Equal(mission.Battles, box().LotteryRewardData.MissionData.MissionCurrent);

			box().gameObject.SendMessage("OnClick");
			// The label is taken right after the click and read only once the box is Received.
			// START_RUPY plus the mission's Rupy is formatted with "#,0", so 1234 would show as
			// "1,234".
			UILabel rupies = UIManager.GetInstance().GetUiBaseOfCurrentScene().GetComponentInChildren<TopBar>().RupyLabel;
			Step(() => box().LotteryRewardData.state == LotteryRewardData.eLotteryRewardState.Received);
			Assert.Equal((GameServer.Server.START_RUPY + mission.Rupy).ToString("#,0"), rupies.text);
		}

		private static GameObject Child(string name)
		{
			// Inactive objects of that name are passed over; null when no active one exists.
			return UIManager.GetInstance().GetComponentsInChildren<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		//! The first button of the open dialog whose title is the text.
		private static GameObject Button1(string title)
		{
			// Checks every DialogBase for a label equal to the title and returns the first
			// "button1" under a match, or null while no such dialog is open, so Step can poll on
			// it.
			return UnityEngine.Object.FindObjectsOfType<DialogBase>().Where(d => d.GetComponentsInChildren<UILabel>().Any(l => l.text == title))
				.Select(d => d.GetComponentsInChildren<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == "button1")).FirstOrDefault(b => b != null);
		}

		[Fact]
		public void GatheringInvitationByViewerId_ReachesAUserWhoIsNoFriend()
		{
			_server.Realtime = new GameServer.RealtimeServer();
			// The realtime server takes its users from the game server, so both see the same
			// players.
			_server.Realtime.UseUsersOf(_server);
			// The gathering is made directly through the server as the logged-in player, beginning
			// an hour from now, before the screen opens.
			_server.Handle("gathering/create", "{\"join_member_limit\":8,\"is_master_joined\":1,\"deck_format\":1,\"battle_type\":1,\"watch_type\":1,"
				+ "\"battle_hours\":2,\"gathering_type\":1,\"is_deck_entry\":0,\"tournament_format\":0,\"battle_begin_timestamp\":" + DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds() + "}", "", Certification.ViewerId.ToString());
			// A second user is signed up under another udid; the viewer id from its answer's
			// header is the one invited, and it is never made a friend.
			string invitee = LitJson.JsonMapper.ToObject(_server.Handle("tool/signup", "{}", "invitee-udid", "0"))["data_headers"]["viewer_id"].ToString();

			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Gathering);
			// A tab's loading keeps its buttons from touches until what it asked for is in (the chat tab opens first).
			Func<string, bool> ready = name => Child(name) != null && Child(name).GetComponent<UIButton>().onClick.Count > 0 && !UIManager.GetInstance().LoadingViewManager.IsOpenAny();
			Step(() => ready("_inviteButton"));
			Child("_inviteButton").SendMessage("OnClick");
			Step(() => ready("_userIdSearchButton"));
			Child("_userIdSearchButton").SendMessage("OnClick");
			Step(() => Child("_inputId") != null);
			// The invitee's viewer id goes into the search field; the dialogs after it are found
			// by their title text keys.
			Child("_inputId").GetComponent<UIInput>().value = invitee;
			Button1("Guild_List_0002").SendMessage("OnClick");
			Step(() => Button1("Gathering_Invite_0002") != null);
			Button1("Gathering_Invite_0002").SendMessage("OnClick");
			Step(() => Button1("Gathering_Invite_0004") != null);
			// Asks the server for the invitee's invite list; the first invite's gathering master
			// must be the logged-in player.
			LitJson.JsonData invites = LitJson.JsonMapper.ToObject(_server.Handle("gathering/receive_invite_list", "{}", "", invitee))["data"]["invite_list"];
			Assert.Equal(Certification.ViewerId.ToString(), invites[0]["gathering"]["master_user"]["viewer_id"].ToString());
		}
	}
}

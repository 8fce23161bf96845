/*
 * Drives the real client against a local GameServer.Server on a free port, stepping the player
 * loop by hand and sending network tasks or OnClick messages to UI objects. The constructor runs a
 * fixed chain in which each stage waits for the one before: point the client at the server, clear
 * the loop and PlayerPrefs, boot, log in, then load the user. Step pumps frames until a condition
 * holds, and Send and Open are built on it. Assertions compare the client's data with the server's
 * user record, read through Me. Dispose restores the server URL variable and stops the server.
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
	/// <summary>The campaigns the server stand-in holds, in the player loop: the free card pack campaign and the beginner missions.</summary>
	[Collection("PlayerPrefs")]
	public class CampaignTests : IDisposable
	{
		/// <summary>
		/// The tutorial starts at its done step, so login goes straight past it, and the free pack
		/// campaign is held, so the load answer carries the box data the first test checks.
		/// </summary>
		private readonly GameServer.Server _server = new GameServer.Server { NewUserTutorialStep = GameServer.Server.TUTORIAL_DONE_STEP, FreePackCampaignHeld = true };
		/// <summary>
		/// Read before the constructor overwrites it so that Dispose can put it back; if the
		/// variable was unset this is null, and setting null removes the variable again.
		/// </summary>
		private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);

		public CampaignTests()
		{
			_server.Start(GameServer.Server.FreePort());
			Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
			// Clearing the loop and PlayerPrefs keeps objects and saved keys from an earlier test
			// in the same "PlayerPrefs" collection out of this one.
			PlayerLoopRunner.Reset();
			PlayerPrefs.DeleteAll();
			Resources.ResourcesRoot = GameServer.Server.ShippedPath("src/Resources");
			Certification.InitializeFileds();
			BootSystem boot = new GameObject("BootSystem").AddComponent<BootSystem>();
			// Boot must finish before Toolbox.NetworkManager is used on the next line.
			Step(() => boot.IsBootFinished);
			NetworkManager manager = Toolbox.NetworkManager;
			manager.Certification();
			manager.StartCoroutine(manager._certification.Login());
			Step(() => manager._certification.IsLoginDone);
			LoadTask load = new LoadTask();
			load.SetParameter();
			// The load fills Data.Load, which the free pack test reads before it opens any screen.
			Send(load);
		}

		public void Dispose()
		{
			PlayerLoopRunner.Reset();
			Resources.ResourcesRoot = null;
			Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _oldUrl);
			_server.Stop();
		}

		/// <summary>
		/// Certification.ViewerId is only set by the login in the constructor, so Me is valid only
		/// after it.
		/// </summary>
		private GameServer.Server.User Me => _server.GetUser(Certification.ViewerId);

		private static void Step(Func<bool> done)
		{
			// The condition is checked before every frame, so one that is already true runs no
			// frame; otherwise the cap of 20000 frames with 1 ms sleeps allows at least about 20
			// seconds.
			for (int step = 0; !done() && step < 20000; step++)
			{
				PlayerLoopRunner.Step();
				System.Threading.Thread.Sleep(1);
			}
			// The condition is checked again after the loop, so reaching the cap fails the test
			// instead of returning quietly.
			Assert.True(done(), "timed out");
		}

		private static void Send(NetworkTask task)
		{
			bool ended = false;
			// The callback sets ended whatever the result, so a failed request also ends the wait;
			// the assertions that follow are what catch a failure.
			Toolbox.NetworkManager.StartCoroutine(Toolbox.NetworkManager.Connect(task, r => ended = true));
			Step(() => ended);
		}

		private static GameObject Find(Component root, string name)
		{
			// Inactive children are searched but then filtered out, so only an object visible in
			// the hierarchy matches; First throws if there is none.
			return root.GetComponentsInChildren<Transform>(true).First(t => t.name == name && t.gameObject.activeInHierarchy).gameObject;
		}

		private static UIBase Open(UIManager.ViewScene scene)
		{
			bool opened = false;
			// Waits on OnFinishChangeView, which fires once the change of view has finished,
			// rather than polling the current scene.
			UIManager.GetInstance().ChangeViewScene(scene, new UIManager.ChangeViewSceneParam { OnFinishChangeView = () => opened = true });
			Step(() => opened);
			return UIManager.GetInstance().GetUiBaseOfCurrentScene();
		}

		[Fact]
		public void FreePackBoxOfTheLogin_Opened_GivesFreePacks_DrawnAtTheShop()
		{
			Assert.True(Data.Load.data.IsExistFreeCardPackBoxData());
			var campaign = Open(UIManager.ViewScene.FreePackCampaign);
			GameObject box = Find(campaign, "_treasureBox0");
			// The boxes open once the title has played (EnableOpen).
			Step(() => UIEventListener.Get(box).onClick != null && box.GetComponent<BoxCollider>().enabled);
			box.SendMessage("OnClick");
			// Waits on the server's count, because the grant is only recorded after the click's
			// request completes.
			Step(() => Me.FreePacks > 0);
			int packs = Me.FreePacks;

			PackInfoTask info = new PackInfoTask(ApiType.Type.GetCrystalPackInfo);
			info.SetParameter();
			Send(info);
			PackConfig pack = Data.PackInfo.dataList.First(p => p.ChildGachaInfoList.Any(g => g.IsFreePack));
			PackChildGachaInfo free = pack.ChildGachaInfoList.First(g => g.IsFreePack);
			// The shop's free entry must offer exactly as many packs as the server granted.
			Assert.Equal(packs, free.AvailableCount);

			PackOpenTask open = new PackOpenTask(false, pack);
			open.SetParameter(pack.PackId, free.GachaId, pack.GachaType, free.PackCountBuyPer, null);
			Send(open);
			// Example: with PackCountBuyPer 1, the draw returns CARDS_PER_PACK cards and the
			// server's free pack count drops by one.
			Assert.Equal(free.PackCountBuyPer * GameServer.Server.CARDS_PER_PACK, Data.PackOpen.data.pack_list.Count);
			Assert.Equal(packs - free.PackCountBuyPer, Me.FreePacks);
		}

		[Fact]
		public void BeginnerMissionAchievedByABattle_ItsRewardWaitsInThePresentBox()
		{
			PracticeFinishTask finish = new PracticeFinishTask();
			finish.SetParameter(1, 0, 0, 3, 2, 1, Format.Rotation, 1);
			Send(finish);
			BeginnerMissionInfoTask info = new BeginnerMissionInfoTask();
			Send(info);
			// The first mission in the list is the one a single finished battle achieves.
			UserMission played = info.BeginnerMissionInfo.MissionList[0].UserMission;
			Assert.True(played.is_achieved);

			AchievementReceiveRewardTask receive = new AchievementReceiveRewardTask();
			receive.SetParameter(played.achievement_type, played.level);
			Send(receive);
			// The reward becomes a present whose message adds the prefix to the achieved message
			// and whose amount is the first beginner mission's Rupy.
			Assert.Contains(Me.Presents, p => p.Message == "Beginner mission: " + played.achieved_message && p.Number == GameServer.Server.BEGINNER_MISSIONS[0].Rupy);
		}

		[Fact]
		public void LegendPackTicketHeld_TheTicketCountListsItByName()
		{
			// The home's answer brings the held items; the count names them from the item master.
			Me.Goods[(GameServer.Server.GOODS_ITEM, GameServer.Server.LEGEND_PACK_ID)] = 1;
			MyPageTask home = new MyPageTask();
			home.SetParameter();
			Send(home);
			var other = new GameObject("MyPageOtherBtns").AddComponent<MyPageOtherButtons>();
			Find(other, "_btnTicketCount").SendMessage("OnClick");
			// Passes only once the dialog's labels show the ticket under its item master name with
			// a count of one.
			Step(() => UIManager.GetInstance().NowOpenDialog.GetComponentsInChildren<UILabel>().Any(l => l.text == "Legend Pack Ticket ×1"));
		}
	}
}

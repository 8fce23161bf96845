/*
 * Drives the game's friend, guild, mail, room-invitation and ranking screens end to end under
 * xUnit. Each test instance starts an in-process GameServer.Server on a free port, points the
 * application server URL environment variable at it, boots the game and logs in by pumping the
 * player loop. Tests seed other users and their relations by calling the server's Handle directly
 * with that user's udid and viewer id, and send the game's own network tasks through Send. They
 * then open screens through UIManager and run frames with RunFramesUntil until the expected
 * labels, buttons or categories appear. Dispose restores the shared global state so the next test
 * in the PlayerPrefs collection starts afresh.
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
    /// The friend list, guild and mail screens in the player loop: the program boots, logs in
    /// against the server stand-in, and the screens open through UIManager on what the program's
    /// own tasks made there.
    /// </summary>
    [Collection("PlayerPrefs")]
    public class SocialTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each fact, so each test gets its own server, started in
        /// the constructor and stopped in Dispose.
        /// </summary>
        private readonly GameServer.Server _server = new GameServer.Server();
        /// <summary>
        /// Captured before the constructor overwrites the variable so Dispose can restore it; if it
        /// was unset this is null, and setting null back removes the variable.
        /// </summary>
        private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);

        public SocialTests()
        {
            // Started before its URL is published, so the boot and login below reach a listening
            // server.
            _server.Start(GameServer.Server.FreePort());
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
            // Clears the player loop so no coroutine or object from an earlier test runs during
            // this test's frames.
            PlayerLoopRunner.Reset();
            // An empty PlayerPrefs makes the login start as a fresh install; the collection
            // attribute keeps tests that share PlayerPrefs from running in parallel.
            PlayerPrefs.DeleteAll();
            // No home's count of waiting friend requests left by a test before (as at a new start).
            Data.MyPageNotifications = new MyPageNotifications();
            // Walks up from the test binary's folder until one holds src/Resources.
            // GetDirectoryName returns null above the root, so if no such folder exists,
            // Path.Combine throws instead of looping forever.
            string dir = AppContext.BaseDirectory;
            while (!System.IO.Directory.Exists(System.IO.Path.Combine(dir, "src", "Resources")))
            {
                dir = System.IO.Path.GetDirectoryName(dir);
            }
            // Set before boot, which runs next; Dispose resets it to null.
            Resources.ResourcesRoot = System.IO.Path.Combine(dir, "src", "Resources");
            Certification.InitializeFileds();
            // Adding BootSystem to a fresh GameObject starts the boot, and frames are run until it
            // reports finished.
            BootSystem boot = new GameObject("BootSystem").AddComponent<BootSystem>();
            RunFramesUntil(() => boot.IsBootFinished);
            NetworkManager manager = Toolbox.NetworkManager;
            // Certification is set up first, then Login runs as a coroutine on the network
            // manager. The constructor returns only once login is done, so every test can use
            // Certification.ViewerId as this player.
            manager.Certification();
            manager.StartCoroutine(manager._certification.Login());
            RunFramesUntil(() => manager._certification.IsLoginDone);
        }

        public void Dispose()
        {
            // Undoes the constructor's global changes, ending with stopping the server.
            PlayerLoopRunner.Reset();
            Resources.ResourcesRoot = null;
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _oldUrl);
            _server.Stop();
        }

        /// <summary>
        /// Checks the condition before each frame, steps the player loop once and sleeps 1 ms so
        /// server replies can arrive. After 10000 steps, roughly ten seconds or more, it gives up;
        /// a condition already true runs no frame at all.
        /// </summary>
        private static void RunFramesUntil(Func<bool> done)
        {
            for (int step = 0; !done() && step < 10000; step++)
            {
                PlayerLoopRunner.Step();
                System.Threading.Thread.Sleep(1);
            }
            // The condition is evaluated once more after the loop, so one that turns true on the
            // last step still passes.
            Assert.True(done(), "timed out");
        }

        /// <summary>
        /// Waits only for the completion callback, whatever result it is given, so a failed
        /// response ends here too; callers check the task's effects afterwards.
        /// </summary>
        private static void Send(NetworkTask task)
        {
            bool ended = false;
            Toolbox.NetworkManager.StartCoroutine(Toolbox.NetworkManager.Connect(task, r => ended = true));
            RunFramesUntil(() => ended);
        }

        private static UILabel[] Labels(Component screen)
        {
            // Passing true includes inactive labels, so callers that care test activeInHierarchy
            // themselves.
            return screen.GetComponentsInChildren<UILabel>(true);
        }

        private static GameObject Child(Component root, string name)
        {
            // Returns the first object with that name in GetComponentsInChildren order, including
            // the root itself and inactive objects, or null when none matches.
            return root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
        }

        [Fact]
        public void FriendGuildAndMailScreens_OpenFromUIManager_OnWhatTheTasksMade()
        {
            UIManager ui = UIManager.GetInstance();

            // Friends: this player applies to a second user, who approves (straight to the server).
            string other = _server.Handle("tool/signup", "{}", "other-udid", "0");
            // The new user's viewer id is read from the signup reply's data_headers.
            int otherId = int.Parse(LitJson.JsonMapper.ToObject(other)["data_headers"]["viewer_id"].ToString());
            // The name is set on the server's own user record, so the "Rival" label can only come
            // from the friend list the server returns.
            _server.GetUser(otherId).Name = "Rival";
            FriendApplySendTask apply = new FriendApplySendTask();
            apply.SetParameter(otherId);
            Send(apply);
            // Sent as the other user, with apply_id set to this player's viewer id, the applicant.
            _server.Handle("friend/approve_apply", "{\"apply_id\":" + Certification.ViewerId + "}", "other-udid", otherId.ToString());
            ui.ChangeViewScene(UIManager.ViewScene.Friend);
            // Waits for both the scene switch and at least one FriendData row, because the list
            // fills only after its own server request returns.
            RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.Friend) && ui.GetUiBaseOfCurrentScene().GetComponentsInChildren<Wizard.UIFriend.FriendData>().Length > 0);
            var friends = (Wizard.UIFriend.Friend)ui.GetUiBaseOfCurrentScene();
            Assert.Equal(new[] { otherId }, friends.PlayerList.Select(p => p.ViewerId).ToArray());
            Assert.Contains(Labels(friends), l => l.text == "Rival");
            // The footer shows over it: the friend screen's way home.
            Assert.True(friends.IsShowFooterMenu);

            // Guild: the screen offers a player in no guild to make one; once made, it shows it.
            ui.ChangeViewScene(UIManager.ViewScene.Guild);
            GameObject create = null;
            // The assignment inside the condition keeps the button for the later check. The &&
            // chain skips Child until the guild scene is current, and the button must also be
            // active.
            RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.Guild) && (create = Child(ui.GetUiBaseOfCurrentScene(), "_btnCreateGuild")) != null && create.activeInHierarchy);
            // The create dialog's guild/create, then what its success calls on the screen.
            GuildCreateTask task = new GuildCreateTask();
            task.SetParameter("Knights", (int)GuildDetailInfo.ActivityType.ALL, (int)GuildDetailInfo.JoinConditionType.FREE);
            Send(task);
            var guild = (GuildManager)ui.GetUiBaseOfCurrentScene();
            // This is what the create dialog's success calls; without it the screen would keep its
            // no-guild state.
            guild.RefreshGuildInfo();
            RunFramesUntil(() => Labels(guild).Any(l => l.text == "Knights" && l.gameObject.activeInHierarchy));
            Assert.False(create.activeInHierarchy);
            Assert.IsType<GuildInfomation>(guild.OpenedCategory);
            Assert.Equal(GuildMemberInfo.RoleType.LEADER, guild.GuildInfo.OwnRole);
            // The creator is the only member.
            Assert.Equal(1, guild.GuildInfo.DetailInfo.MemberNum);

            // Mail: the home's gift button asks for the present box, then opens it on the sign-up present.
            MailTopTask mail = GameMgr.GetIns().GetMailTopTask();
            mail.SetParameter(false);
            bool opened = false;
            // The scene change starts inside the task's completion callback, so the mail screen
            // opens only after the present box has arrived; opened is set by OnFinishChangeView
            // once the view has changed.
            Toolbox.NetworkManager.StartCoroutine(Toolbox.NetworkManager.Connect(mail, r =>
                ui.ChangeViewScene(UIManager.ViewScene.Mail, new UIManager.ChangeViewSceneParam { OnFinishChangeView = () => opened = true })));
            RunFramesUntil(() => opened);
            var box = (MailUI)ui.GetUiBaseOfCurrentScene();
            // The box must hold exactly one item, the sign-up present.
            Assert.Equal(new[] { "Welcome" }, box.Items.Select(i => i.MessageText).ToArray());
        }
    
        [Fact]
        public void APlayerInNoGuild_JoinsTheGuildThatInvitedItFromTheGuildScreen()
        {
            // Another user makes a guild and invites this player (straight to the server).
            string signup = _server.Handle("tool/signup", "{}", "leader-udid", "0");
            int leader = int.Parse(LitJson.JsonMapper.ToObject(signup)["data_headers"]["viewer_id"].ToString());
            // The guild is created as the leader user, using its own udid and viewer id.
            _server.Handle("guild/create", "{\"guild_name\":\"Knights\",\"activity_type\":1,\"join_condition\":2}", "leader-udid", leader.ToString());
            _server.Handle("guild/invite", "{\"target_viewer_id\":" + Certification.ViewerId + "}", "leader-udid", leader.ToString());

            // The guild screen lists the guild that invited the player; its button and the join dialog's join it.
            UIManager ui = UIManager.GetInstance();
            ui.ChangeViewScene(UIManager.ViewScene.Guild);
            GameObject join = null;
            // GetComponentsInChildren without an argument skips inactive objects, so only an
            // active _btnRight button ends the wait.
            RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.Guild) && (join = ui.GetUiBaseOfCurrentScene().GetComponentsInChildren<UIButton>().Select(b => b.gameObject).FirstOrDefault(b => b.name == "_btnRight")) != null);
            var guild = (GuildManager)ui.GetUiBaseOfCurrentScene();
            Assert.Contains(Labels(guild), l => l.text == "Knights" && l.gameObject.activeInHierarchy);
            // SendMessage calls OnClick on that object's components, as a tap would.
            join.SendMessage("OnClick");
            // The dialog showing a text (the join dialog its guild's description, the confirmation "joined"): its first button.
            Func<string, GameObject> button1 = text => UnityEngine.Object.FindObjectsOfType<DialogBase>().Where(d => Labels(d).Any(l => l.text == text))
                .Select(d => Child(d, "button1")).FirstOrDefault(b => b != null && b.activeInHierarchy);
            // The guild was created without a description, so the join dialog is the one with an
            // empty label.
            RunFramesUntil(() => button1("") != null);
            button1("").SendMessage("OnClick");
            // The confirmation dialog is found by its label text as it stands, and the server's
            // record of the membership is checked before that dialog is closed.
            RunFramesUntil(() => button1("Guild_Find_List_0025") != null);
            Assert.NotNull(_server.GuildOf(Certification.ViewerId));
            // Its confirmation closed, the screen shows the guild joined.
            button1("Guild_Find_List_0025").SendMessage("OnClick");
            RunFramesUntil(() => guild.OpenedCategory is GuildInfomation);
            // Unity's == treats a destroyed GameObject as null, so this checks that the join
            // button was destroyed.
            Assert.True(join == null);
            Assert.Equal(GuildMemberInfo.RoleType.MEMBER, guild.GuildInfo.OwnRole);
            // Two members: the leader and this player.
            Assert.Equal(2, guild.GuildInfo.DetailInfo.MemberNum);
        }

        // Two friends (each applies to this player, who approves unless told not to).
        private void MakeTwoFriends(bool approve = true)
        {
            // Each user signs up with its own udid and applies to this player as itself. The
            // approval is sent as this player, with an empty udid and the applicant's id as
            // apply_id. With approve false, both requests stay waiting.
            foreach (string name in new[] { "Rival", "Second" })
            {
                string signup = _server.Handle("tool/signup", "{}", name + "-udid", "0");
                int id = int.Parse(LitJson.JsonMapper.ToObject(signup)["data_headers"]["viewer_id"].ToString());
                _server.GetUser(id).Name = name;
                _server.Handle("friend/send_apply", "{\"friend_id\":" + Certification.ViewerId + "}", name + "-udid", id.ToString());
                if (approve)
                {
                    _server.Handle("friend/approve_apply", "{\"apply_id\":" + id + "}", "", Certification.ViewerId.ToString());
                }
            }
        }

        [Fact]
        public void TheFriendScreen_OpensOnTheWaitingRequests_CountedAsTheHomeCountsThem()
        {
            // Leaves two friend requests waiting.
            MakeTwoFriends(approve: false);
            // The home's load and answer, which count the requests waiting.
            LoadTask load = new LoadTask();
            // The load and home tasks are sent in this order before the screen opens, so the
            // waiting count is already known.
            load.SetParameter();
            Send(load);
            MyPageTask home = new MyPageTask();
            home.SetParameter();
            Send(home);
            UIManager ui = UIManager.GetInstance();
            ui.ChangeViewScene(UIManager.ViewScene.Friend);
            // Waits until either category has its server data, then checks which category the
            // screen chose.
            RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.Friend) && ui.GetUiBaseOfCurrentScene() is Wizard.UIFriend.Friend f
                && (f.isGetServerData(Wizard.UIFriend.Friend.CATEGORY.APPLY_RECEIVED) || f.isGetServerData(Wizard.UIFriend.Friend.CATEGORY.FRIEND)));
            var friends = (Wizard.UIFriend.Friend)ui.GetUiBaseOfCurrentScene();
            Assert.Equal(Wizard.UIFriend.Friend.CATEGORY.APPLY_RECEIVED, friends.ChoiceCategory);
            // The badge reads 2 for the two waiting requests.
            Assert.Contains(Labels(friends), l => l.name == "PopLabel" && l.text == "2" && l.gameObject.activeInHierarchy);
            Assert.Contains(friends.GetComponentsInChildren<UISprite>(), s => s.name == "PopSprite");
            // Accepting one there leaves the other counted.
            RunFramesUntil(() => friends.GetComponentsInChildren<Wizard.UIFriend.FriendData>().Length == 2);
            // Tapping the first row's RightButton opens a dialog; accept then finds the first
            // active button1 in any open DialogBase.
            Child(friends.GetComponentsInChildren<Wizard.UIFriend.FriendData>()[0], "RightButton").SendMessage("OnClick");
            Func<GameObject> accept = () => UnityEngine.Object.FindObjectsOfType<DialogBase>().Select(d => Child(d, "button1")).FirstOrDefault(b => b != null && b.activeInHierarchy);
            RunFramesUntil(() => accept() != null);
            accept().SendMessage("OnClick");
            // Accepting one request lowers the badge from 2 to 1.
            RunFramesUntil(() => Labels(friends).Any(l => l.name == "PopLabel" && l.text == "1"));
        }

        [Fact]
        public void TheFriendList_LaysItsRowsOneUnderAnotherWithinItsView()
        {
            MakeTwoFriends();
            UIManager ui = UIManager.GetInstance();
            ui.ChangeViewScene(UIManager.ViewScene.Friend);
            RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.Friend) && ui.GetUiBaseOfCurrentScene().GetComponentsInChildren<Wizard.UIFriend.FriendData>().Length == 2);
            var rows = ui.GetUiBaseOfCurrentScene().GetComponentsInChildren<Wizard.UIFriend.FriendData>();
            // No request waiting: the category menu's badge shows neither its count nor its background.
            Assert.DoesNotContain(ui.GetUiBaseOfCurrentScene().GetComponentsInChildren<UIWidget>(), w => w.name == "PopLabel" || w.name == "PopSprite");
            UIScrollView view = NGUITools.FindInParents<UIScrollView>(rows[0].gameObject);
            // NGUI's finalClipRegion holds the center x and y followed by the width and height.
            Vector4 clip = view.panel.finalClipRegion;
            // Row positions are converted into the scroll view's local space so they can be
            // compared with the clip region.
            Vector3[] at = rows.Select(r => view.transform.InverseTransformPoint(r.transform.position)).ToArray();
            Assert.Equal(at[0].x, at[1].x);
            Assert.True(at[1].y < at[0].y);
            // A row is inside when its offset from the center is under half the width and half the
            // height. For example, with clip (0, 0, 600, 400), a row at y = -150 passes because
            // 150 < 200.
            Assert.All(at, p => Assert.True(Mathf.Abs(p.x - clip.x) < clip.z / 2 && Mathf.Abs(p.y - clip.y) < clip.w / 2));
        }

        [Fact]
        public void TheRoomOwnersFriendInvitation_ListsEachFriendInARowDownward()
        {
            MakeTwoFriends();

            // The room's invite button asks for the friends, then fills the dialog's wrap content.
            var invite = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/Room")).AddComponent<Wizard.RoomMatch.RoomInviteFriend>();
            // The handler asks the server for friends, and frames run until exactly one dialog
            // exists and no request is pending.
            invite.OnInviteFriendButton();
            RunFramesUntil(() => invite.DialogList.Count == 1 && !invite.IsWaitingAPI);
            // Pairs each row's local y with its FriendName label, drops rows without one, and
            // orders them top to bottom.
            var rows = invite.DialogList[0].GetComponentsInChildren<RoomInviteFriendColum>()
                .Select(r => (r.transform.localPosition.y, r.GetComponentsInChildren<UILabel>().FirstOrDefault(l => l.name == "FriendName")))
                .Where(r => r.Item2 != null).OrderByDescending(r => r.y).ToList();
            Assert.Equal(new[] { "Rival", "Second" }, rows.Select(r => r.Item2.text).ToArray());
            Assert.True(rows[1].y < rows[0].y);
        }

        [Fact]
        public void TheRoomOwnersInviteCancelButton_WithdrawsTheInvitation()
        {
            // A friend invited (straight to the server), shown grayed in the seat with the cancel button.
            int id = int.Parse(LitJson.JsonMapper.ToObject(_server.Handle("tool/signup", "{}", "friend-udid", "0"))["data_headers"]["viewer_id"].ToString());
            _server.Handle("friend/send_apply", "{\"friend_id\":" + Certification.ViewerId + "}", "friend-udid", id.ToString());
            _server.Handle("friend/approve_apply", "{\"apply_id\":" + id + "}", "", Certification.ViewerId.ToString());
            // Sent as this player, inviting the friend to a battle.
            _server.Handle("friend_battle/invite", "{\"friend_viewer_id\":" + id + "}", "", Certification.ViewerId.ToString());
            // Counts the invitations the friend sees, read from the length of the reply's data
            // array; it is 1 before the cancel and 0 after.
            Func<int> invitations = () => LitJson.JsonMapper.ToObject(_server.Handle("friend_battle/invitation_list", "{}", "friend-udid", id.ToString()))["data"].Count;
            Assert.Equal(1, invitations());
            // The GameObject is new, so the named children looked up below can exist only through
            // the component added here.
            var invite = new GameObject("Room").AddComponent<Wizard.RoomMatch.RoomInviteFriend>();
            Assert.False(invite.transform.Find("_inviteCancelButton").gameObject.activeSelf);
            invite.InviteFriend = new Wizard.UIFriend.Friend.PlayerData { ViewerId = id, Name = "Rival" };
            // Passing true shows the invited friend grayed in the seat, together with the cancel
            // button.
            invite.SetGrayEnemyInfo(invite.InviteFriend, true);
            invite.transform.Find("_inviteCancelButton").gameObject.SendMessage("OnClick");
            // The component resets the invited viewer id to 0 once the withdrawal is done.
            RunFramesUntil(() => invite.InviteFriend.ViewerId == 0 && !invite.IsWaitingAPI);
            Assert.Equal(0, invitations());
            Assert.False(invite.transform.Find("_grayEnemyRoot").gameObject.activeSelf);
        }

        /// <summary>
        /// The ranking's fade is open once it shows, on each visit.
        /// </summary>
        [Fact]
        public void Ranking_ItsFadeIsOpenOnceItShows()
        {
            UIManager ui = UIManager.GetInstance();
            // Friend sits between the two Ranking visits, so the second visit is a return to the
            // scene.
            foreach (UIManager.ViewScene scene in new[] { UIManager.ViewScene.Ranking, UIManager.ViewScene.Friend, UIManager.ViewScene.Ranking })
            {
                ui.ChangeViewScene(scene);
                RunFramesUntil(() => ui.IsCurrentScene(scene) && ui.IsFadeIn);
                // GameObject.Find returns only active objects, so null means no fade sprite is
                // showing.
                Assert.Null(GameObject.Find("FadeSprite"));
            }
        }

        /// <summary>
        /// The ranking opens again on a second visit, its class tab showing that visit's ranking: a win
        /// more since the first.
        /// </summary>
        [Fact]
        public void Ranking_OpensOnASecondVisit_ItsClassTabShowingThatVisitsRanking()
        {
            UIManager ui = UIManager.GetInstance();
            // The same user record gains one more battle on each pass, so the shown win count is 1
            // on the first visit and 2 on the second.
            GameServer.Server.User user = _server.GetUser(Certification.ViewerId);
            foreach (int wins in new[] { 1, 2 })
            {
                // A won rotation battle of class 1, this season (straight to the server).
                user.Battles.Add(new System.Text.Json.Nodes.JsonObject { ["class_id"] = 1, ["is_win"] = "1", ["deck_format"] = 1,
                    ["battle_start_time"] = DateTime.UtcNow.Add(GameServer.Server.SERVER_UTC_OFFSET).ToString(GameServer.Server.TIME_FORMAT) });
                ui.ChangeViewScene(UIManager.ViewScene.Ranking);
                // The first visit opens on the master point ranking, the next on the class tab it left.
                Func<string, string> shown = compo => ui.GetUiBaseOfCurrentScene().transform.Find(compo)?.GetComponentsInChildren<UILabel>().FirstOrDefault(l => l.name == "_label_winNum" && l.transform.parent.name == "1(Clone)")?.text;
                RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.Ranking) && (shown("_normalRankingCompo") == wins.ToString() || shown("_classRankingCompo") == wins.ToString()));
                // Taps the third menu item, index 2, which switches to the class ranking tab.
                ui.GetUiBaseOfCurrentScene().GetComponentsInChildren<Transform>().Where(t => t.name == "_menuItemOriginal(Clone)").ElementAt(2).gameObject.SendMessage("OnClick");
                RunFramesUntil(() => shown("_classRankingCompo") == wins.ToString());
                // Leaving for Friend makes the next pass a fresh visit.
                ui.ChangeViewScene(UIManager.ViewScene.Friend);
                RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.Friend));
            }
        }
    }
}

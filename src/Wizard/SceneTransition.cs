/*
 * Maps a transition key to a screen through a fixed table, wraps key, screen and a status number
 * in TransitionData, and ChangeScene opens that screen. ChangeScene records the request in Current
 * before switching. A null or unknown key gives the screen None, which ChangeScene ignores. The
 * pack screen gets its status inside a GachaUIParam; every other screen gets the status itself.
 */
using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// Screen jumps named by a key ("click" of banners, gift transitions...), with a status number
	/// that the opened screen receives (a pack id, a tab...).
	/// </summary>
	public static class SceneTransition
	{
		// 遷移キー → 画面
		private static readonly Dictionary<string, UIManager.ViewScene> _sceneTable = new Dictionary<string, UIManager.ViewScene>
		{
			{ "mypage", UIManager.ViewScene.MyPage },
			{ "2pick", UIManager.ViewScene.TwoPick },
			{ "colosseum", UIManager.ViewScene.Colosseum },
			{ "rank_match", UIManager.ViewScene.RankMatch },
			{ "room", UIManager.ViewScene.Room },
			{ "gathering", UIManager.ViewScene.Gathering },
			{ "quest", UIManager.ViewScene.QuestSelectionPage },
			{ "story", UIManager.ViewScene.StorySelectionWorld },
			{ "card_pack", UIManager.ViewScene.Gacha },
			{ "deck_pack", UIManager.ViewScene.BuildDeckPurchasePage },
			{ "leader_skin", UIManager.ViewScene.ClassSkinPurchasePage },
			{ "sleeve", UIManager.ViewScene.CardSleevePurchasePage },
			{ "deck_list", UIManager.ViewScene.DeckList },
			{ "card_list", UIManager.ViewScene.CardAllList },
			{ "mission", UIManager.ViewScene.Mission },
			{ "profile", UIManager.ViewScene.Profile },
			{ "ranking", UIManager.ViewScene.Ranking },
			{ "mail", UIManager.ViewScene.Mail },
			{ "guild", UIManager.ViewScene.Guild },
			{ "friend", UIManager.ViewScene.Friend },
			{ "battle_pass", UIManager.ViewScene.BattlePass },
			{ "lottery", UIManager.ViewScene.LotteryPage },
			{ "card_vote", UIManager.ViewScene.NeutralPopularityVote },
			{ "leader_skin_vote", UIManager.ViewScene.LeaderPopularityVote },
		};

		public class TransitionData
		{
			public string Key { get; private set; }
			public UIManager.ViewScene Scene { get; private set; }
			// 遷移先に渡す値
			public int Status { get; set; }

			public TransitionData(string key)
			{
				Key = key;
				UIManager.ViewScene scene;
				// The null check must come first because Dictionary.TryGetValue throws on a null
				// key; a key absent from the table, such as "shop", leaves Scene as None.
				Scene = (key != null && _sceneTable.TryGetValue(key, out scene)) ? scene : UIManager.ViewScene.None;
			}

			public static bool HasTransitionData(string key)
			{
				// Same test as the constructor, so this is true exactly when a TransitionData for
				// this key would get a screen other than None.
				return key != null && _sceneTable.ContainsKey(key);
			}
		}

		// 最後に要求された遷移(遷移先画面が参照する)
		public static TransitionData Current { get; private set; }

		public static void ChangeScene(TransitionData data)
		{
			// A null request, or one whose key named no screen, does nothing and leaves Current as
			// it was.
			if (data == null || data.Scene == UIManager.ViewScene.None)
			{
				return;
			}
			// Current is set before ChangeViewScene is called, so it already holds this request
			// when the switch starts.
			Current = data;
			// The pack screen reads a status as the pack shown first (a ticket's id: its pack).
			GachaUIParam gacha = new GachaUIParam();
			// A status of 0 leaves the pack param without a default pack id.
			if (data.Status != 0) gacha.SetDefaultPackId(data.Status);
			// Only the Gacha screen gets the GachaUIParam; any other screen gets the status boxed
			// as an object, e.g. "mail" with Status 3 passes 3.
			UIManager.GetInstance().ChangeViewScene(data.Scene, null, data.Scene == UIManager.ViewScene.Gacha ? gacha : (object)data.Status);
		}
	}
}

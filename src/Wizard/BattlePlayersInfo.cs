/*
 * Reads a network battle's two players out of a LitJson object into public fields. A missing key
 * gives the fallback passed for it, and an answer that is not an object leaves the field
 * initializers. BattlePlayersInfo reads the keys that both kinds share. BattleRecoveryInfo adds
 * the room, sequence and convention state plus a BattleParameter. ReplayDetailInfo adds the result
 * and, when the answer holds vid1, rereads the players under the recorder's key names over what
 * the base already read. Data keeps the current recovery and replay info as statics.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// The two players of one network battle as the server sends them back (recovery, replay
	/// detail): ids, look, rank and deck of each side, the seeds and the operations played.
	/// A key the answer lacks leaves its default.
	/// </summary>
	public abstract class BattlePlayersInfo
	{
		public long battle_id;
		public int seed;
		public int field_id;
		public int first_turn;
		/// <summary>
		/// The operations played, converted to a MiniJSON dictionary; it is not null after either
		/// constructor.
		/// </summary>
		public Dictionary<string, object> play_list = new Dictionary<string, object>();

		public int viewer_id;
		public string name = string.Empty;
		public long emblem_id;
		public int degree_id;
		public string country_code = string.Empty;
		public int rank;
		public int battle_point;
		public int chara_id;
		public int class_id;
		public int sleeve_id;
		/// <summary>
		/// The deck entries as MiniJSON gives them; the list is empty when the key is missing or is
		/// not an array.
		/// </summary>
		public List<object> deck = new List<object>();
		public Format deck_format = Format.None;
		public int SubClassId;
		public string MyRotationId;
		public int ChaosId;
		public bool IsOfficialUser;

		public int opponent_viewer_id;
		public string opponent_name = string.Empty;
		public long opponent_emblem_id;
		public int opponent_degree_id;
		public string opponent_country_code = string.Empty;
		public int opponent_rank;
		public int opponent_battle_point;
		public int opponent_master_point;
		public bool is_opponent_master_rank;
		public int OpponentHighFormatRank;
		public int opponent_chara_id;
		public int opponent_class_id;
		public int opponent_sleeve_id;
		public List<object> opponent_deck = new List<object>();
		public int OpponentSubClassId;
		public string OpponentMyRotationId;
		public int OpponentChaosId;
		public bool IsOpponentOfficialUser;

		public bool IsChaosSkinOverride;
		public int IdxChangeSeed;
		/// <summary>
		/// Starts at -1, and a missing opponent_idx_change_seed key keeps -1, while IdxChangeSeed
		/// falls back to 0.
		/// </summary>
		public int OppoIdxChangeSeed = -1;

		/// <summary>
		/// Leaves every field at its initializer; ReplayDetailInfo's parameterless constructor
		/// relies on it.
		/// </summary>
		protected BattlePlayersInfo()
		{
		}

		protected BattlePlayersInfo(JsonData data)
		{
			// A null or non-object answer returns here and keeps the initializers, so ChaosId
			// stays 0 rather than the -1 that a missing key would give.
			if (data == null || !data.IsObject)
			{
				return;
			}
			// The 0L fallbacks make the read type long for the long ids.
			battle_id = data.GetValueOrDefault("battle_id", 0L);
			seed = data.GetValueOrDefault("seed", 0);
			field_id = data.GetValueOrDefault("field_id", 0);
			first_turn = data.GetValueOrDefault("first_turn", 0);
			play_list = ToDictionary(data, "play_list");

			viewer_id = data.GetValueOrDefault("viewer_id", 0);
			name = data.GetValueOrDefault("name", string.Empty);
			emblem_id = data.GetValueOrDefault("emblem_id", 0L);
			degree_id = data.GetValueOrDefault("degree_id", 0);
			country_code = data.GetValueOrDefault("country_code", string.Empty);
			rank = data.GetValueOrDefault("rank", 0);
			battle_point = data.GetValueOrDefault("battle_point", 0);
			chara_id = data.GetValueOrDefault("chara_id", 0);
			class_id = data.GetValueOrDefault("class_id", 0);
			sleeve_id = data.GetValueOrDefault("sleeve_id", 0);
			deck = ToList(data, "deck");
			// Data.ParseApiFormat maps the API's integer format; a missing key passes 0 to it.
			deck_format = Data.ParseApiFormat(data.GetValueOrDefault("deck_format", 0));
			SubClassId = data.GetValueOrDefault("sub_class_id", DataMgr.NO_SUB_CLASS_ID);
			// The cast gives the default a string type, so a missing rotation id stays null rather
			// than becoming empty.
			MyRotationId = data.GetValueOrDefault("rotation_id", (string)null);
			ChaosId = data.GetValueOrDefault("chaos_id", -1);
			IsOfficialUser = data.GetValueOrDefault("is_official", false);

			opponent_viewer_id = data.GetValueOrDefault("opponent_viewer_id", 0);
			opponent_name = data.GetValueOrDefault("opponent_name", string.Empty);
			opponent_emblem_id = data.GetValueOrDefault("opponent_emblem_id", 0L);
			opponent_degree_id = data.GetValueOrDefault("opponent_degree_id", 0);
			opponent_country_code = data.GetValueOrDefault("opponent_country_code", string.Empty);
			opponent_rank = data.GetValueOrDefault("opponent_rank", 0);
			opponent_battle_point = data.GetValueOrDefault("opponent_battle_point", 0);
			opponent_master_point = data.GetValueOrDefault("opponent_master_point", 0);
			is_opponent_master_rank = data.GetValueOrDefault("is_opponent_master_rank", false);
			OpponentHighFormatRank = data.GetValueOrDefault("opponent_high_format_rank", 0);
			opponent_chara_id = data.GetValueOrDefault("opponent_chara_id", 0);
			opponent_class_id = data.GetValueOrDefault("opponent_class_id", 0);
			opponent_sleeve_id = data.GetValueOrDefault("opponent_sleeve_id", 0);
			opponent_deck = ToList(data, "opponent_deck");
			OpponentSubClassId = data.GetValueOrDefault("opponent_sub_class_id", DataMgr.NO_SUB_CLASS_ID);
			OpponentMyRotationId = data.GetValueOrDefault("opponent_rotation_id", (string)null);
			OpponentChaosId = data.GetValueOrDefault("opponent_chaos_id", -1);
			IsOpponentOfficialUser = data.GetValueOrDefault("is_opponent_official", false);

			IsChaosSkinOverride = data.GetValueOrDefault("is_chaos_skin_override", false);
			IdxChangeSeed = data.GetValueOrDefault("idx_change_seed", 0);
			OppoIdxChangeSeed = data.GetValueOrDefault("opponent_idx_change_seed", -1);
		}

		protected static Dictionary<string, object> ToDictionary(JsonData data, string key)
		{
			JsonData value;
			if (!data.TryGetValue(key, out value) || value == null || !value.IsObject)
			{
				return new Dictionary<string, object>();
			}
			// The value is written back to JSON text and reparsed by MiniJSON. This gives a
			// Dictionary<string, object> graph that is separate from the JsonData. A result of any
			// other shape falls back to an empty dictionary.
			return MiniJSON.Json.Deserialize(value.ToJson()) as Dictionary<string, object> ?? new Dictionary<string, object>();
		}

		protected static List<object> ToList(JsonData data, string key)
		{
			JsonData value;
			if (!data.TryGetValue(key, out value) || value == null || !value.IsArray)
			{
				return new List<object>();
			}
			// Arrays take the same round trip; anything other than a List<object> becomes an empty
			// list.
			return MiniJSON.Json.Deserialize(value.ToJson()) as List<object> ?? new List<object>();
		}
	}

	/// <summary>
	/// The battle the server still holds for the player (recovery): the players, the room it was
	/// played in and how far the operations went.
	/// </summary>
	public class BattleRecoveryInfo : BattlePlayersInfo
	{
		public BattleParameter BattleParameterInstance;
		public string roomId = string.Empty;
		public bool is_owner;
		public string node_server_url = string.Empty;
		public bool IsMulliganEnd;
		public bool IsReceivedDeal;
		public int Play_seq;
		public int Pub_seq;
		public bool _isConventionRoom;
		public ConventionInfo ConventionInfo;
		public bool IsGatheringRoom;
		public bool CanUseNonPossessionCard;
		public bool IsEnableGuildInviteButton;
		//! The kind of battle the player left, as the server matched it (a rank battle when it names none).
		public DataMgr.BattleType BattleType = DataMgr.BattleType.RankBattle;

		public BattleRecoveryInfo(JsonData data) : base(data)
		{
			// This is read before the object check, so even a null answer gets a parameter holding
			// JsonToBattleParameter's fallbacks: a free battle with closed decks.
			BattleParameterInstance = BattleParameter.JsonToBattleParameter(data);
			if (data == null || !data.IsObject)
			{
				return;
			}
			roomId = data.GetValueOrDefault("room_id", string.Empty);
			is_owner = data.GetValueOrDefault("is_owner", false);
			node_server_url = data.GetValueOrDefault("node_server_url", string.Empty);
			IsMulliganEnd = data.GetValueOrDefault("is_mulligan_end", false);
			IsReceivedDeal = data.GetValueOrDefault("is_received_deal", false);
			Play_seq = data.GetValueOrDefault("play_seq", 0);
			Pub_seq = data.GetValueOrDefault("pub_seq", 0);
			JsonData convention;
			// The room is marked as a convention room only when convention_info is an object;
			// otherwise both fields keep their defaults.
			if (data.TryGetValue("convention_info", out convention) && convention != null && convention.IsObject)
			{
				_isConventionRoom = true;
				ConventionInfo = new ConventionInfo(convention);
			}
			IsGatheringRoom = data.GetValueOrDefault("is_gathering", false);
			CanUseNonPossessionCard = data.GetValueOrDefault("can_use_non_possession_card", false);
			IsEnableGuildInviteButton = data.GetValueOrDefault("is_enable_guild_invite", false);
			// The integer is cast to the enum as the server sends it; a missing key gives
			// RankBattle, which matches the initializer.
			BattleType = (DataMgr.BattleType)data.GetValueOrDefault("recovery_battle_type", (int)DataMgr.BattleType.RankBattle);
		}
	}

	/// <summary>
	/// One recorded battle to replay, and the screen to return to when the replay ends.
	/// </summary>
	public class ReplayDetailInfo : BattlePlayersInfo
	{
		public bool is_win;
		public bool is_two_pick;
		/// <summary>
		/// Holds the raw battle_type integer; it is not cast to an enum here.
		/// </summary>
		public int _battleType;

		public UIManager.ViewScene ReplayEndBackScene { get; private set; }
		public UIManager.ChangeViewSceneParam ReplayEndBackSceneParam { get; private set; }

		public ReplayDetailInfo()
		{
		}

		public ReplayDetailInfo(JsonData data) : base(data)
		{
			if (data == null || !data.IsObject)
			{
				return;
			}
			// is_win is an integer flag: only 1 gives true, so 0, 2 or a missing key all give
			// false.
			is_win = data.GetValueOrDefault("is_win", 0) == 1;
			is_two_pick = data.GetValueOrDefault("is_two_pick", false);
			_battleType = data.GetValueOrDefault("battle_type", 0);
			// vid1 marks a recorded battle, and its keys overwrite what the base read. Fields with
			// no recorded key keep the base's values; these include play_list, the master rank
			// flag, the high format rank and the index-change seeds.
			if (data.ContainsKey("vid1"))
			{
				ReadRecorded(data);
			}
		}

		/// <summary>
		/// A battle recorded on this device (the recorder's replay_info.json) names its keys its own
		/// way: side 1 is the recording player, side 2 the opponent, the decks "deck1"/"deck2".
		/// </summary>
		private void ReadRecorded(JsonData data)
		{
			battle_id = data.GetValueOrDefault("battleId", 0L);
			seed = data.GetValueOrDefault("seed", 0);
			field_id = data.GetValueOrDefault("fieldId", 0);
			first_turn = data.GetValueOrDefault("firstTurn", 0);

			viewer_id = data.GetValueOrDefault("vid1", 0);
			name = data.GetValueOrDefault("name1", string.Empty);
			chara_id = data.GetValueOrDefault("charaId1", 0);
			class_id = data.GetValueOrDefault("classId1", 0);
			// A missing recorded sub class gives 0, not the DataMgr.NO_SUB_CLASS_ID that the base
			// falls back to.
			SubClassId = data.GetValueOrDefault("subclassId1", 0);
			emblem_id = data.GetValueOrDefault("emblemId1", 0L);
			degree_id = data.GetValueOrDefault("degreeId1", 0);
			country_code = data.GetValueOrDefault("countryCode1", string.Empty);
			sleeve_id = data.GetValueOrDefault("sleeveId1", 0);
			battle_point = data.GetValueOrDefault("battlePoint1", 0);
			rank = data.GetValueOrDefault("rank1", 0);
			IsOfficialUser = data.GetValueOrDefault("isOfficial1", false);
			// A missing recorded chaos id gives 0, where the base gives -1.
			ChaosId = data.GetValueOrDefault("chaosId1", 0);
			MyRotationId = data.GetValueOrDefault("rotationId1", (string)null);
			// The recorded decks go through ToList like the server's, so a missing deck1 gives an
			// empty list.
			deck = ToList(data, "deck1");

			opponent_viewer_id = data.GetValueOrDefault("vid2", 0);
			opponent_name = data.GetValueOrDefault("name2", string.Empty);
			opponent_chara_id = data.GetValueOrDefault("charaId2", 0);
			opponent_class_id = data.GetValueOrDefault("classId2", 0);
			OpponentSubClassId = data.GetValueOrDefault("subclassId2", 0);
			opponent_emblem_id = data.GetValueOrDefault("emblemId2", 0L);
			opponent_degree_id = data.GetValueOrDefault("degreeId2", 0);
			opponent_country_code = data.GetValueOrDefault("countryCode2", string.Empty);
			opponent_sleeve_id = data.GetValueOrDefault("sleeveId2", 0);
			opponent_battle_point = data.GetValueOrDefault("battlePoint2", 0);
			opponent_master_point = data.GetValueOrDefault("masterPoint2", 0);
			opponent_rank = data.GetValueOrDefault("rank2", 0);
			IsOpponentOfficialUser = data.GetValueOrDefault("isOfficial2", false);
			OpponentChaosId = data.GetValueOrDefault("chaosId2", 0);
			OpponentMyRotationId = data.GetValueOrDefault("rotationId2", (string)null);
			opponent_deck = ToList(data, "deck2");
		}

		/// <summary>
		/// Until this is called, both values keep their type defaults.
		/// </summary>
		public void SetReplayEndBackScene(UIManager.ViewScene scene, UIManager.ChangeViewSceneParam param)
		{
			ReplayEndBackScene = scene;
			ReplayEndBackSceneParam = param;
		}
	}

	public partial class Data
	{
		public static BattleRecoveryInfo BattleRecoveryInfo;
		/// <summary>
		/// BattleRecoveryInfo starts as null, while ReplayBattleInfo starts as an empty instance
		/// from the parameterless constructor.
		/// </summary>
		public static ReplayDetailInfo ReplayBattleInfo = new ReplayDetailInfo();
	}
}

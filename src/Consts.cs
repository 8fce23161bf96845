/*
 * Plain data holders for server records such as cards, decks, friend requests, ranks, rewards and
 * arena picks, most of them inheriting the common response fields of HeaderData. Most types are
 * bare public fields, with timestamps kept as raw strings. FriendApply and RankInfo instead fill
 * themselves from a LitJson JsonData object in their constructors. Those constructors read keys by
 * name, so the caller must pass an object carrying each required key. A missing required key or an
 * unparseable time is not handled in this code.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class CardPack : HeaderData
{
	public int card_id;

	public int base_card_id;

	public int rarity;

	public int SleeveId { get; set; } = 3000011;

	public bool IsSpecialCard { get; set; }

	public bool IsFreePackLeaderSkin { get; set; }

	public string create_time;

	public string update_time;

	public string delete_time;

	public string affected_rows;
}
/// <summary>
/// Unlike most types here, this one does not derive from HeaderData, so it carries no response
/// header fields.
/// </summary>
public class ChallengeConfig
{
	public bool UseTwoPickPremiumCard { get; set; }

	public long TwoPickSleeveId { get; set; }
}
public class ClassCharaExp : HeaderData
{
	public int level;

	public int necessary_exp;

	public int accumulate_exp;
}
public class ClassCharaMaster : HeaderData
{
	/// <summary>
	/// Nested rows of class character details. The master record also repeats the same fields at
	/// its own level.
	/// </summary>
	public List<ClassCharaDetail> data;

	public string class_chara_id;

	public string class_chara_name;

	public string description;

	public string path;

	public string clan;

	public string char_type;

	public string atk_type;

	public string evo_name;

	public string evo_description;

	public string lv;

	public string life;

	public string create_time;

	public string update_time;

	public string delete_time;
}
/// <summary>
/// Not derived from HeaderData; it only appears as an element of ClassCharaMaster.data.
/// </summary>
public class ClassCharaDetail
{
	public string class_chara_id;

	public string class_chara_name;

	public string description;

	public string path;

	public string clan;

	public string char_type;

	public string atk_type;

	public string evo_name;

	public string evo_description;

	public string lv;

	public string life;

	public string create_time;

	public string update_time;

	public string delete_time;
}
public class EnemyDeck : HeaderData
{
	public int story_id;

	public int chapter_id;

	public int mode;

	public int[] card_id_array;

	public int is_complete_deck;

	public string create_time;

	public string update_time;

	public string delete_time;

	public string affected_rows;
}
public class FriendApply : HeaderData
{
	public uint id;

	public int viewerId;

	public string name;

	public string countryCode;

	public int rank;

	public long emblemId;

	public int degreeId;

	public DateTime lastPlayTime;

	public DateTime applyedTime;

	public int MissionType { get; private set; }

	/// <summary>
	/// Every field except MissionType is read without a check. The constructor checks data.Keys
	/// before reading mission_type, so that key is optional, and MissionType stays 0 when it is
	/// absent.
	/// </summary>
	public FriendApply(JsonData data)
	{
		id = (uint)data["id"].ToLong();
		viewerId = data["viewer_id"].ToInt();
		name = (string)data["name"];
		countryCode = (string)data["country_code"];
		rank = data["rank"].ToInt();
		emblemId = data["emblem_id"].ToLong();
		degreeId = data["degree_id"].ToInt();
		// Both times go through DateTime.Parse on the value's string form, so they follow the
		// current culture's date rules. The applied time is taken from the create_time key.
		lastPlayTime = DateTime.Parse(data["last_play_time"].ToString());
		applyedTime = DateTime.Parse(data["create_time"].ToString());
		if (data.Keys.Contains("mission_type"))
		{
			MissionType = data["mission_type"].ToInt();
		}
	}
}
public class RankInfo : HeaderData
{
	public int RankId;

	public string rank_name;

	public int necessary_point;

	public int accumulate_point;

	public int match_count;

	public int necessary_win;

	public int reset_lose;

	public int _necessaryMasterPoint;

	/// <summary>
	/// Reads rank_id into RankId and six more keys under their own names, converting the numbers
	/// with ToInt.
	/// </summary>
	public RankInfo(JsonData json)
	{
		RankId = json["rank_id"].ToInt();
		rank_name = json["rank_name"].ToString();
		necessary_point = json["necessary_point"].ToInt();
		accumulate_point = json["accumulate_point"].ToInt();
		match_count = json["match_count"].ToInt();
		necessary_win = json["necessary_win"].ToInt();
		reset_lose = json["reset_lose"].ToInt();
	}
}
public class RankingList : HeaderData
{
	public int ranking_id;

	public int degree_id;

	public int emblem_id;

	public int rank;

	public int win;

	public string name;

	public string country_code;
}
public class Reward : HeaderData
{
	public int crystal;

	public int red_ether;

	public string create_time;

	public string update_time;

	public string delete_time;
}
public class SearchUserDetail : HeaderData
{
	public int search_viewer_id;

	public string name;

	public int rank;

	public int emblem_id;

	public int degree_id;

	public string last_play_time;
}
public class User : HeaderData
{
	public DateTime ConnectTimeForMasterReset { get; set; }

	public float ConnectSinceStartUp { get; set; }
}
public class UserArenaCard : HeaderData
{
	public int mode;

	public int turn;

	public int card_id_1;

	public int card_id_2;

	public int card_id_3;

	public int card_id_4;

	public string create_time;

	public string update_time;

	public string delete_time;

	public string affected_rows;
}
public class UserArenaClassChara : HeaderData
{
	public int mode;

	public int class_chara_id_1;

	public int class_chara_id_2;

	public string create_time;

	public string update_time;

	public string delete_time;

	public string affected_rows;
}
public class UserCard : HeaderData
{
	public int card_id;

	public int number;

	public string last_got_time;

	public string create_time;

	public string update_time;

	public string delete_time;

	public string affected_rows;
}
/// <summary>
/// Fields shared by response-backed types. Every class in this file except ChallengeConfig and
/// ClassCharaDetail inherits it, so each of them also carries the result code and message, resource
/// and parameter versions, server time, udid and viewer id.
/// </summary>
public class HeaderData
{
	public int result_code;

	public int resource_version;

	public string parameter_version;

	public int servertime;

	public string udid;

	public int viewer_id;

	public string result_message;
}

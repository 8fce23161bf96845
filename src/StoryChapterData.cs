using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

/// <summary>
/// One chapter of a story section as the story info API sends it (an entry of story_master_list):
/// its place in the flow chart, its clear state, its battles and rewards and its sub-chapters.
/// </summary>
public class StoryChapterData
{
	/// <summary>
	/// The sub-chapter id that stands for reading every sub-chapter of the chapter at once.
	/// </summary>
	public const int SUB_CHAPTER_ALL = 0;

	public enum ChapterClearStatus
	{
		NotCleared,
		AlreadyRead,
		Cleared,
	}

	public class StoryReward
	{
		public int RewardType { get; private set; }
		public long RewardUserGoodsId { get; private set; }
		public int RewardNumber { get; private set; }

		public StoryReward(JsonData data)
		{
			RewardType = data["reward_type"].ToInt();
			RewardUserGoodsId = data["reward_user_goods_id"].ToLong();
			RewardNumber = data["reward_number"].ToInt();
		}
	}

	public class SubChapterData
	{
		public int SubChapterId { get; private set; }
		public int StoryId { get; private set; }
		public ChapterClearStatus ClearStatus { get; private set; }
		public bool IsMaintenanceChapter { get; set; }

		/// <summary>
		/// Set by the sub-chapter selection dialog: the button texture's path without its on/off
		/// suffix.
		/// </summary>
		public string BtnLoadPath { get; set; }

		public SubChapterData(JsonData data)
		{
			SubChapterId = data["sub_chapter_id"].ToInt();
			StoryId = data["story_id"].ToInt();
			ClearStatus = (ChapterClearStatus)data.GetValueOrDefault("clear_status", 0);
		}
	}

	public int StoryId { get; private set; }
	public int SectionId { get; private set; }
	public string ChapterId { get; private set; }
	public string NextChapterId { get; private set; }
	public int ChapterRowNum { get; private set; }
	public int NextChapterRowNum { get; private set; }
	public int CharaId { get; private set; }
	public List<int> CharaIdList { get; private set; }
	public ChapterClearStatus ClearStatus { get; private set; }
	public bool IsReleased { get; private set; }
	public bool IsLocked { get; private set; }
	public bool IsNotReleasedDisplayChapter { get; set; }
	public bool IsBranchChapter { get; private set; }
	public string SelectionDisplayPosition { get; private set; }
	public string SelectionTextId { get; private set; }
	public string UnlockConditionText { get; private set; }
	public string LastChapterClearTextId { get; private set; }
	public string RouteName { get; private set; }
	public bool IsReleasedAnotherEnding { get; private set; }
	public bool IsPlayAnotherEndingAppearanceAnimation { get; private set; }
	public bool ExistsSecondHalfStory { get; private set; }
	public bool ExistsStoryMovie { get; private set; }
	public bool IsSkipBattle { get; private set; }
	public bool IsEnableBattleSkip { get; private set; }
	public bool IsFixedDeck { get; private set; }
	public bool IsClassTutorial { get; private set; }
	/// <summary>
	/// The tutorial step this chapter plays (a tutorial chapter replayed from the story sets it as
	/// the replay step).
	/// </summary>
	public int TutorialStep { get; private set; }
	public string ChapterEffectPath { get; private set; }
	public int ChapterButtonBgId { get; private set; }
	public bool IsDisplayMapIcon { get; private set; }
	public Vector2 MapIconPos { get; private set; }
	public bool IsEnableDragMapBG { get; private set; }
	public StoryReward[] Rewards { get; private set; }
	public List<BattleSettingData> BattleSettingDatas { get; private set; }
	public List<SubChapterData> SubChapterDatas { get; private set; }

	/// <summary>
	/// Set from the maintenance card list after the chapters are read.
	/// </summary>
	public bool IsMaintenanceChapter { get; set; }

	/// <summary>
	/// Set by the sub-chapter selection dialog for its read-all button.
	/// </summary>
	public string AllReadButtonPath { get; set; }

	public bool IsCleared => ClearStatus == ChapterClearStatus.Cleared;
	public bool IsPlayedChapter => ClearStatus != ChapterClearStatus.NotCleared;
	public bool IsExistNextChapter => !string.IsNullOrEmpty(NextChapterId);
	/// <summary>The next chapter ids: a chapter that branches names each branch, comma separated.</summary>
	public string[] NextChapterSplitted => IsExistNextChapter ? NextChapterId.Split(',') : new string[0];
	public bool ExistsBattle => BattleSettingDatas.Count > 0;
	public bool IsDoBattle => ExistsBattle && !IsSkipBattle;
	public bool ExistsSubChapter => SubChapterDatas.Count > 0;

	/// <summary>
	/// The enemy of the chapter's first battle; 0 without a battle.
	/// </summary>
	public int EnemyAiId => ExistsBattle ? BattleSettingDatas[0].EnemyAiId : 0;

	/// <summary>
	/// The deck classes the player may bring, in battle setting order.
	/// </summary>
	public List<int> AvailableDeckClassList => BattleSettingDatas.Select(x => x.DeckClassId).Distinct().ToList();

	/// <summary>
	/// True when two battle settings share a deck class, so the class alone does not tell which
	/// leader plays.
	/// </summary>
	public bool IsDuplicateDeckClass => BattleSettingDatas.GroupBy(x => x.DeckClassId).Any(x => x.Count() > 1);

	public int[] AllSubStoryIds => SubChapterDatas.Select(x => x.StoryId).ToArray();

	public StoryChapterData(JsonData data)
	{
		StoryId = data["story_id"].ToInt();
		SectionId = data.GetValueOrDefault("section_id", 0);
		ChapterId = data["chapter_id"].ToString();
		NextChapterId = data.GetValueOrDefault("next_chapter_id", (string)null);
		ChapterRowNum = data.GetValueOrDefault("chapter_row_num", 0);
		NextChapterRowNum = data.GetValueOrDefault("next_chapter_row_num", 0);
		CharaId = data.GetValueOrDefault("chara_id", 0);
		CharaIdList = ReadList(data, "chara_id_list", x => x.ToInt());
		ClearStatus = (ChapterClearStatus)data.GetValueOrDefault("clear_status", 0);
		IsReleased = data.GetValueOrDefault("is_released", false);
		IsLocked = data.GetValueOrDefault("is_locked", false);
		IsNotReleasedDisplayChapter = data.GetValueOrDefault("is_not_released_display", false);
		IsBranchChapter = data.GetValueOrDefault("is_branch", false);
		SelectionDisplayPosition = data.GetValueOrDefault("selection_display_position", (string)null);
		SelectionTextId = data.GetValueOrDefault("selection_text_id", (string)null);
		UnlockConditionText = data.GetValueOrDefault("unlock_condition_text", (string)null);
		LastChapterClearTextId = data.GetValueOrDefault("last_chapter_clear_text_id", (string)null);
		RouteName = data.GetValueOrDefault("route_name", (string)null);
		IsReleasedAnotherEnding = data.GetValueOrDefault("is_released_another_ending", false);
		IsPlayAnotherEndingAppearanceAnimation = data.GetValueOrDefault("is_play_another_ending_animation", false);
		ExistsSecondHalfStory = data.GetValueOrDefault("exists_second_half", false);
		ExistsStoryMovie = data.GetValueOrDefault("exists_movie", false);
		IsSkipBattle = data.GetValueOrDefault("is_skip_battle", false);
		IsEnableBattleSkip = data.GetValueOrDefault("is_enable_battle_skip", false);
		IsFixedDeck = data.GetValueOrDefault("is_fixed_deck", false);
		IsClassTutorial = data.GetValueOrDefault("is_class_tutorial", false);
		TutorialStep = data.GetValueOrDefault("tutorial_step", 0);
		// A tutorial chapter of the master (Resources/Master/tutorial_area_select, no user state) opens when the user's tutorial reaches its step, cleared past it.
		if (TutorialStep > 0 && !data.Keys.Contains("is_released"))
		{
			int step = Wizard.Data.Load.data._userTutorial.tutorial_step;
			IsReleased = step >= TutorialStep;
			ClearStatus = step > TutorialStep ? ChapterClearStatus.Cleared : ChapterClearStatus.NotCleared;
		}
		ChapterEffectPath = data.GetValueOrDefault("chapter_effect_path", (string)null);
		ChapterButtonBgId = data.GetValueOrDefault("chapter_button_bg_id", 0);
		IsDisplayMapIcon = data.GetValueOrDefault("is_display_map_icon", false);
		MapIconPos = new Vector2((float)data.GetValueOrDefault("map_icon_pos_x", 0.0), (float)data.GetValueOrDefault("map_icon_pos_y", 0.0));
		IsEnableDragMapBG = data.GetValueOrDefault("is_enable_drag_map_bg", false);
		Rewards = ReadList(data, "reward_list", x => new StoryReward(x)).ToArray();
		BattleSettingDatas = ReadList(data, "battle_setting_list", x => new BattleSettingData(x));
		SubChapterDatas = ReadList(data, "sub_chapter_list", x => new SubChapterData(x));
	}

	private static List<T> ReadList<T>(JsonData data, string key, System.Func<JsonData, T> create)
	{
		var result = new List<T>();
		if (!data.TryGetValue(key, out var list) || list == null || !list.IsArray)
		{
			return result;
		}

		for (var i = 0; i < list.Count; i++)
		{
			result.Add(create(list[i]));
		}
		return result;
	}

	/// <summary>
	/// The stories a read starts: the chapter's own, one sub-chapter's, or every sub-chapter's.
	/// </summary>
	public int[] GetStartStoryIds(int? subChapterId)
	{
		if (subChapterId == null)
		{
			return new[] { StoryId };
		}
		if (subChapterId == SUB_CHAPTER_ALL)
		{
			return AllSubStoryIds;
		}
		return new[] { FindSubChapterData(subChapterId.Value).StoryId };
	}

	/// <summary>
	/// The story whose end finishes the read: reading every sub-chapter finishes with the last.
	/// </summary>
	public int GetFinishStoryId(int? subChapterId)
	{
		if (subChapterId == null)
		{
			return StoryId;
		}
		if (subChapterId == SUB_CHAPTER_ALL)
		{
			return SubChapterDatas.Last().StoryId;
		}
		return FindSubChapterData(subChapterId.Value).StoryId;
	}

	private SubChapterData FindSubChapterData(int subChapterId)
	{
		return SubChapterDatas.First(x => x.SubChapterId == subChapterId);
	}

	public BattleSettingData FindBattleSettingDataByPlayerCharaId(int playerCharaId)
	{
		return BattleSettingDatas.FirstOrDefault(x => x.PlayerCharaId == playerCharaId);
	}

	public BattleSettingData FindBattleSettingDataByDeckSkinId(int deckSkinId)
	{
		return BattleSettingDatas.FirstOrDefault(x => x.DeckSkinId == deckSkinId);
	}

	public BattleSettingData FindBattleSettingDataByDeckClassId(int deckClassId)
	{
		return BattleSettingDatas.FirstOrDefault(x => x.DeckClassId == deckClassId);
	}
}

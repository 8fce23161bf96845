// Stand-in for the game's server, story part: the sections and chapters of the scenarios that the client ships (src/Resources/Story/Param/scenario_param_{section}_{class}_{chapter}_{part}), each user's reading and clearing of them; the battles of the chapters that have one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		public const string SCENARIO_PARAM_DIR = "src/Resources/Story/Param";
		public const int STORY_NOT_CLEARED = 0;
		public const int STORY_READ = 1;
		public const int STORY_CLEARED = 2;
		//! The rupies a chapter gives the first time it is cleared (story_clear_reward_list).
		public const int STORY_CLEAR_RUPY = 100;

		/// <summary>
		/// One chapter of a section for one class (0: every class).
		/// </summary>
		public class Chapter
		{
			public int Section;
			public int ClassId;
			public int No;
			//! A second half (part 2) ships for the chapter: it is read after the chapter's battle.
			public bool SecondHalf;
			public int StoryId { get { return Section * 10000 + ClassId * 100 + No; } }
		}

		public partial class User
		{
			//! Read or cleared stories, by story id.
			public Dictionary<int, int> StoryStatus = new Dictionary<int, int>();
		}

		/// <summary>
		/// The chapters that have a battle, by story id: section 1's chapter 2 is fought with a
		/// Forest deck (leader 1) against the Royal leader 2, played by story AI 101
		/// (Resources/Master/story_ai_setting).
		/// </summary>
		public static readonly IReadOnlyDictionary<int, string> ChapterBattles = new Dictionary<int, string>
		{
			[10002] = "{\"player_chara_id\":1,\"deck_class_id\":1,\"enemy_chara_id\":2,\"enemy_class_id\":2,\"enemy_ai_id\":101}",
			[20101] = ClassTutorialBattle(1), [20201] = ClassTutorialBattle(2), [20301] = ClassTutorialBattle(3), [20401] = ClassTutorialBattle(4),
			[20501] = ClassTutorialBattle(5), [20601] = ClassTutorialBattle(6), [20701] = ClassTutorialBattle(7), [20801] = ClassTutorialBattle(8),
		};

		/// <summary>
		/// The class tutorial chapters: section 2 is chosen by leader (its chapters are each
		/// class's), and each class's chapter 1 is its class tutorial, played with the fixed decks
		/// of the class's tutorial battle.
		/// </summary>
		public static readonly IReadOnlyDictionary<int, string> ChapterFlags = ChapterBattles.Keys.Where(id => id / 10000 == 2)
			.ToDictionary(id => id, id => "{\"is_class_tutorial\":true,\"is_fixed_deck\":true}");

		/// <summary>A class tutorial's battle: the class's leader against the lessons' opponent; its enemy loads story AI 101 as every battle chapter's enemy loads one (the lesson's script plays it).</summary>
		private static string ClassTutorialBattle(int classId)
		{
			return "{\"player_chara_id\":" + classId + ",\"deck_class_id\":" + classId + ",\"enemy_chara_id\":500010,\"enemy_class_id\":" + classId + ",\"enemy_ai_id\":101}";
		}

		public static readonly List<Chapter> Chapters = LoadChapters();

		private void RegisterStory()
		{
			foreach (string kind in new[] { "main_story", "limited_story", "event_story" })
			{
				handlers[kind + "/section"] = StorySections;
				handlers[kind + "/info"] = StoryInfo;
				handlers[kind + "/start"] = c => StoryMark(c, STORY_READ);
				handlers[kind + "/finish"] = c => StoryMark(c, Int(c.Body, "is_finish", 1) != 0 ? STORY_CLEARED : STORY_READ);
				handlers[kind + "/all_finish"] = c => StoryMark(c, Int(c.Body, "is_finish", 1) != 0 ? STORY_CLEARED : STORY_READ);
				handlers[kind + "/get_deck_list"] = DeckList;
				handlers[kind + "/leader_select"] = c => new JsonObject { ["section_id"] = Int(c.Body, "section_id"), ["chara_id"] = Int(c.Body, "chara_id") };
			}
			handlers["story/section"] = StorySections;
		}

		/// <summary>
		/// The chapters named by the scenario files that the client ships.
		/// </summary>
		private static List<Chapter> LoadChapters()
		{
			List<Chapter> list = new List<Chapter>();
			string dir = ShippedPath(SCENARIO_PARAM_DIR);
			if (dir == null || !Directory.Exists(dir))
			{
				return list;
			}
			foreach (string file in Directory.GetFiles(dir, "scenario_param_*.txt"))
			{
				int[] parts = Path.GetFileNameWithoutExtension(file).Substring("scenario_param_".Length).Split('_')
					.Select(p => int.TryParse(p, out int n) ? n : -1).ToArray();
				if (parts.Length == 4 && parts.All(p => p >= 0))
				{
					// A battle chapter's scenario is named with the class of the deck it is played
					// with: it is the chapter of every class.
					bool battleClass = ChapterBattles.TryGetValue(parts[0] * 10000 + parts[2], out string battle) && (int)JsonNode.Parse(battle)["deck_class_id"] == parts[1];
					list.Add(new Chapter { Section = parts[0], ClassId = battleClass ? 0 : parts[1], No = parts[2], SecondHalf = parts[3] == 2 });
				}
			}
			return list.GroupBy(ch => ch.StoryId).Select(g => { Chapter ch = g.First(); ch.SecondHalf = g.Any(x => x.SecondHalf); return ch; }).OrderBy(ch => ch.StoryId).ToList();
		}

		private static int StoryStatusOf(User u, int storyId)
		{
			int status;
			// The tutorial's stories (section 0) are cleared for a user whose tutorial is behind it.
			if (!u.StoryStatus.TryGetValue(storyId, out status) && storyId / 10000 == 0 && u.TutorialStep >= TUTORIAL_DONE_STEP)
			{
				status = STORY_CLEARED;
			}
			return status;
		}

		private JsonObject StorySections(Call c)
		{
			JsonArray list = new JsonArray();
			foreach (var section in Chapters.GroupBy(ch => ch.Section).OrderBy(g => g.Key))
			{
				int classes = section.Select(ch => ch.ClassId).Distinct().Count();
				int finishedClasses = section.GroupBy(ch => ch.ClassId).Count(g => g.All(ch => StoryStatusOf(c.User, ch.StoryId) == STORY_CLEARED));
				list.Add(new JsonObject
				{
					["section_id"] = section.Key,
					["all_story_order_id"] = section.Key,
					["name"] = string.Format("story_section_title_{0:D2}", section.Key),
					["image_name"] = string.Format("story_section_{0:D2}", section.Key),
					["is_leader_select"] = classes > 1,
					["is_finished"] = finishedClasses == classes,
					["is_under_maintenance"] = false,
					["released_chara_count"] = classes,
					["finished_chara_count"] = finishedClasses,
					["back_ground_id"] = section.Key,
					["is_new"] = section.All(ch => StoryStatusOf(c.User, ch.StoryId) == STORY_NOT_CLEARED),
					["story_type_overwrite"] = 1,
					["chapter_select_type"] = 2,
					["is_play_another_end_appearance_animation"] = false,
				});
			}
			// One world holds every section; its panel and title are named after the first world.
			JsonObject world = new JsonObject
			{
				["title_text_id"] = "story_world_title_01",
				["panel_image_name"] = "story_world_01",
				["ribbon_text"] = "",
				["is_complete"] = list.All(s => (bool)s["is_finished"]),
				["section_list"] = list.DeepClone(),
			};
			return new JsonObject { ["section_list"] = list, ["world_list"] = new JsonObject { ["1"] = world } };
		}

		/// <summary>
		/// info {section_id, chara_id}: the section's chapters for the class (else the chapters for
		/// every class), in order; a chapter is open once the one before it is cleared.
		/// </summary>
		private JsonObject StoryInfo(Call c)
		{
			int sectionId = Int(c.Body, "section_id");
			int charaId = Int(c.Body, "chara_id");
			List<Chapter> chapters = Chapters.Where(ch => ch.Section == sectionId && ch.ClassId == charaId).ToList();
			if (chapters.Count == 0)
			{
				chapters = Chapters.Where(ch => ch.Section == sectionId && ch.ClassId == 0).ToList();
			}
			chapters = chapters.OrderBy(ch => ch.No).ToList();
			JsonArray list = new JsonArray();
			for (int i = 0; i < chapters.Count; i++)
			{
				Chapter ch = chapters[i];
				Chapter next = i + 1 < chapters.Count ? chapters[i + 1] : null;
				JsonObject chapter = new JsonObject
				{
					["story_id"] = ch.StoryId,
					["section_id"] = ch.Section,
					["chapter_id"] = ch.No.ToString(),
					["chapter_row_num"] = ch.No,
					["next_chapter_row_num"] = next == null ? 0 : next.No,
					["chara_id"] = ch.ClassId,
					["clear_status"] = StoryStatusOf(c.User, ch.StoryId),
					["is_released"] = i == 0 || StoryStatusOf(c.User, chapters[i - 1].StoryId) == STORY_CLEARED,
					["reward_list"] = new JsonArray(),
					["battle_setting_list"] = ChapterBattles.TryGetValue(ch.StoryId, out string battle) ? new JsonArray(JsonNode.Parse(battle)) : new JsonArray(),
					["sub_chapter_list"] = new JsonArray(),
					["exists_second_half"] = ch.SecondHalf,
				};
				if (ChapterFlags.TryGetValue(ch.StoryId, out string flags))
				{
					foreach (var flag in JsonNode.Parse(flags).AsObject())
					{
						chapter[flag.Key] = flag.Value.DeepClone();
					}
				}
				if (next != null)
				{
					// The last chapter has no next one: the key is left out (the client reads it
					// with a default).
					chapter["next_chapter_id"] = next.No.ToString();
				}
				list.Add(chapter);
			}
			return new JsonObject { ["story_master_list"] = list, ["maintenance_card_list"] = new JsonArray() };
		}

		/// <summary>
		/// start and all_finish {story_ids}, finish {story_id, is_finish}: the stories known are
		/// marked read or cleared (never back); start answers no special battle. Each story cleared
		/// for the first time gives its clear rupies (story_clear_reward_list); reward_list holds the
		/// rupies and crystals then held.
		/// </summary>
		private JsonObject StoryMark(Call c, int status)
		{
			List<int> ids = NumberList(c.Body, "story_ids");
			if (Int(c.Body, "story_id") > 0)
			{
				ids.Add(Int(c.Body, "story_id"));
			}
			ids = ids.Where(id => Chapters.Any(ch => ch.StoryId == id)).ToList();
			if (ids.Count == 0)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			JsonArray clearRewards = new JsonArray();
			foreach (int id in ids)
			{
				if (status == STORY_CLEARED && StoryStatusOf(c.User, id) != STORY_CLEARED)
				{
					Acquire(c.User, GOODS_RUPY, 0, STORY_CLEAR_RUPY, "Story clear");
					clearRewards.Add(Goods(GOODS_RUPY, 0, STORY_CLEAR_RUPY));
				}
				c.User.StoryStatus[id] = Math.Max(status, StoryStatusOf(c.User, id));
			}
			return new JsonObject { ["special_battle_setting_info"] = new JsonObject(), ["reward_list"] = Holdings(c.User, new (int, long)[0]), ["story_clear_reward_list"] = clearRewards, ["story_ids"] = new JsonArray(ids.Select(id => (JsonNode)id).ToArray()) };
		}
	}
}

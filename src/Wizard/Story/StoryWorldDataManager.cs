/*
 * Builds the story's world and section lists from server JSON. StoryWorldData reads one world
 * entry, taking its title from master text and its sections sorted by id.
 * StoryWorldDataManager.SetData accepts two shapes. A world_list object keeps only worlds that
 * have sections and merges their sections into one list, sorted by AllStoryOrderId from highest to
 * lowest. A bare section_list gives sections and no worlds. The Find methods then search these
 * lists by id.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace Wizard.Story
{
    /// <summary>
    /// 物語ワールド（大セクション）のデータクラス。
    /// </summary>
    public sealed class StoryWorldData
    {
        public int Id { get; }
        public string TitleText { get; }
        public string OffStatePanelTextureName { get; }
        public string OnStatePanelTextureName { get; }
        public string RibbonText { get; }
        public bool IsCompleted { get; }

        public IReadOnlyList<StorySectionData> SectionDatas { get; }

        /// <summary>
        /// The id comes from this world's key in world_list; the rest is read from the world's own
        /// JSON object.
        /// </summary>
        public StoryWorldData(int id, JsonData jsonData)
        {
            Id = id;
            TitleText = GetTitleText(jsonData);
            OffStatePanelTextureName = GetOffStatePanelTextureName(jsonData);
            OnStatePanelTextureName = GetOnStatePanelTextureName(jsonData);
            RibbonText = jsonData["ribbon_text"].ToString();
            IsCompleted = jsonData["is_complete"].ToBoolean();
            SectionDatas = GetSectionDatas(jsonData);
        }

        private static string GetTitleText(JsonData jsonData)
        {
            var titleText = jsonData["title_text_id"].ToString();
            return Data.Master.GetStorySectionTitleText(titleText);
        }

        private static string GetOffStatePanelTextureName(JsonData jsonData)
        {
            // The off and on textures share one base name. Example: the base name "w1" gives
            // "w1_off" and "w1_on".
            return jsonData["panel_image_name"].ToString() + "_off";
        }

        private static string GetOnStatePanelTextureName(JsonData jsonData)
        {
            return jsonData["panel_image_name"].ToString() + "_on";
        }

        private static StorySectionData[] GetSectionDatas(JsonData jsonData)
        {
            var sectionJsonDatas = jsonData["section_list"];
            // Sections are built in JSON array order, then sorted by ascending Id.
            var sectionDatas = Enumerable
                .Range(0, sectionJsonDatas.Count)
                .Select(index => new StorySectionData(sectionJsonDatas[index]))
                .OrderBy(sectionData => sectionData.Id)
                .ToArray();
            return sectionDatas;
        }
    }

    /// <summary>
    /// 物語セクション（大セクション、中セクション）のデータ管理クラス。
    /// </summary>
    public sealed class StoryWorldDataManager
    {
        private static readonly string WORLD_LIST_KEY = "world_list";
        /// <summary>
        /// Background id used only for the tutorial section that FindSectionData builds.
        /// </summary>
        private static readonly int TUTORIAL_BACKGROUND_ID = 1;

        /// <summary>
        /// 物語ワールド（大セクション）の一覧データ。
        /// 空でも初期化されている（無いことを想定していない）。
        /// （数の想定：1～3個くらい）
        /// </summary>
        public IReadOnlyList<StoryWorldData> WorldDatas { get; private set; }

        /// <summary>
        /// 物語セクション（中セクション）の一覧データ。
        /// 空の時は初期化されていない（チュートリアル時に一応用意する以外）
        /// （数の想定：5個くらい）
        /// </summary>
        public IReadOnlyList<StorySectionData> SectionDatas { get; private set; }

        public void SetData(JsonData jsonData)
        {
            // The response shape picks the path. Without world_list, WorldDatas becomes an empty
            // array rather than null, so the world lookups still run and return null.
            if (jsonData.Keys.Contains(WORLD_LIST_KEY))
            {
                WorldDatas = GetWorldDatas(jsonData);
                SectionDatas = GetSectionDatas(WorldDatas);
            }
            else
            {
                WorldDatas = System.Array.Empty<StoryWorldData>();
                SectionDatas = GetSectionDatas(jsonData);
            }
        }

        private static List<StoryWorldData> GetWorldDatas(JsonData jsonData)
        {
            var worldDatas = new List<StoryWorldData>();
            var worldJsonDatas = jsonData[WORLD_LIST_KEY];
            // Each world_list key is a world id in text form, and int.Parse throws on one that is
            // not numeric. Worlds with no sections are dropped, so a world id present in the JSON
            // may not be found later.
            foreach (string worldId in worldJsonDatas.Keys)
            {
                var worldData = new StoryWorldData(int.Parse(worldId), worldJsonDatas[worldId]);
                if (worldData.SectionDatas.Any())
                {
                    worldDatas.Add(worldData);
                }
            }
            return worldDatas;
        }

        private static StorySectionData[] GetSectionDatas(IReadOnlyList<StoryWorldData> worldDatas)
        {
            // Sections from all worlds are merged and sorted descending by AllStoryOrderId, unlike
            // the ascending Id order kept inside each world.
            var sectionDatas = worldDatas
                .SelectMany(worldData => worldData.SectionDatas)
                .OrderByDescending(sectionData => sectionData.AllStoryOrderId)
                .ToArray();
            return sectionDatas;
        }

        private static StorySectionData[] GetSectionDatas(JsonData jsonData)
        {
            var sectionJsonDatas = jsonData["section_list"];
            // Without world_list the sections keep their JSON order, with no sorting.
            var sectionDatas = Enumerable
                .Range(0, sectionJsonDatas.Count)
                .Select(x => new StorySectionData(sectionJsonDatas[x]))
                .ToArray();
            return sectionDatas;
        }

        public StoryWorldData FindWorldDataByWorldId(int worldId)
        {
            // Returns null for an unknown id; with no worlds loaded it always returns null.
            return WorldDatas.FirstOrDefault(worldData => worldData.Id == worldId);
        }

        public StoryWorldData FindWorldDataBySectionId(int sectionId)
        {
            // Returns the first world that holds the section, or null.
            var worldData = WorldDatas
                .FirstOrDefault(worldData => worldData
                    .SectionDatas.Any(sectionData => sectionData.Id == sectionId));
            return worldData;
        }

        public StorySectionData FindSectionData(int sectionId)
        {
            // SetData always assigns a non-null array, so this is reached only before SetData
            // runs. Then any id, not just the tutorial one, yields a new tutorial section shown in
            // the area select view.
            if (SectionDatas == null)
            {
                // チュートリアルの物語を作る
                return new StorySectionData(
                    StorySection.TUTORIAL_SECTION_ID, TUTORIAL_BACKGROUND_ID, UIManager.ViewScene.AreaSelect);
            }
            // Once a list is loaded, an id missing from it gives null.
            return SectionDatas.FirstOrDefault(sectionData => sectionData.Id == sectionId);
        }
    }
}

/*
 * Shared helpers for the chapter selection screen. They build the top bar and title panel, load
 * the AI data that battle chapters need, and flag chapters whose enemy deck holds maintenance
 * cards. They also write the chosen deck and battle settings into global game data before a story
 * battle; StoryStarter calls RegisterStoryBattleDeck and RegisterStoryBattleData.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cute;
using Wizard.Story.ChapterSelection.SelectionProcessing.Main;

namespace Wizard.Story.ChapterSelection
{
    public static partial class StoryChapterSelectionUtility
    {
        /// <summary>
        /// The back destination comes from GetBackScene, and the returned bar gets the given
        /// sorting order.
        /// </summary>
        public static TopBar CreateTopBar(GameObject parent, SelectedStoryInfo storyInfo, UIManager.ChangeViewSceneParam changeViewSceneParam, int sortingOrder)
        {
            var topBar = UIManager.GetInstance()
                                  .CreateTopBar
                                  (
                                      parent,
                                      Data.SystemText.Get("Story_0002"),
                                      GetBackScene(storyInfo),
                                      false,
                                      changeViewSceneParam,
                                      false
                                  );

            topBar.SetSortingOrder(sortingOrder);
            return topBar;
        }
        /// <summary>
        /// Event stories return to the quest selection page. Otherwise, sections without leader
        /// selection return to the story world, and sections with it return to the class selection
        /// page.
        /// </summary>
        public static UIManager.ViewScene GetBackScene(SelectedStoryInfo storyInfo)
        {
            if (storyInfo.StoryEntranceType == StoryEntranceType.EventStory)
            {
                return UIManager.ViewScene.QuestSelectionPage;
            }
            if (!storyInfo.SectionData.IsLeaderSelect)
            {
                return UIManager.ViewScene.StorySelectionWorld;
            }
            return UIManager.ViewScene.ClassSelectionPage;
        }

        /// <summary>
        /// A team-formation character gets the character panel; otherwise the section name is
        /// shown.
        /// </summary>
        public static TitlePanelBase CreateTitlePanel(GameObject parent, CharaInfoPanel charaInfoPrefab, SectionInfoPanel sectionInfoPrefab, SelectedStoryInfo storyInfo)
        {
            var selectedCharaId = storyInfo.SectionCharaId;
            if (selectedCharaId != null)
            {
                return CreateCharaInfoPanel(parent, charaInfoPrefab, selectedCharaId.Value);
            }
            return CreateSectionInfoPanel(parent, sectionInfoPrefab, storyInfo.SectionData.Name);
        }
        static TitlePanelBase CreateCharaInfoPanel(GameObject parent, CharaInfoPanel prefab, int charaId)
        {
            var charaInfo = NGUITools.AddChild(parent, prefab.gameObject).GetComponent<CharaInfoPanel>();
            charaInfo.Init(charaId);
            return charaInfo;
        }
        static TitlePanelBase CreateSectionInfoPanel(GameObject parent, SectionInfoPanel prefab, string sectionName)
        {
            var sectionInfo = NGUITools.AddChild(parent, prefab.gameObject).GetComponent<SectionInfoPanel>();
            // Line breaks become spaces, so "A\nB" is shown as "A B".
            sectionName = sectionName.Replace("\n", " ");
            sectionInfo.Init(sectionName);
            return sectionInfo;
        }

        public static AreaSelInfo CreateChapterRewardPanel(GameObject parent, AreaSelInfo prefab)
        {
            return NGUITools.AddChild(parent, prefab.gameObject).GetComponent<AreaSelInfo>();
        }
        
        /// <summary>
        /// Polls once per frame until the story info task succeeds.
        /// </summary>
        public static IEnumerator StoryInfoTaskCoroutine(SelectedStoryInfo storyInfo)
        {
            var task = new StoryInfoTask(storyInfo);
            yield return Toolbox.NetworkManager.Connect(task);

            while (!task.IsResultSuccess)
            {
                yield return null;
            }
        }
        
        /// <summary>
        /// Returns at once when no chapter has a battle; otherwise it waits until the load callback
        /// sets the flag.
        /// </summary>
        public static IEnumerator LoadAiMasterCoroutine(IReadOnlyList<StoryChapterData> chapterDatas)
        {
            var loadInfos = GetAiMasterLoadInfos(chapterDatas);
            if (loadInfos.Count <= 0)
            {
                yield break;
            }
            
            var loaded = false;
            Data.Master.LoadAICsvList(loadInfos, () => loaded = true);
            while (!loaded)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Each battle chapter yields one load entry from its enemy AI setting's deck, style and
        /// emote ids, so two chapters sharing an AI produce two entries.
        /// </summary>
        static List<AICsvLoadingInfo> GetAiMasterLoadInfos(IReadOnlyList<StoryChapterData> chapterDatas)
        {
            return chapterDatas.Where(x => x.ExistsBattle)
                               .Select(x => Data.Master.StoryAISettingList.GetSettingData(x.EnemyAiId))
                               .Select(x => new AICsvLoadingInfo(x.DeckId, x.StyleId, x.EmoteId))
                               .ToList();
        }

        /// <summary>
        /// Overwrites IsMaintenanceChapter on every chapter, so chapters without a battle are set
        /// to false.
        /// </summary>
        public static void RegisterMaintenanceChapters(IReadOnlyList<StoryChapterData> chapterDatas)
        {
            foreach (var chapterData in chapterDatas)
            {
                RegisterMaintenanceChapter(chapterData);
            }
        }

        static void RegisterMaintenanceChapter(StoryChapterData chapterData)
        {
            chapterData.IsMaintenanceChapter = IsMaintenanceChapter(chapterData);
        }

        static bool IsMaintenanceChapter(StoryChapterData chapterData)
        {
            return chapterData.ExistsBattle && IsMaintenanceAiDeck(chapterData.EnemyAiId);
        }

        /// <summary>
        /// Resolves the AI setting's deck id to a file name and looks the deck up in the data
        /// manager's AI library under the "ai/" prefix. It then reports whether any card id in that
        /// deck is a maintenance card.
        /// </summary>
        static bool IsMaintenanceAiDeck(int aiId)
        {
            int deckId = Data.Master.StoryAISettingList.GetSettingData(aiId).DeckId;
            string fileName = "ai/" + Data.Master.AIDeckFileNameList.GetFileName(deckId);

            return GameMgr.GetIns().GetDataMgr()
                          .m_AIDataLibrary.SearchDeckData(fileName)
                          .CardDic.Keys.Any(x => GameMgr.GetIns().GetDataMgr().IsMaintenanceCard(x));
        }
        /// <summary>
        /// Switches the battle card master to the deck format's default behaviour, saves the deck
        /// as last selected and makes its format current. It also records whether the deck is a
        /// prebuilt or trial deck.
        /// </summary>
        public static void RegisterStoryBattleDeck(DeckData deck)
        {
            CardMaster.SetBattleCardMasterId(FormatBehaviorManager.GetDefaultBehaviour(deck.Format).CardMasterId);
            DeckListUtility.DataMgrSaveLastSelectDeckData(deck);
            Data.CurrentFormat = deck.Format;

            Data.StoryInfo.IsPreBuildDeck = deck.IsDeckAttributeMatch(DeckAttributeType.BuildDeck);
            Data.StoryInfo.IsTrialDeck    = deck.IsDeckAttributeMatch(DeckAttributeType.TrialDeck);
        }

        /// <summary>
        /// Writes one chapter's battle setting into the data manager: the player character and
        /// emotion, then Load, then the enemy side, the enemy AI logic and deck, the field and the
        /// BGM. The enemy sleeve is a fixed id.
        /// </summary>
        public static void RegisterStoryBattleData(BattleSettingData data)
        {
            var dataMgr = GameMgr.GetIns().GetDataMgr();
            dataMgr.m_BattleType = DataMgr.BattleType.Story;
            dataMgr.SetPlayerCharaId(data.PlayerCharaId);
            dataMgr.SetPlayerEmotionId(data.PlayerEmotionId);
            dataMgr.Load();

            dataMgr.SetEnemyCharaId(data.EnemyCharaId);
            dataMgr.StoryEnemyClassId = data.EnemyClassId;
            dataMgr.SetEnemyEmotionId(data.EnemyEmotionId);
            dataMgr.SetEnemySleeveId(3000011L);
            dataMgr.SetStoryAILogicAndDeckData(data.EnemyClassId, data.EnemyAiId);
            dataMgr.LoadEnemyClassData();

            dataMgr.SetSoroPlay3DFieldID(data.FieldId);
            dataMgr.SetStoryBgmID(data.BgmId);
        }
    }
}

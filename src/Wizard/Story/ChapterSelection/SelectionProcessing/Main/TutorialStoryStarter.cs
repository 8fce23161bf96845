/*
 * Starts a tutorial story chapter without server calls or deck registration. It fills
 * SelectedStoryInfo, sets fixed story battle values on the data manager and changes scene, all
 * synchronously.
 */
namespace Wizard.Story.ChapterSelection.SelectionProcessing.Main
{
    public class TutorialStoryStarter : ProcessingBase
    {
        public override void Execute(Parameter param)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS, false);

            // 選択したストーリー情報
            RegisterSelectedStoryInfo(param);
            
            // バトルデータ
            RegisterBattleData();

            // シーン遷移
            ChangeScene(param.SectionData, param.ChapterData);
            
            ExecuteNextProcessing(param);
        }

        static void RegisterSelectedStoryInfo(Parameter param)
        {
            var selectedStoryInfo = param.SelectedStoryInfo;
            selectedStoryInfo.SetChapterChara(param.ChapterCharaData);
            selectedStoryInfo.SetChapter(param.ChapterData, param.SubChapterId);
            selectedStoryInfo.SetPart(ScenarioPart.FirstHalf);
            // The cast expects IsPlayVoice to have been set by the summary step. Unlike
            // StoryStarter, no unlocked selections are passed.
            selectedStoryInfo.Option.IsPlayVoice = (bool)param.IsPlayVoice;
            selectedStoryInfo.TemporaryVoiceDownloadInfo = param.TemporaryVoiceDownloadInfo;
            selectedStoryInfo.SetOtherInfo(param.ReleasedChapterNum, param.ReplayChapterIndex, null);
        }

        static void RegisterBattleData()
        {
            var dataMgr = GameMgr.GetIns().GetDataMgr();
            dataMgr.m_BattleType = DataMgr.BattleType.Story;
            // No battle setting is read here: emotions are emptied, and both sides get the same
            // fixed sleeve id.
            dataMgr.SetPlayerEmotionId(string.Empty);
            dataMgr.SetEnemyEmotionId(string.Empty);
            dataMgr.SetPlayerSleeveId(3000011L);
            dataMgr.SetEnemySleeveId(3000011L);
        }

        static void ChangeScene(StorySectionData sectionData, StoryChapterData chapterData)
        {
            // The assignment binds inside the false branch. A tutorial section uses the user's
            // current tutorial step, while a replay writes the chapter's TutorialStep to
            // tutorial_replay_step and uses that.
            int step = sectionData.IsTutorial ? Data.Load.data._userTutorial.tutorial_step
                                              : Data.Load.data._userTutorial.tutorial_replay_step = chapterData.TutorialStep;

            var viewScene = UIManager.ViewScene.Scenario2;
            // Only the CHAPTER_3 step with a battle goes straight to the battle scene, with the
            // chapter 3 tutorial battle manager; every other case opens the scenario scene.
            if (step == (int)TutorialMgr.TutorialMyPageStep.CHAPTER_3 && chapterData.IsDoBattle)
            {
                viewScene = UIManager.ViewScene.Battle;
                GameMgr.GetIns().SetTutorialBattleManager(GameMgr.TutorialBattleType.Chapter3);
            }

            // Card introduction shows only for that battle, and open dialogs are kept.
            var param = new UIManager.ChangeViewSceneParam
                        {
                            IsShow_CardIntroduction = viewScene == UIManager.ViewScene.Battle,
                            IsDestroy_AllDialog = false
                        };

            UIManager.GetInstance().ChangeViewScene(viewScene, param);
        }
    }
}

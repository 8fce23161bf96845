/*
 * Starts a story battle. It writes the chosen character, voice setting and deck into the story
 * state and reports the story start to the server. It then fades out and ends the running battle
 * controller, registers the battle setting and switches to the battle scene. All of this runs as a
 * coroutine on Parameter.CoroutineObject, and the next step runs after the scene change is
 * requested.
 */
using System.Collections;
using Cute;

namespace Wizard.Story.ChapterSelection.SelectionProcessing.BattleResult
{
    public class BattleStarter : ProcessingBase
    {
        public override void Execute(Parameter param)
        {
            // Steps are plain objects, so the coroutine is hosted on the MonoBehaviour carried in
            // the parameter.
            param.CoroutineObject.StartCoroutine(ExecuteCoroutine(param));
        }

        private IEnumerator ExecuteCoroutine(Parameter param)
        {
            RegisterSelectedStoryInfo(param);
            RegisterDeck(param.DeckData);
            yield return StoryStartTaskCoroutine(param.SelectedStoryInfo);
            GameMgr.GetIns().GetSoundMgr().StopAllBGM(0.5f);
            BattleManagerBase.GetIns().OnBattleSettingInfoClearIsNullClear();
            yield return FadeoutCoroutine();
            yield return GameMgr.GetIns().GetBattleCtrl().BattleEnd();

            UIManager.GetInstance().CreatFadeOpen();

            // Needs ChapterCharaData set earlier, because ChapterCharaId and ChapterClassId read
            // from it.
            RegisterBattleData(param.ChapterData, param.ChapterCharaId, param.ChapterClassId);
            GoToBattleScene();
            ExecuteNextProcessing(param);
        }

        private static void RegisterSelectedStoryInfo(Parameter param)
        {
            var storyInfo = param.SelectedStoryInfo;
            storyInfo.SetChapterChara(param.ChapterCharaData);
            storyInfo.Option.IsPlayVoice = param.IsPlayVoice;
            storyInfo.TemporaryVoiceDownloadInfo = param.TemporaryVoiceDownloadInfo;
        }

        private static void RegisterDeck(DeckData deckData)
        {
            if (deckData != null)
            {
                StoryChapterSelectionUtility.RegisterStoryBattleDeck(deckData);
            }
        }

        private static void RegisterBattleData(StoryChapterData chapterData, int chapterCharaId, int chapterClassId)
        {
            StoryChapterSelectionUtility.RegisterStoryBattleData(chapterData.FindBattleSettingDataByPlayerCharaId(chapterCharaId));

            if (chapterData.IsClassTutorial)
            {
                // The class id is cast directly to ClanType to choose the tutorial battle manager.
                GameMgr.GetIns().SetClassTutorialBattleManager((CardBasePrm.ClanType)chapterClassId);
            }
        }

        private static IEnumerator StoryStartTaskCoroutine(SelectedStoryInfo storyInfo)
        {
            var task = new StoryStartTask(storyInfo);
            // Waits for the connection, then polls every frame until the task reports success.
            yield return Cute.Toolbox.NetworkManager.Connect(task);

            while (!task.IsResultSuccess) yield return null;
        }

        private static IEnumerator FadeoutCoroutine()
        {
            var isFinish = false;
            // CreatFadeClose reports completion through its callback, so the loop below waits on
            // the flag.
            UIManager.GetInstance().CreatFadeClose(() => isFinish = true);

            while (!isFinish) yield return null;
        }

        private static void GoToBattleScene()
        {
            var param = new UIManager.ChangeViewSceneParam { IsShow_CardIntroduction = true };
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Battle, param);
        }
    }
}

/*
 * Final step for normal story chapters. It copies the choices gathered on Parameter into
 * SelectedStoryInfo and registers the deck and battle data with the data manager. It then tells
 * the server the story is starting and switches to the scenario scene. Everything runs in one
 * coroutine on CoroutineObject, so each network wait holds back the steps after it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;

namespace Wizard.Story.ChapterSelection.SelectionProcessing.Main
{
    public class StoryStarter : ProcessingBase
    {
        public override void Execute(Parameter param)
        {
            param.CoroutineObject.StartCoroutine(ExecuteCoroutine(param));
        }

        IEnumerator ExecuteCoroutine(Parameter param)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS, false);

            // 選択したストーリー情報
            RegisterSelectedStoryInfo(param);
            
            // デッキ
            yield return RegisterDeckCoroutine(param.DeckData, param.ChapterData.IsFixedDeck, param.ChapterClassId);

            // バトルデータ
            RegisterBattleData(param.ChapterData, param.ChapterCharaId);
            
            // ストーリー開始通知
            yield return StoryStartTaskCoroutine(param.SelectedStoryInfo);

            // シーン遷移
            ChangeScene(param.ChapterData);
            
            ExecuteNextProcessing(param);
        }

        static void RegisterSelectedStoryInfo(Parameter param)
        {
            var selectedStoryInfo = param.SelectedStoryInfo;
            selectedStoryInfo.SetChapterChara(param.ChapterCharaData);
            selectedStoryInfo.SetChapter(param.ChapterData, param.SubChapterId);
            selectedStoryInfo.SetPart(ScenarioPart.FirstHalf);
            // The cast expects IsPlayVoice to hold a value, which the summary dialog step sets.
            selectedStoryInfo.Option.IsPlayVoice = (bool)param.IsPlayVoice;
            selectedStoryInfo.TemporaryVoiceDownloadInfo = param.TemporaryVoiceDownloadInfo;
            selectedStoryInfo.SetOtherInfo(param.ReleasedChapterNum, param.ReplayChapterIndex, param.UnlockedSelections);
        }

        /// <summary>
        /// For fixed-deck chapters, the passed deck is replaced by the server's default deck for
        /// the chapter class, so chapterClassId must then have a value. With no deck at all,
        /// nothing is registered.
        /// </summary>
        static IEnumerator RegisterDeckCoroutine(DeckData deckData, bool isFixedDeck, int? chapterClassId)
        {
            if (isFixedDeck)
            {
                yield return GetDefaultDeckCoroutine(chapterClassId.Value, 
                                                     result => deckData = result);
            }
            
            // Keep DataMgr for Story mode
            if (deckData != null)
            {
                StoryChapterSelectionUtility.RegisterStoryBattleDeck(deckData);
            }
        }
        
        static IEnumerator GetDefaultDeckCoroutine(int classId, System.Action<DeckData> finishCallback)
        {
            var task = new DeckInfoTask(false);
            task.SetParameter(Format.All);

            // Fetches deck groups for Format.All, then polls each frame until the task reports
            // success.
            yield return Toolbox.NetworkManager.Connect(task);

            while (!task.IsResultSuccess)
            {
                yield return null;
            }

            // Expects a default deck whose class matches; First throws when none exists.
            var deckData = task.DeckGroupListData.GetDeckListByAttribute(DeckAttributeType.DefaultDeck, Format.All)
                               .First(x => x.GetDeckClassID() == classId);

            finishCallback.Call(deckData);
        }

        static void RegisterBattleData(StoryChapterData chapterData, int? chapterCharaId)
        {
            if (chapterData.IsDoBattle)
            {
                // Battle settings are looked up by player character, so battle chapters need the
                // ChapterCharaId set by the character decider.
                StoryChapterSelectionUtility.RegisterStoryBattleData(chapterData.FindBattleSettingDataByPlayerCharaId(chapterCharaId.Value));
            }
        }
        
        static IEnumerator StoryStartTaskCoroutine(SelectedStoryInfo storyInfo)
        {
            var task = new StoryStartTask(storyInfo);
            yield return Toolbox.NetworkManager.Connect(task);
            
            // Polls once per frame until the start task succeeds, so the scene change waits for
            // the server.
            while (!task.IsResultSuccess)
            {
                yield return null;
            }
        }

        static void ChangeScene(StoryChapterData chapterData)
        {
            // Class tutorial chapters use their own scenario scene, and the current view is
            // destroyed on the switch.
            var viewScene = chapterData.IsClassTutorial ? UIManager.ViewScene.ScenarioClassTutorial : UIManager.ViewScene.Scenario2;
            var param = new UIManager.ChangeViewSceneParam { IsDestroy_CurrentView = true};

            UIManager.GetInstance().ChangeViewScene(viewScene, param);
        }
    }
}

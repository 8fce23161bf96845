/*
 * Handles a quest deck choice: Create shows the incomplete-deck dialog for an unusable deck, or a
 * confirmation dialog whose decision calls DecideDeck, with altered texts for mock battles.
 * DecideDeck saves the deck as last selected and as last used for the quest stage. On a repeat
 * battle it ends the previous battle and rebuilds the enemy AI deck. Otherwise it applies the
 * stage's character, BGM, field and AI setting after loading the AI data. Both paths end in
 * ChangeQuestBattleScene, which starts the stage on the server, fetches mission info and opens the
 * battle scene.
 */
using static Cute.Toolbox;

namespace Wizard
{
    public static class QuestDeckSelectConfirmDialog
    {
        public static void Create(DialogBase dialogDeckList, DeckData deck, bool isBattleAgain)
        {
            if (!deck.IsUsable())
            {
                InCompleteDeckDecideDialog.Create(dialogDeckList, deck, null, false, null);
            }
            else
            {
                CompleteDeckDecideDialog compDeckDialog = CompleteDeckDecideDialog.CreateForSingleDeck(dialogDeckList, deck, false, () => { DecideDeck(deck, isBattleAgain); });

                var dataMgr = GameMgr.GetIns().GetDataMgr();
                if (dataMgr.QuestBattleData.IsMockBattle)
                {
                    // Mock battles clear the decision UI's texts and show a system text containing
                    // the deck name.
                    compDeckDialog.DecisionUI.SetText(string.Empty, string.Empty);
                    compDeckDialog.Dialog.SetText(Data.SystemText.Get("Quest_0026", deck.GetDeckName()));
                }
            }
        }

        public static void DecideDeck(DeckData deck, bool isBattleAgain)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);
            var dataMgr = GameMgr.GetIns().GetDataMgr();
            dataMgr.Load();

            DeckListUtility.DataMgrSaveLastSelectDeckData(deck); //ダイアログ上でデッキを選択されたときの選択したデッキを記憶

            dataMgr.SetEnemySleeveId(3000011L); //敵のスリーブを画用紙に（優先スリーブID: 3000011）

            Data.CurrentFormat = deck.Format;

            // Stored under the current quest stage ID.
            new QuestLastUsedDeckSaveDataManager().SaveDeck(dataMgr.QuestBattleData.QuestStageId, deck);

            dataMgr.Load();

            CardMaster.SetBattleCardMasterId(FormatBehaviorManager.GetDefaultBehaviour(deck.Format).CardMasterId);

            //2回目以降
            if (isBattleAgain)
            {
                //前回の戦闘終了待ちをするか確認
                //サーバーの戦闘終了に失敗してもバトルを開始させる(フラグをオンにしておくと成功してるかどうかわからない)
                GameMgr.GetIns().GetSoundMgr().StopAllBGM(0.5f);

                UIManager.GetInstance().CreatFadeClose(() =>
                {
                    UIManager.GetInstance().StartCoroutine(BattleManagerBase.GetIns().GetBattleControl().BattleEnd(() =>
                    {
                        UIManager.GetInstance().CreatFadeOpen();

                        // The enemy AI ID is read before the AI deck is rebuilt and passed to it;
                        // -1 is passed when QuestBattleData is null.
                        int enemyAiIdBeforeUpdate = dataMgr.QuestBattleData != null ? dataMgr.QuestBattleData.EnemyAiId : -1;

                        dataMgr.SetEnemyCharaId(dataMgr.GetEnemyCharaId());

                        //AIのクラス・レベル・キャラIDを把握する
                        dataMgr.SetCurrentEnemyDeckDataFromAIDeck(
                                dataMgr.GetEnemyClassId(), dataMgr.m_EnemyAIDifficulty, dataMgr.m_EnemyAILogicLevel,
                                dataMgr.m_EnemyAIMaxLife, dataMgr.m_EnemyAIDeckId, dataMgr.m_EnemyAIStyleId, dataMgr.m_EnemyAIEmoteId
                                , dataMgr.m_EnemyAIUseInnerEmote, enemyAiIdBeforeUpdate);
                        dataMgr.LoadEnemyClassData();

                        ChangeQuestBattleScene();
                    }));
                });
            }
            else
            {
                QuestBattleData battleData = dataMgr.QuestBattleData;
                dataMgr.SetEnemyCharaId(battleData.CharaId);    //バトル開始時点で敵のキャラクターIDをBattleDataから上書きしておく
                dataMgr.SetStoryBgmID(battleData.BgmId); //敵のキャラクターIDをセットした後、ストーリーで指定されているBGMIDをセットしておく
                dataMgr.SetSoroPlay3DFieldID(battleData.Battle3dFieldID); //stage_idを見て対応する3Dフィールドをセット

                // The stage enemy's AI setting selects which deck, style and emote data LoadAICsv
                // reads.
                var aiSetting = Data.Master.QuestAISettingList.GetSettingData(battleData.EnemyAiId);

                UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
                Data.Master.LoadAICsv(new AICsvLoadingInfo(aiSetting.DeckId, aiSetting.StyleId, aiSetting.EmoteId), () =>
                {
                    UIManager.GetInstance().closeInSceneCenterLoading(true);

                    // Runs after the AI data has loaded, so the AI logic and deck are set from it.
                    dataMgr.SetQuestAILogicAndDeckData(battleData.EnemyClass, aiSetting.EnemyAiId);
                    dataMgr.LoadEnemyClassData();

                    ChangeQuestBattleScene();
                });
            }
        }

        private static void ChangeQuestBattleScene()
        {
            var dataMgr = GameMgr.GetIns().GetDataMgr();
            // The task gets the stage ID and extra deck schedule ID from the current quest data.
            QuestStartTask task = new QuestStartTask(false);
            task.SetParameter(dataMgr.QuestBattleData.QuestStageId, dataMgr.QuestBattleData.ExtraDeckScheduleId);

            UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(
                    task,
                    (ret) =>
                    {
                        // The stage's missions (the battle menu's and the result's list), once the stage is begun.
                        UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(new QuestMissionInfoTask(), (result) =>
                        {
                            //2回目以降はデザインをスキップして、カード紹介画面に直接戻す
                            UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
                            param.IsShow_CardIntroduction = true;
                            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Battle, param);
                        }));
                    }));
        }
    }
}

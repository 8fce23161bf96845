/*
 * Handles a practice-mode deck choice: Create opens the incomplete-deck dialog for an unusable
 * deck, or a confirmation dialog whose decision calls DecideDeck. DecideDeck saves the chosen
 * deck, sets the enemy's subclass, rotation info and sleeve, and sets the battle format and card
 * master. On a first battle it opens the class selection page. On a repeat it fades out, and
 * StartBattleAgain ends the previous battle, restores the enemy character, rebuilds the enemy AI
 * deck and runs a practice start task that leads to the battle scene.
 */
using static Cute.Toolbox;

namespace Wizard
{
    public static partial class PracticeDeckSelectConfirmDialog
    {
        private const int DECK_SELECT_DIALOG_PANEL_DEPTH = 15;
        private const string DECK_DECISION_PATH = "UI/DeckList/DeckDecision";

        public static void Create(DialogBase dialogDeckList, DeckData deck, bool isBattleAgain)
        {
            if (!deck.IsUsable())
            {
                InCompleteDeckDecideDialog.Create(dialogDeckList, deck, null, false, null);
            }
            else
            {
                CompleteDeckDecideDialog.CreateForSingleDeck(dialogDeckList, deck, true, () => { DecideDeck(deck, isBattleAgain); });
            }
        }

        public static void DecideDeck(DeckData deck, bool isBattleAgain)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
            // Saved data is loaded before the selected deck is stored and the enemy fields are
            // overwritten.
            dataMgr.Load();
            DeckListUtility.DataMgrSaveLastSelectDeckData(deck);

            dataMgr.SetEnemySubClassID(10);
            dataMgr.SetEnemyMyRotationInfo("");
            dataMgr.SetEnemySleeveId(3000011);

            Data.CurrentFormat = deck.Format;
            CardMaster.SetBattleCardMasterId(FormatBehaviorManager.GetDefaultBehaviour(deck.Format).CardMasterId);

            DataMgr sm = GameMgr.GetIns().GetDataMgr();

            //2回目以降
            if (isBattleAgain)
            {
                sm.Load();
                // Read after reloading, so the previous enemy character can be restored once the
                // old battle has ended.
                int enemyCharaOld = sm.GetEnemyCharaId();

                sm.SetSoroPlay3DFieldID(sm.Practice3DfieldId);
                
                //前回の戦闘終了待ちをするか確認
                GameMgr.GetIns().GetSoundMgr().StopAllBGM(0.5f);
                UIManager.GetInstance().CreatFadeClose(() =>
                {
                    StartBattleAgain(enemyCharaOld);
                });
            }
            else
            {
                var param = ClassSelectionPageParam.CreatePracticeSelect();
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.ClassSelectionPage, null, param);
            }
        }

        private static void StartBattleAgain(int enemyCharaOld)
        {
            //サーバーの戦闘終了に失敗してもバトルを開始させる(フラグをオンにしておくと成功してるかどうかわからない)
            UIManager.GetInstance().StartCoroutine(BattleManagerBase.GetIns().GetBattleControl().BattleEnd(() =>
            {
                // Fades back in while the enemy data is rebuilt from the values DataMgr holds from
                // the previous battle.
                UIManager.GetInstance().CreatFadeOpen();
                //一度ユーザー情報を元に戻す
                DataMgr sm = GameMgr.GetIns().GetDataMgr();

                //敵キャラID書き換え
                sm.SetEnemyCharaId(enemyCharaOld);

                //AIのクラス・レベル・キャラIDを把握する
                sm.SetCurrentEnemyDeckDataFromAIDeck(
                    sm.GetEnemyClassId(), sm.m_EnemyAIDifficulty, sm.m_EnemyAILogicLevel,
                    sm.m_EnemyAIMaxLife, sm.m_EnemyAIDeckId, sm.m_EnemyAIStyleId, sm.m_EnemyAIEmoteId
                    , sm.m_EnemyAIUseInnerEmote);

                sm.LoadEnemyClassData();

                PracticeStartTask task = new PracticeStartTask();
                // The battle scene is entered only from the callback of PracticeStartTask.
                UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(
                        task,
                        (ret) =>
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

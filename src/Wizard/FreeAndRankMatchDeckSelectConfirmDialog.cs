/*
 * Confirms a deck chosen for free or rank match and moves on to matching. A deck that fails
 * IsUsable(false) is handed to InCompleteDeckDecideDialog, with ChangeViewSceneAndSetBattleRetry
 * as its transition. A usable deck gets a single-deck CompleteDeckDecideDialog, whose decide
 * action runs DecideDeck. DecideDeck saves the deck as last selected, shows a loading overlay and
 * starts a coroutine that resets master data, then reaches the rank match scene. Every path into
 * deck editing marks DeckCardEditUI.IsBattleRetry, timed by whether the Battle scene is current.
 */
using static Cute.Toolbox;
using System.Collections;
using static Wizard.Data;

namespace Wizard
{
    /// <summary>
    /// フリーデュエルとランクマッチで共通利用している選択確認ダイアログ
    /// </summary>
    public static class FreeAndRankMatchDeckSelectConfirmDialog
    {
        /// <summary>
        /// ダイアログ作成
        /// </summary>
        /// <param name="dialogDeckList">選択したダイアログ</param>
        /// <param name="deck">選択したデッキ</param>
        /// <param name="isBattleEnd">バトル終了か</param>
        public static void Create(DialogBase dialogDeckList, DeckData deck, bool isBattleEnd)
        {
            //未完成の場合
            if (!deck.IsUsable(false))
            {
                // A null convention list and false for non-possessed cards are passed, and the
                // transition action sets the battle retry flag if the user goes on to edit the
                // deck.
                InCompleteDeckDecideDialog.Create(dialogDeckList, deck, null, false, ChangeViewSceneAndSetBattleRetry);
                return;
            }

            //複数デッキ対戦ではないため通常ダイアログを表示
            CompleteDeckDecideDialog dialog = CompleteDeckDecideDialog.CreateForSingleDeck(dialogDeckList, deck, true, () =>
            {
                // isBattleEnd is captured here, so the decide button later knows whether it is
                // leaving a finished battle.
                DecideDeck(deck, isBattleEnd);
            });
            //レンタルデッキなら「デッキ編集」ボタン表示はする必要なし
            dialog.DecisionUI.CardListCustomize = (UICardList uiCardList) => 
            {
                // Returning early leaves the card list without the blue deck-edit button for
                // rental decks.
                if (deck.IsRentalDeck)
                {
                    return;
                }
                uiCardList.SetEnableBlueButton(true, SystemText.Get("Card_0007"), () =>
                {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
                    // The deck to edit is stored before the scene change, so the edit screen can
                    // pick it up on arrival.
                    DeckCardEdit.DeckCardEditUI.SetDeckEditParameter(deck);
                    ChangeViewSceneAndSetBattleRetry(UIManager.ViewScene.DeckCardEdit);
                });
            };

        }

        #region デッキ決定処理
        /// <summary>
        /// デッキ決定処理
        /// </summary>
        public static void DecideDeck(DeckData deck, bool isBattleEnd, bool notBlack = false, bool notCollider = false)
        {
            // デッキ情報更新
            DeckListUtility.DataMgrSaveLastSelectDeckData(deck);
            // デッキ選択遷移中の待ち演出
            ToolboxGame.UIManager.createInSceneLoadingMatching(notBlack, notCollider);
            // 遷移SE再生
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);
            // UIManager hosts the coroutine, because a static class has no component to run one
            // on.
            UIManager.GetInstance().StartCoroutine(ChangeMatchingScene(isBattleEnd));
        }

        /// <summary>
        /// マッチング画面へ遷移
        /// 遷移前にバトル関連の破棄を行う
        /// </summary>
        static IEnumerator ChangeMatchingScene(bool isBattleEnd)
        {
            // The master reset finishes before any scene change below starts.
            yield return UIManager.GetInstance().StartCoroutine(MasterResetMonthTask.MasterReset());
            if (isBattleEnd)
            {
                // While the battle manager is still in MainPhase, only a trace log is written and
                // no scene change is made from here.
                if(BattleManagerBase.GetIns() != null && BattleManagerBase.GetIns().GetCurrentPhase() is Battle.Phase.MainPhase)
                {
                    LocalLog.AccumulateTraceLog("Move Matching From deckSelectEnd");
                }
                else
                { 
                    // バトル終了後にランクマッチ画面へ戻る際はバトルクリア処理を行う
                    GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.RankMatch, null);
                }
            }
            else
            {
                // Outside a battle end, the game goes straight to RankMatch without battle
                // cleanup.
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.RankMatch);
            }
        }

        /// <summary>
        /// デッキ編集遷移の場合RetryをセットしてViewSceneセットする
        /// </summary>
        /// <param name="viewScene">遷移先の画面</param>
        static void ChangeViewSceneAndSetBattleRetry(UIManager.ViewScene viewScene)
        {
            // In Battle, the flag is set after BattleEnd has run; elsewhere it rides on the scene
            // change's OnChange callback.
            if (UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.Battle))
            {
                //バトルにいるときはBattleEndをかまさないとバトルクラスが残ってしまうため、Retryセットを遅延してセット
                GameMgr.GetIns().GetBattleCtrl().BattleEnd(viewScene, SetBattleRetryForDeckCardEdit);
            }
            else
            {
                //バトルにいない時に遅延セットすると変更したタイミングが意味なくなるため、最初からRetryセットした状態でシーン遷移
                UIManager.ChangeViewSceneParam changeParam = new UIManager.ChangeViewSceneParam();
                changeParam.OnChange = SetBattleRetryForDeckCardEdit;
                UIManager.GetInstance().ChangeViewScene(viewScene,changeParam);
            }
        }

        /// <summary>
        /// デッキ編集画面の場合、RetryをセットしてあるかどうかをBool値でセットする
        /// </summary>
        static void SetBattleRetryForDeckCardEdit()
        {
            UIManager manager = UIManager.GetInstance();
            // The flag is set only when the current scene really is DeckCardEdit; the as-cast
            // assumes that scene's UI base is a DeckCardEditUI.
            if (manager.IsCurrentScene(UIManager.ViewScene.DeckCardEdit))
            {
                (manager.GetUiBaseOfCurrentScene() as DeckCardEdit.DeckCardEditUI).IsBattleRetry = true;
            }
        }
        #endregion デッキ決定処理
    }
}

/*
 * Opens the deck selection dialog reached from a story, event or collaboration chapter, and
 * decides what happens when a deck in it is picked. The two public coroutines differ only in
 * default format and attribute, whether "create new" is shown, and which per-cell update function
 * runs; both delegate to the private OpenCoroutine. That coroutine fetches the chapter's deck
 * groups from the server and, for duplicate-class chapters, rewrites them for the class chosen in
 * the summary dialog. It then applies skin overrides and builds a DeckSelectUIDialog whose cells
 * are marked selectable only for allowed classes. Picking a deck either hands it to the caller or
 * opens an incomplete-deck dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using static Cute.Toolbox;
using Wizard.Dialog;

namespace Wizard.Story.ChapterSelection
{
    using static Cute.Toolbox;
    /// <summary>
    /// デッキ選択ダイアログを生成するクラス
    /// 冒険ストーリー、イベント、コラボのチャプターで「出陣」を押した際の主な処理
    /// </summary>
    public class DeckSelectionDialog
    {
        /// <summary>
        /// デッキ選択ダイアログを開く
        /// </summary>
        /// <param name="storyInfo">ストーリー選択画面から渡された情報</param>
        /// <param name="chapterData">チャプターデータ</param>
        /// <param name="charaDataSelectedInSummaryDialog">サマリーダイアログで選択したキャラデータ</param>
        /// <param name="availableDeckSelectCallback">戦闘可能なデッキの選択時のコールバック</param>
        public static IEnumerator OpenCoroutine(SelectedStoryInfo storyInfo, StoryChapterData chapterData, ClassCharacterMasterData charaDataSelectedInSummaryDialog, Action<DialogBase, DeckData> availableDeckSelectCallback)
        {
            // The story entry starts on the last deck format saved in player prefs and passes
            // DeckAttributeType.Invalid. FindDeck therefore shows a first deck only if a group
            // with the Invalid attribute exists. This entry shows the create-new button, uses
            // UpdateDeckUI and passes no close callback.
            yield return OpenCoroutine(
                storyInfo,
                chapterData,
                charaDataSelectedInSummaryDialog,
                (Format)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_SELECT_DECK_FORMAT),
                DeckAttributeType.Invalid,
                true,
                UpdateDeckUI,
                availableDeckSelectCallback,
                null);
        }

        /// <summary>
        /// フリーバトル/レイドボス/覚醒級/強敵討伐/ポジションバトルのデッキ選択ダイアログを開く
        /// </summary>
        /// <param name="storyInfo">ストーリー選択画面から渡された情報</param>
        /// <param name="chapterData">チャプターデータ</param>
        /// <param name="charaDataSelectedInSummaryDialog">サマリーダイアログで選択したキャラデータ</param>
        /// <param name="defaultFormat">デッキ画面が開かれた時に最初に選べるフォーマット</param>
        /// <param name="defaultAttribute">デッキ画面が開かれた時に最初に選べる属性</param>
        /// <param name="availableDeckSelectCallback">戦闘可能なデッキの選択時のコールバック</param>
        /// <param name="dialogCloseCallback">閉じる時に実行されるコールバック</param>
        public static IEnumerator OpenCoroutineForBattleResult(SelectedStoryInfo storyInfo, StoryChapterData chapterData, ClassCharacterMasterData charaDataSelectedInSummaryDialog, Format defaultFormat, DeckAttributeType defaultAttribute, Action<DialogBase, DeckData> availableDeckSelectCallback, Action dialogCloseCallback)
        {
            // In the battle-result entry, the caller supplies the format and attribute, and the
            // create-new button is hidden. Cells use the stricter UpdateDeckUIForBattleResult, and
            // the caller's close callback is attached to the dialog.
            yield return OpenCoroutine(
                storyInfo,
                chapterData,
                charaDataSelectedInSummaryDialog,
                defaultFormat,
                defaultAttribute,
                false,
                UpdateDeckUIForBattleResult,
                availableDeckSelectCallback,
                dialogCloseCallback);
        }

        /// <summary>
        /// デッキ選択ダイアログを開く
        /// </summary>
        /// <param name="storyInfo">ストーリー選択画面から渡された情報</param>
        /// <param name="chapterData">チャプターデータ</param>
        /// <param name="charaDataSelectedInSummaryDialog">サマリーダイアログで選択したキャラデータ</param>
        /// <param name="defaultFormat">デッキ画面が開かれた時に最初に選べるフォーマット</param>
        /// <param name="defaultAttribute">デッキ画面が開かれた時に最初に選べる属性</param>
        /// <param name="isVisibleCreateNew">新規作成ボタンの表示可否</param>
        /// <param name="deckUIUpdateFunc">デッキ画面が開かれた時の処理</param>
        /// <param name="availableDeckSelectCallback">戦闘可能なデッキの選択時のコールバック</param>
        /// <param name="dialogCloseCallback">閉じる時に実行されるコールバック</param>
        static IEnumerator OpenCoroutine(SelectedStoryInfo storyInfo, StoryChapterData chapterData, ClassCharacterMasterData charaDataSelectedInSummaryDialog, Format defaultFormat, DeckAttributeType defaultAttribute, bool isVisibleCreateNew, Action<DeckUI, List<int>> deckUIUpdateFunc, Action<DialogBase, DeckData> availableDeckSelectCallback, Action dialogCloseCallback)
        {
            // This stays null until the server task completes; the lambda then fills it with the
            // fetched DeckGroupList.
            List<DeckGroup> originalDeckGroups = null;
            yield return StoryDeckListTaskCoroutine(storyInfo, chapterData.StoryId, result => { originalDeckGroups = result.DeckGroupList; });

            // サマリーダイアログでキャラ選択できる場合は、デッキリストに含まれるインスタンスはサーバーから取得したインスタンスなので書き換える
            
            if (chapterData.IsDuplicateDeckClass)
            {
                // The replaced list is also the one later passed to OnSelectDeck. This branch
                // reads class_id, so a duplicate-class chapter needs a character chosen in the
                // summary dialog.
                originalDeckGroups =DeckListUtility.StoryDeckSelectClass(originalDeckGroups, charaDataSelectedInSummaryDialog.class_id);
            }
            
            // The skin-applied deckGroups drive what the dialog shows. The unskinned
            // originalDeckGroups are kept for OnSelectDeck's custom-deck lookup.
            var deckGroups = GetSkinOverrideDeckGroups(originalDeckGroups, chapterData, charaDataSelectedInSummaryDialog);
            // The class list is computed once and captured by the cell-update lambda below, so
            // every cell is checked against the same list.
            var availableDeckClassIds = GetAvailableDeckClassIds(chapterData, charaDataSelectedInSummaryDialog);
            // The long-title position of 61 is kept only when the text language is Japanese; for
            // any other language the check below clears it to null.
            var info = new DeckSelectUI.InitOptions()
            {
                OnUpdateDeckUICustomize = deckUI => deckUIUpdateFunc.Call(deckUI, availableDeckClassIds),
                PrimaryFirstDisplayDeck = FindDeck(deckGroups, defaultFormat, defaultAttribute),
                LongTextTitlePosition = 61,
            };
            // if言語不一致　
            if (CustomPreference.GetTextLanguage() != Global.LANG_TYPE.Jpn.ToString())
            {
                info.LongTextTitlePosition = null;
            }
            // The select callback captures originalDeckGroups and the caller's callback, so every
            // pick in this dialog goes through OnSelectDeck with the same unskinned groups.
            var dialog = DeckSelectUIDialog.Create(
                Data.SystemText.Get("Story_0018"),
                new DeckGroupListData(deckGroups),
                defaultFormat,
                DeckSelectUIDialog.eFormatChangeUIType.UseOtherCategory,
                isVisibleCreateNew,
                (DialogBase deckListDialog, DeckData deckData) => { OnSelectDeck(deckListDialog, deckData, originalDeckGroups, availableDeckSelectCallback); },
                info);
            dialog.ShowCautionText(Data.SystemText.Get("Story_0019"));
            // This assigns the caller's callback as the dialog's close handler, which is null for
            // the story entry.
            dialog.Dialog.OnClose = dialogCloseCallback;
        }

        /// <summary>
        /// StoryDeckListTask
        /// </summary>
        /// <param name="storyInfo">ストーリー選択画面から渡された情報</param>
        /// <param name="storyId">ストーリーID</param>
        /// <param name="finishCallback">完了時に呼ばれるコールバック</param>
        static IEnumerator StoryDeckListTaskCoroutine(SelectedStoryInfo storyInfo, int storyId, Action<DeckGroupListData> finishCallback)
        {
            var task = new StoryDeckListTask(storyInfo, storyId);
            // The coroutine yields on NetworkManager.Connect first, then the loop below waits
            // frame by frame for success.
            yield return NetworkManager.Connect(task);
            // The loop waits one frame per pass until IsResultSuccess is true, and it has no other
            // exit condition.
            while (!task.IsResultSuccess)
            {
                yield return null;
            }

            // The callback receives the whole DeckGroupListData, although OpenCoroutine keeps only
            // its DeckGroupList.
            finishCallback.Call(task.DeckGroupListData);
        }
        
        /// <summary>
        /// スキンの上書きを反映したデッキグループを取得する
        /// </summary>
        /// <param name="originalDeckGroups">スキンの上書きが未反映のデッキグループ</param>
        /// <param name="chapterData">チャプターデータ</param>
        /// <param name="charaDataSelectedInSummaryDialog">サマリーダイアログで選択したキャラデータ</param>
        static List<DeckGroup> GetSkinOverrideDeckGroups(List<DeckGroup> originalDeckGroups, StoryChapterData chapterData, ClassCharacterMasterData charaDataSelectedInSummaryDialog)
        {
            // Builds a map from deck class ID to the skin ID to display. Duplicate-class chapters
            // map only the summary-dialog character's class to its chara_id; other chapters map
            // each battle setting's DeckClassId to its DeckSkinId. For example, settings (class 3,
            // skin 30) and (class 5, skin 50) give {3:30, 5:50}. ToDictionary throws if two
            // settings share a DeckClassId.
            var classCharacterIdDictionary =
                chapterData.IsDuplicateDeckClass
                ? new Dictionary<int, int>() { { charaDataSelectedInSummaryDialog.class_id, charaDataSelectedInSummaryDialog.chara_id } }
                : chapterData.BattleSettingDatas.ToDictionary(x => x.DeckClassId, x => x.DeckSkinId);
            return DeckListUtility.ConvertSkinOverrideDeckGroupList(originalDeckGroups, classCharacterIdDictionary);
        }

        /// <summary>
        /// サマリーダイアログで選択したクラスIDも含めて出陣可能なクラスIDを取得する
        /// </summary>
        /// <param name="chapterData">チャプターデータ</param>
        /// <param name="charaDataSelectedInSummaryDialog">サマリーダイアログで選択したキャラデータ</param>
        static List<int> GetAvailableDeckClassIds(StoryChapterData chapterData, ClassCharacterMasterData charaDataSelectedInSummaryDialog)
        {
            // Duplicate-class chapters allow only the class picked in the summary dialog. Other
            // chapters return the chapter's own AvailableDeckClassList instance.
            return chapterData.IsDuplicateDeckClass
                ? new List<int>() { charaDataSelectedInSummaryDialog.class_id }
                : chapterData.AvailableDeckClassList;
        }

        /// <summary>
        /// 冒険用のデッキ選択において、デッキUIを更新する
        /// </summary>
        /// <param name="deckUI">デッキセルのUI</param>
        /// <param name="availableDeckClassIds">出陣可能なデッキのクラスID</param>
        static void UpdateDeckUI(DeckUI deckUI, List<int> availableDeckClassIds)
        {
            // Only Normal-view cells are updated, and each one is selectable exactly when its deck
            // class is in the allowed list. Deck usability is not checked here; OnSelectDeck
            // handles unusable decks.
            if (deckUI.ViewType == DeckUI.eViewType.Normal)
            {
                bool isSelectable = availableDeckClassIds.Contains(deckUI.Deck.GetDeckClassID());
                deckUI.SetSelectable(isSelectable);
            }
        }

        /// <summary>
        /// フリーバトル/レイドボス/覚醒級/強敵討伐の、デッキ選択ダイアログを開く時のデッキUIを更新する
        /// </summary>
        /// <param name="deckUI">デッキセルのUI</param>
        /// <param name="availableDeckClassIds">出陣可能なデッキのクラスID</param>
        static void UpdateDeckUIForBattleResult(DeckUI deckUI, List<int> availableDeckClassIds)
        {
            var deck = deckUI.Deck;
            // Unlike UpdateDeckUI, this updates every cell whatever its view type, and a deck must
            // also be usable. For example, with allowed classes [1, 2], an unusable class-2 deck
            // is marked unselectable.
            var isSelectable = availableDeckClassIds.Contains(deck.GetDeckClassID()) && deck.IsUsable();
            deckUI.SetSelectable(isSelectable);
            // The cell whose format and deck ID both equal the data manager's selected deck gets a
            // left appeal label, which marks the currently selected deck.
            if (deck.Format == GameMgr.GetIns().GetDataMgr().GetSelectDeckFormat() &&
                deck.GetDeckID() == GameMgr.GetIns().GetDataMgr().GetSelectDeckId())
            {
                deckUI.SetTextAppealLabelLeft(Data.SystemText.Get("Card_0235"));
            }
        }

        /// <summary>
        /// デッキ選択ダイアログでデッキ選択時の処理
        /// </summary>
        /// <param name="deckSelectionDialog">デッキ選択ダイアログ(デッキA/Bダイアログ)</param>
        /// <param name="deckData">デッキデータ</param>
        /// <param name="originalDeckGroups">スキンの上書きが未反映のデッキグループ</param>
        /// <param name="availableDeckSelectCallback">戦闘可能なデッキの選択時のコールバック</param>
        static void OnSelectDeck(DialogBase deckSelectionDialog, DeckData deckData, List<DeckGroup> originalDeckGroups, Action<DialogBase, DeckData> availableDeckSelectCallback)
        {
            // A pick has three outcomes. A usable deck goes to the caller along with the selection
            // dialog. An unusable custom deck is looked up again by format and ID in the unskinned
            // groups. Any other unusable deck goes to the incomplete-deck dialog as it is.
            if (deckData.IsUsable())
            {
                availableDeckSelectCallback.Invoke(deckSelectionDialog, deckData);
            }
            else if (deckData.IsDeckAttributeMatch(DeckAttributeType.CustomDeck))
            {
                // スキン情報が反映されていたデッキグループだと、新規作成時のクラスIDが間違っている事があるので、スキン適用前のデッキグループから取得する
                var newDeck = FindDeck(originalDeckGroups, deckData.Format, deckData.GetDeckID());
                // newDeck is null when no custom group of that format holds the ID, and it is
                // passed on unchanged.
                InCompleteDeckDecideDialog.Create(deckSelectionDialog, newDeck);
            }
            else
            {
                InCompleteDeckDecideDialog.Create(deckSelectionDialog, deckData);
            }
        }

        /// <summary>
        /// デッキを取得
        /// </summary>
        /// <param name="deckGroups">フォーマット毎のデッキグループリスト</param>
        /// <param name="format">フォーマット</param>
        /// <param name="attributeType">属性</param>
        static DeckData FindDeck(List<DeckGroup> deckGroups, Format format, DeckAttributeType attributeType)
        {
            // Find returns the first group that matches both format and attribute, so when several
            // groups match, only the first one's decks are considered.
            var group = deckGroups.Find(x => x.DeckFormat == format && x.AttributeType == attributeType);
            if (group == null)
            {
                // フォーマットと属性の双方を満たしているグループが見つからなかった場合はNULL
                return null;
            }

            // 条件を満たしたグループの最初のデッキ情報を返却
            return group.DeckDataList.FirstOrDefault();
        }

        /// <summary>
        /// デッキを取得
        /// </summary>
        /// <param name="deckGroups">フォーマット毎のデッキグループリスト</param>
        /// <param name="format">フォーマット</param>
        /// <param name="deckId">デッキID</param>
        static DeckData FindDeck(List<DeckGroup> deckGroups, Format format, int deckId)
        {
            // Unlike the attribute overload, this overload always looks in the custom deck group
            // of the given format.
            var group = deckGroups.Find(x => x.DeckFormat == format && x.AttributeType == DeckAttributeType.CustomDeck);
            if (group == null)
            {
                // フォーマットが満たしているグループが見つからなかった場合はNULL
                return null;
            }

            // 条件を満たしたグループからデッキIDが一致するデッキ情報を返却
            return group.DeckDataList.Find(x => x.GetDeckID() == deckId);
        }
    }
}

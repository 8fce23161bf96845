/*
 * Opens the extra-large summary dialog for chapters where a character is picked before the battle,
 * and reports the button choice together with the picked character. selectedCharaData is a local
 * captured by both button lambdas and by the pick callback given to the contents. As a result,
 * each press sends whichever character was picked most recently.
 */
using Cute;
using static Cute.Toolbox;
using Wizard.Dialog;

namespace Wizard.Story.ChapterSelection
{
    /// <summary>
    /// キャラ選択機能付きサマリーダイアログを生成するクラス
    /// </summary>
    public class SummaryWithCharaSelectionDialog
    {
        /// <summary>
        /// キャラ選択機能付きサマリーダイアログを開く
        /// </summary>
        /// <param name="contentsPrefab">サマリー内容を含むコンテンツをインスタンス化するプレハブ</param>
        /// <param name="scenarioSummary">サマリー情報</param>
        /// <param name="chapterData">チャプターデータ</param>
        /// <param name="subChapterId">サブチャプターID</param>
        /// <param name="nextButtonClickCallback">サマリーダイアログで「次へ」ボタン押下時のコールバック</param>
        /// <returns>キャラ選択機能付きサマリーダイアログ</returns>
        public static DialogBase Open(StoryLeaderSelectSummaryDialog contentsPrefab, ScenarioSummary scenarioSummary, StoryChapterData chapterData, int? subChapterId, System.Action<bool, ClassCharacterMasterData> nextButtonClickCallback)
        {
            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetSize(DialogBase.Size.XL);
            dialog.SetTitleLabel(Data.SystemText.Get("Story_0028"));
            // This stays null until the contents report a pick, so pressing a button before any
            // pick sends null along with the bool.
            ClassCharacterMasterData selectedCharaData = null;
            dialog.SetButtonDelegate(
                () => nextButtonClickCallback.Call(false, selectedCharaData),
                null,
                () => nextButtonClickCallback.Call(true, selectedCharaData),
                null);
            
            dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn_CancelBtn_BlueBtn);
            dialog.SetButtonText(
                Data.SystemText.Get("Story_0066"),
                null,
                Data.SystemText.Get("Story_0067"));
            dialog.ClickSe_Btn1 = Se.TYPE.NONE;
            dialog.ClickSe_Btn3 = Se.TYPE.NONE;

            var contents = NGUITools.AddChild(dialog.gameObject, contentsPrefab.gameObject)
                .GetComponent<StoryLeaderSelectSummaryDialog>();

            // The pick callback only stores the character; nothing reaches the caller until button
            // 1 or button 3 is pressed.
            contents.SetLeaderSelectSummary(
                scenarioSummary.GetData(chapterData.ChapterId, subChapterId).PastSummary,
                chapterData.IsEnableBattleSkip,
                chapterData.ExistsStoryMovie,
                chapterData, 
                (ClassCharacterMasterData pickedCharaData) =>
                {
                    selectedCharaData = pickedCharaData;
                });
            
            return dialog;
        }
    }
}

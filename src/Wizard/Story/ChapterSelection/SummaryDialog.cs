/*
 * Opens a medium chapter summary dialog whose buttons report a bool to the caller and whose body
 * is a StorySummaryDialog instantiated from the given prefab. The button set depends on the
 * section: chapter "1" of a tutorial section gets a single action button plus cancel, and every
 * other chapter gets two action buttons around a cancel. The past summary text comes from
 * scenarioSummary for the chapter and the optional sub-chapter. The summary type is chosen from
 * the section's leader-select flag and the chapter's battle data.
 */
using Cute;
using static Cute.Toolbox;
using Wizard.Dialog;

namespace Wizard.Story.ChapterSelection
{
    /// <summary>
    /// サマリーダイアログを生成するクラス
    /// </summary>
    public class SummaryDialog
    {
        /// <summary>
        /// サマリーダイアログを開く
        /// </summary>
        /// <param name="contentsPrefab">サマリー内容を含むコンテンツをインスタンス化するプレハブ</param>
        /// <param name="scenarioSummary">サマリー情報</param>
        /// <param name="sectionData">セクションリスト情報</param>
        /// <param name="chapterData">チャプターデータ</param>
        /// <param name="subChapterId">サブチャプターID</param>
        /// <param name="nextButtonClickCallback">サマリーダイアログで「次へ」ボタン押下時のコールバック</param>
        /// <returns>サマリーダイアログ</returns>
        public static DialogBase Open(StorySummaryDialog contentsPrefab, ScenarioSummary scenarioSummary, StorySectionData sectionData, StoryChapterData chapterData, int? subChapterId, System.Action<bool> nextButtonClickCallback)
        {
            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(Data.SystemText.Get("Story_0028"));

            // The tutorial check compares the chapter ID string to "1", so an ID written any other
            // way, such as "01", takes the two-button path.
            string chapterId = chapterData.ChapterId;
            // チュートリアルで1チャプターの場合は「出陣」ボタンのみ
            if (sectionData.IsTutorialCategory && chapterId == "1")
            {
                // In the tutorial case, the callback only ever receives false.
                dialog.onPushButton1 = () => nextButtonClickCallback.Call(false);
                dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
                dialog.SetButtonText(Data.SystemText.Get("Dia_ChapterSelect_001_Button"));
                dialog.ClickSe_Btn1 = Se.TYPE.NONE;
            }
            else
            {
                // Button 1 sends false and button 3 sends true, while button 2 is the cancel slot
                // and gets no delegate.
                dialog.SetButtonDelegate(
                    () => nextButtonClickCallback.Call(false),
                    null,
                    () => nextButtonClickCallback.Call(true),
                    null);
                dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn_CancelBtn_BlueBtn);
                
                dialog.SetButtonText(
                    Data.SystemText.Get("Story_0066"),
                    null,
                    Data.SystemText.Get("Story_0067"));
                dialog.ClickSe_Btn1 = Se.TYPE.NONE;
                dialog.ClickSe_Btn3 = Se.TYPE.NONE;
            }

            var contents = NGUITools.AddChild(dialog.gameObject, contentsPrefab.gameObject)
                .GetComponent<StorySummaryDialog>();

            // OnlySelect is used when the section has no leader selection, the chapter has a
            // battle, and at least one deck class is allowed. Anything else, such as a chapter
            // with no battle, uses FirstOrRecved.
            var summaryType = (!sectionData.IsLeaderSelect && chapterData.ExistsBattle && chapterData.AvailableDeckClassList.Count > 0)
                ? StorySummaryDialog.SummaryType.OnlySelect
                : StorySummaryDialog.SummaryType.FirstOrRecved;
            contents.SetSummary(
                scenarioSummary.GetData(chapterId, subChapterId).PastSummary,
                chapterData.IsEnableBattleSkip,
                chapterData.ExistsStoryMovie,
                chapterData, 
                summaryType);
            
            return dialog;
        }
    }
}

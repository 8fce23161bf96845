/*
 * Builds a closable resource download confirmation dialog with a confirm button and a cancel
 * button, draws it above later UI at panel depth 2000, and fills its body with the pending
 * download size formatted by AssetManager.GetSuffixByDigit.
 */
using Cute;

namespace Wizard
{
    /// <summary>
    /// リソースダウンロード確認ダイアログ
    /// </summary>
    public class ResourceDownloadDialog
    {
        public static DialogBase Create(bool isTutorial)
        {
            var txt = Data.SystemText;
            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetTitleLabel(txt.Get("Title_0010"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(txt.Get("Title_0032"));

            // 後から生成するので、隠れないように
            dialog.SetPanelDepth(2000);

            var size =
                Toolbox.AssetManager.GetDownloadSize(
                    CustomPreference.IsNormalResource);
            // Tutorial and regular flows differ only in the system text key for the body; both
            // receive the same formatted size.
            if (isTutorial)
            {
                dialog.SetText(
                    txt.Get(
                        "Title_0060",
                        AssetManager.GetSuffixByDigit(size)));
            }
            else
            {
                dialog.SetText(
                    txt.Get(
                        "Title_0059",
                        AssetManager.GetSuffixByDigit(size)));
            }
            return dialog;
        }
    }
}

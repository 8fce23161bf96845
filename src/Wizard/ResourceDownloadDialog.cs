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
            var d = UIManager.GetInstance().CreateDialogClose();
            d.SetTitleLabel(txt.Get("Title_0010"));
            d.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            d.SetButtonText(txt.Get("Title_0032"));

            // 後から生成するので、隠れないように
            d.SetPanelDepth(2000);

            // The size is for the resource set the player chose, and the tutorial and normal cases
            // use different message text.
            var size =
                Toolbox.AssetManager.GetDownloadSize(
                    CustomPreference.IsNormalResource);
            if (isTutorial)
            {
                d.SetText(
                    txt.Get(
                        "Title_0060",
                        AssetManager.GetSuffixByDigit(size)));
            }
            else
            {
                d.SetText(
                    txt.Get(
                        "Title_0059",
                        AssetManager.GetSuffixByDigit(size)));
            }
            return d;
        }
    }
}

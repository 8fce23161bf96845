/*
 * Opens the scenario menu dialog and reduces its outcome to one bool. The normal menu has two
 * buttons, and only the second reports true; the tutorial menu has just a close button. Closing
 * without a selection reports false.
 */
#nullable enable
using Cute;
using Wizard.Dialog.Setting;

namespace Wizard.Scenario2.Player
{
    public class MenuDialog
    {
        public static void Open(bool isTutorial, System.Action<bool> finishCallback)
        {
            var dialog = Open(isTutorial);

            // The first button and closing without a choice both report false, and only the second
            // button reports true.
            dialog.onPushButton1 += () =>
            {
                finishCallback.Call(false);
            };

            dialog.onPushButton2 += () =>
            {
                finishCallback.Call(true);
            };

            dialog.onCloseWithoutSelect += () =>
            {
                finishCallback.Call(false);
            };
        }

        static DialogBase Open(bool isTutorial)
        {
            if (!isTutorial)
            {
                return OpenForNormal();
            }
            else
            {
                return OpenForTutorial();
            }
        }

        static DialogBase OpenForNormal()
        {
            var systemText = Data.SystemText;
            var dialog = SettingBase.CreateDialog(SettingBase.Type.SCENARIO);
            dialog.SetTitleLabel(systemText.Get("Scenario_0001"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_RedBtn);
            // The text passed first labels the first button and the second the second button,
            // which is the one reporting true; no third button text is set.
            dialog.SetButtonText(systemText.Get("Scenario_0008"), systemText.Get("Scenario_0007"), null);

            return dialog;
        }

        static DialogBase OpenForTutorial()
        {
            var systemText = Data.SystemText;
            var dialog = SettingBase.CreateDialog(SettingBase.Type.SCENARIO);
            dialog.SetTitleLabel(systemText.Get("Scenario_0001"));
            // The tutorial layout has only a close button and no button text is set.
            dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);

            return dialog;
        }
    }
}

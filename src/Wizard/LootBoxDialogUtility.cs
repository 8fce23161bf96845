/*
 * Builds two kinds of loot box notice dialogs through UIManager, both drawn at a fixed panel depth
 * of 3000. The regulation dialog picks a title and body text id by LootBoxType and shows them with
 * a single OK button. The purchase dialog wraps a caller-supplied title and item text and adds
 * payment and cancel buttons. Its message gains extra lines depending on which loot box types
 * PlayerStaticData reports as regulated.
 */
using UnityEngine;
using static Wizard.Data;

namespace Wizard
{
    public static class LootBoxDialogUtility
    {
        private const int LOOT_BOX_DIALOG_DEPTH = 3000;

        /// <summary>
        /// ただの案内用ダイアログの作成 
        /// </summary>
        public static void CreateLootBoxRegulationDialog(PlayerStaticData.LootBoxType type)
        {
            string titleKey = null;
            string bodyKey  = null;

            // Each supported type maps to its own title and body text pair, e.g. SEALED to
            // Dia_LootBox_Sealed_Title and Dia_LootBox_Sealed_Body.
            switch (type)
            {
                case PlayerStaticData.LootBoxType.GACHA:
                    titleKey = "Dia_LootBox_002_Title";
                    bodyKey  = "Dia_LootBox_002_Body";
                    break;
                case PlayerStaticData.LootBoxType.TWOPICK:
                    titleKey = "Dia_LootBox_003_Title";
                    bodyKey  = "Dia_LootBox_003_Body";
                    break;
                case PlayerStaticData.LootBoxType.SEALED:
                    titleKey = "Dia_LootBox_Sealed_Title";
                    bodyKey  = "Dia_LootBox_Sealed_Body";
                    break;
                case PlayerStaticData.LootBoxType.COLOSSEUM:
                    titleKey = "Dia_LootBox_004_Title";
                    bodyKey = "Dia_LootBox_004_Body";
                    break;
				case PlayerStaticData.LootBoxType.COMPETITION:
					titleKey = "Dia_LootBox_Competition_Title";
					bodyKey = "Dia_LootBox_Competition_Body";
					break;
				case PlayerStaticData.LootBoxType.SPECIAL_CRYSTAL:
					titleKey = "Dia_LootBox_005_Title";
					bodyKey  = "Dia_LootBox_005_Body";
					break;
                // Unlisted types return before any dialog is created, so no dialog appears for
                // them.
                default:
                    return;
            }

            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            dialog.SetSize(DialogBase.Size.S);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            dialog.SetPanelDepth(LOOT_BOX_DIALOG_DEPTH, false);
            dialog.SetTitleLabel(Data.SystemText.Get(titleKey));
            dialog.SetText(Data.SystemText.Get(bodyKey), false);
        }

        /// <summary>
        /// お知らせ用ダイアログの作成 
        /// </summary>
        public static void CreatePurchaseNotificationLootBoxDialog(string titleLabel, string itemText, System.Action onClickPayment, System.Action onClickCancel)
        {
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(titleLabel);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(Data.SystemText.Get("Dia_BuyCrystal_004_Button"));
            dialog.SetPanelDepth(LOOT_BOX_DIALOG_DEPTH, false);

            // The caller's actions are attached as given: button 1 is payment and button 2 is
            // cancel.
            dialog.onPushButton1 = onClickPayment;
            dialog.onPushButton2 = onClickCancel;

            string msg = Data.SystemText.Get( "Dia_LootBox_001", new string[]{itemText});
            // Gacha regulation adds one note. Any of TWOPICK, SEALED, COLOSSEUM or COMPETITION
            // adds a second, shared note, so both lines can appear together, each on its own line.
            if (PlayerStaticData.IsLootBoxRegulation(PlayerStaticData.LootBoxType.GACHA))
            {
                msg += "\n" + Data.SystemText.Get("Dia_LootBox_Item_001");
            }
            if (PlayerStaticData.IsLootBoxRegulation(PlayerStaticData.LootBoxType.TWOPICK) ||
                PlayerStaticData.IsLootBoxRegulation(PlayerStaticData.LootBoxType.SEALED)  ||
                PlayerStaticData.IsLootBoxRegulation(PlayerStaticData.LootBoxType.COLOSSEUM) ||
				PlayerStaticData.IsLootBoxRegulation(PlayerStaticData.LootBoxType.COMPETITION))
            {
                msg += "\n" + Data.SystemText.Get("Dia_LootBox_Item_002");
            }
            dialog.SetText(msg, false);
        }
    }
}

/*
 * Builds the dialog that confirms a deck choice by placing a DeckDecisionUI prefab instance inside
 * a closable dialog. There are two variants: a single deck with a card-list button, or several
 * decks with body text and a cancel button. Each factory first runs the private constructor, which
 * creates Dialog and DecisionUI. It then calls the matching Initialize method, which wires the
 * buttons onto those two objects. Button 1 is the decide button in both variants: pressing it
 * disables the button, closes the deck list dialog, then runs onDecide. Callers can still
 * customize Dialog and DecisionUI after the factory returns.
 */
using Cute;
using static Cute.Toolbox;
using System;
// using Wizard.Conductor.Navigation;  (no such namespace; nothing here used it)
using static Wizard.Data;

namespace Wizard
{
    using static Cute.Toolbox;
    /// <summary>
    /// 完成しているデッキを決定するダイアログ
    /// </summary>
    public class CompleteDeckDecideDialog
    {
        /// <summary>
        /// 決定ダイアログ上の部品 を格納したPrefabのパス
        /// </summary>
        const string DECK_DECISION_PATH = "UI/DeckList/DeckDecision";

        /// <summary>
        /// デッキ選択時のダイアログのパネルの描画深度
        /// </summary>
        const int DECK_SELECT_DIALOG_PANEL_DEPTH = 15;

        /// <summary>
        /// 決定ダイアログ
        /// </summary>
        public DialogBase Dialog { get; private set; }

        /// <summary>
        /// 決定ダイアログに組み込む方のデッキ決定UI
        /// </summary>
        public DeckDecisionUI DecisionUI { get; private set; }

        /// <summary>
        /// 単一デッキ時のコンストラクタ
        /// </summary>
        /// <param name="dialogDeckList">デッキ選択ダイアログ</param>
        /// <param name="deck">デッキ情報</param>
        /// <param name="onDecide">決定時の処理</param>
        /// <param name="conventionDeckList">遷移先イベントのコンバーションデッキリスト</param>
        public static CompleteDeckDecideDialog CreateForSingleDeck(DialogBase dialogDeckList, DeckData deck, bool showSimpleStageOption, Action onDecide, ConventionDeckList conventionDeckList = null)
        {
            // The constructor must run before InitializeForSingleDeck, because the initializer
            // writes to Dialog and DecisionUI, which are only assigned in CreateDialogBase.
            CompleteDeckDecideDialog instance = new CompleteDeckDecideDialog(showSimpleStageOption);
            instance.InitializeForSingleDeck(dialogDeckList, deck, onDecide, conventionDeckList);
            return instance;
        }

        /// <summary>
        /// 複数デッキ時のコンストラクタ
        /// </summary>
        /// <param name="dialogDeckList">デッキ選択ダイアログ</param>
        /// <param name="textBody">本分テキスト</param>
        /// <param name="onDecide">決定時の処理</param>
        /// <param name="onCancel">キャンセル時の処理</param>
        public static CompleteDeckDecideDialog CreateForMultiDeck(DialogBase dialogDeckList, string textBody, bool showSimpleStageOption, Action onDecide, Action onCancel)
        {
            // Same order as the single-deck factory: Dialog and DecisionUI must exist before
            // InitializeForMultiDeck sets their buttons and text.
            CompleteDeckDecideDialog instance = new CompleteDeckDecideDialog(showSimpleStageOption);
            instance.InitializeForMultiDeck(dialogDeckList, textBody, onDecide, onCancel);
            return instance;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        CompleteDeckDecideDialog(bool showSimpleStageOption)
        {
            CreateDialogBase(showSimpleStageOption);
        }

        /// <summary>
        /// 決定ダイアログの作成
        /// 単一デッキ、複数デッキ共通の処理
        /// </summary>
        void CreateDialogBase(bool showSimpleStageOption)
        {
            Dialog = UIManager.GetInstance().CreateDialogClose();
            Dialog.SetTitleLabel(SystemText.Get("Dia_DeckSelect_001_Title"));
            Dialog.SetPanelDepth(DECK_SELECT_DIALOG_PANEL_DEPTH);
            // A fresh copy of the prefab at DECK_DECISION_PATH is made for each dialog, so two
            // dialogs never share one DecisionUI.
            DecisionUI = UnityEngine.Object.Instantiate(ResourcesManager.LoadObject<DeckDecisionUI>(DECK_DECISION_PATH));
            // The flag is set on the new instance before it is handed to Dialog.SetObj on the next
            // line.
            DecisionUI.IsShowSimpleStageOption = showSimpleStageOption;
            Dialog.SetObj(DecisionUI.gameObject);
        }

        /// <summary>
        /// 単一デッキのダイアログに初期化する。
        /// </summary>
        /// <param name="dialogDeckList">デッキ選択ダイアログ</param>
        /// <param name="deck">デッキ情報</param>
        /// <param name="onDecide">決定ボタンを押した時の処理</param>
        /// <param name="conventionDeckList">遷移先イベントのコンバーションデッキリスト</param>
        void InitializeForSingleDeck(DialogBase dialogDeckList, DeckData deck, Action onDecide, ConventionDeckList conventionDeckList = null)
        {
            // Two labels are given because this layout shows two buttons: button 1 decides and
            // button 2 opens the card list, as wired below.
            Dialog.SetButtonText(SystemText.Get("Common_0004"), SystemText.Get("Card_0083"));
            Dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
            // Button 1 plays no click sound here; any sound on deciding is left to onDecide.
            Dialog.ClickSe_Btn1 = Se.TYPE.NONE;

            // conventionDeckList is optional and passes through as null when the caller omits it.
            DecisionUI.SetDeckData(deck, conventionDeckList);
            DecisionUI.DeckName = deck.GetDeckName();

            // Button 2 hands straight to DecisionUI's card-list handler, and
            // isNotCloseWindowButton2 keeps this dialog open behind the list.
            Dialog.onPushButton2 = DecisionUI.OnClickCreateCardList;
            Dialog.ClickSe_Btn2 = Se.TYPE.SYS_BTN_DECIDE;
            Dialog.isNotCloseWindowButton2 = true;
            Dialog.onPushButton1 = () =>
            {
                Dialog.button1.isEnabled = false; // ダイアログ止めたらオブジェクト消えてループエラー出るので
                // The single-deck path accepts a null dialogDeckList and simply skips closing it.
                if (dialogDeckList != null)
                {
                    dialogDeckList.CloseWithoutSelect();
                }
                onDecide.Call();
            };
        }


        /// <summary>
        /// 複数デッキのダイアログに初期化する。
        /// </summary>
        /// <param name="dialogDeckList">デッキ選択ダイアログ</param>
        /// <param name="textBody">本分テキスト</param>
        /// <param name="onDecide">決定ボタンを押した時の処理</param>
        /// <param name="onCancel">キャンセルボタンを押した時の処理</param>
        void InitializeForMultiDeck(DialogBase dialogDeckList, string textBody, Action onDecide, Action onCancel)
        {
            // Only one label is set, because button 2 comes from the cancel layout.
            Dialog.SetButtonText(SystemText.Get("Common_0004"));
            Dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            Dialog.ClickSe_Btn1 = Se.TYPE.NONE;

            // The body text goes to DecisionUI, and the second text is left empty.
            DecisionUI.SetText(textBody, string.Empty);

            Dialog.onPushButton1 = () =>
            {
                Dialog.button1.isEnabled = false; // ダイアログ止めたらオブジェクト消えてループエラー出るので
                // Unlike the single-deck path, this dereferences dialogDeckList without a null
                // check, so callers must pass a non-null dialog.
                dialogDeckList.CloseWithoutSelect();
                // The decide sound is played by hand because ClickSe_Btn1 was set to NONE above.
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
                onDecide();
            };

            // onCancel and onDecide are invoked directly, so both must be non-null.
            Dialog.onPushButton2 = () =>
            {
                onCancel();
            };

            // Closing the dialog without pressing a button also counts as a cancel, so the caller
            // hears the same onCancel either way.
            Dialog.onCloseWithoutSelect = () =>
            {
                onCancel();
            };
        }
    }
}

/*
 * Lets the player pick a set number of decks in order through a deck-list dialog, then returns
 * them as one list. Create adds the component to a new GameObject, and Initialize requests the
 * deck info for the format. The list dialog opens only when that request completes. Each pick
 * toggles a deck into the next free slot or takes it out, keeping filled slots packed at the
 * front. When every slot is full, a completion dialog either hands the list to OnDecide or clears
 * all slots. OnUpDateDeckUICustomize greys out, labels or disables deck tiles from the current
 * slot state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using static Wizard.Data;
using UnityEngine;

namespace Wizard
{
    using static Cute.Toolbox;
    public class MultiDeckSelectDialog : MonoBehaviour
    {
        /// <summary>
        /// Initialize runs straight after AddComponent, so the returned object already has its
        /// slots. Its deck list dialog appears later, from the network callback.
        /// </summary>
        public static MultiDeckSelectDialog Create(int deckCount, Format format, string deckListHeader)
        {
            GameObject dialogObject = new GameObject();
            MultiDeckSelectDialog multiDeckSelectDialog = dialogObject.AddComponent<MultiDeckSelectDialog>();
            multiDeckSelectDialog.Initialize(deckCount, format, deckListHeader);
            return multiDeckSelectDialog;
        }

        public Action<List<DeckData>> OnDecide { get; set; }
        public Action OnClose;

        const int CARD_VIEW_DEPTH_OFFSET = 800;
        
        /// <summary>
        /// The number of slots to fill. Filling the last one opens the completion dialog.
        /// </summary>
        int _deckCount;
        List<DeckData> _deckList;
        DeckSelectUIDialog _deckSelectDialog;
        /// <summary>
        /// Index of the next empty slot, which equals the number of filled slots, because removals
        /// shift later slots down.
        /// </summary>
        int _deckIndex;

        void Initialize(int deckCount, Format format, string deckListHeader)
        {
            _deckCount = deckCount;
            _deckList = new List<DeckData>();
            // The list is pre-sized with nulls so OnSelectDeck can assign by index instead of
            // appending.
            for (int i = 0; i < deckCount; i++) _deckList.Add(null);

            DeckInfoTask task = new DeckInfoTask(false);
            task.SetParameter(format);
            // _deckSelectDialog stays null until this callback runs. OnSelectDeck and
            // OnCancelDeckList refresh through it, so they depend on the dialog existing first.
            UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task, result =>
            {
                _deckSelectDialog = DeckSelectUIDialog.Create(
                    deckListHeader,
                    task.DeckGroupListData,
                    format,
                    DeckSelectUIDialog.eFormatChangeUIType.SingleFormat,
                    false,
                    OnSelectDeck,
                    new DeckSelectUI.InitOptions()
                    {
                        OnUpdateDeckUICustomize = OnUpDateDeckUICustomize
                    });
            }, null, null));
        }

        void OnSelectDeck(DialogBase dialogDeckList, DeckData deck)
        {
            // Choosing a deck that already fills a slot removes it. With slots [A,B,C], removing A
            // nulls slot 0, then the loop shifts B and C down to give [B,C,null], and _deckIndex
            // goes from 3 to 2.
            int selectedDeckIndex = SearchDeckIndex(deck);
            if (selectedDeckIndex >= 0)
            {
                _deckList[selectedDeckIndex] = null;
                for (int i = selectedDeckIndex + 1; i < _deckList.Count; i++)
                {
                    _deckList[i - 1] = _deckList[i];
                    _deckList[i] = null;
                }
                _deckIndex--;
            }
            else
            {
                // Adding writes to slot _deckIndex. This relies on OnUpDateDeckUICustomize having
                // made tiles unselectable once all slots are full.
                _deckList[_deckIndex] = deck;
                _deckIndex++;
                if (_deckIndex >= _deckCount)
                {
                    string message = SystemText.Get("RoomBattle_0091");
                    message += "\n\n";

                    var completeDialog = CompleteDeckDecideDialog.CreateForMultiDeck(dialogDeckList, message, false, OnDecideDeckList, OnCancelDeckList);
                    var decisionUI = completeDialog.DecisionUI;
                    decisionUI.OptionLabel.text = SystemText.Get("Gathering_0027");
                    // With one slot, the second button opens a card list for the chosen deck, and
                    // the window stays open after it is pressed. The card list's panels are raised
                    // by CARD_VIEW_DEPTH_OFFSET so NGUI draws them above the dialog.
                    if (_deckCount == 1)
                    {
                        var dialog = completeDialog.Dialog;
                        dialog.SetButtonText(null, SystemText.Get("Card_0083"), null);
                        dialog.onPushButton2 = decisionUI.OnClickCreateCardList;
                        dialog.ClickSe_Btn2 = Se.TYPE.SYS_BTN_DECIDE;
                        dialog.isNotCloseWindowButton2 = true;
                        decisionUI.SetDeckData(deck, null);
                        decisionUI.DeckName = deck.GetDeckName();
                        decisionUI.CardListCustomize = uiCardList =>
                        {
                            uiCardList.SetPanelDepthOffset(CARD_VIEW_DEPTH_OFFSET);
                            foreach (var panel in uiCardList.CardDetail.gameObject.GetComponentsInChildren<UIPanel>(true)) panel.depth += CARD_VIEW_DEPTH_OFFSET;
                        };
                    }
                }
            }

            // Re-runs OnUpDateDeckUICustomize on the visible tiles so the slot labels and greying
            // match the new slots.
            _deckSelectDialog.UpdateAllDeckUICurrentPage();
        }

        void OnDecideDeckList()
        {
            // OnDecide receives the same list instance this object holds. Unity defers Destroy to
            // the end of the frame, so OnClose still runs after it.
            OnDecide?.Call(_deckList);
            Destroy(gameObject);
            OnClose?.Call();
        }

        void OnCancelDeckList()
        {
            // Cancelling resets every slot to null and _deckIndex to 0. The deck list dialog stays
            // open for a fresh selection.
            for (int i = 0; i < _deckList.Count; i++) _deckList[i] = null;
            _deckIndex = 0;
            _deckSelectDialog.UpdateAllDeckUICurrentPage();
        }

        static bool IsSameDeck(DeckData deck1, DeckData deck2)
        {
            //デフォルトデッキ同士の場合DeckIDで比較できないため
            if (deck1.IsDefaultDeck() != deck2.IsDefaultDeck()) return false;

            // Reached only when both decks share the same default-deck flag, so a default deck
            // never matches a non-default one with an equal ID.
            return deck1.GetDeckID() == deck2.GetDeckID();
        }

        int SearchDeckIndex(DeckData deck)
        {
            // Null slots never match. The result is -1 when the deck fills no slot.
            return _deckList.FindIndex(tempDeck => tempDeck != null ? IsSameDeck(tempDeck, deck) : false);
        }

        /// <summary>
        /// The checks run in order and the first match decides. Create-new and empty tiles are left
        /// alone. When all slots are full, every deck tile is disabled, including chosen ones.
        /// Unusable decks are disabled. In single-slot mode no labels are shown. A chosen deck is
        /// labelled with its 1-based slot number, so slot index 1 shows 2, and it stays selectable
        /// so it can be removed.
        /// </summary>
        void OnUpDateDeckUICustomize(DeckUI deckUI)
        {
            if (deckUI.ViewType == DeckUI.eViewType.CreateNew) return;
            if (deckUI.ViewType == DeckUI.eViewType.Empty) return;

            if (_deckIndex >= _deckCount)
            {
                deckUI.SetSelectable(false);
                return;
            }

            DeckData deck = deckUI.Deck;
            if (!deck.IsUsable(false))
            {
                deckUI.SetSelectable(false);
                return;
            }

            if (_deckCount <= 1) return;

            int deckIndex = SearchDeckIndex(deck);
            if (deckIndex >= 0)
            {
                deckUI.SetTextCenterLabe(SystemText.Get("RoomBattle_0084", new string[] { (deckIndex + 1).ToString() }));
                deckUI.SetSelectable(true);
                deckUI.SetColorToGrey(true);
                return;
            }

            // Reached only for decks in no slot. A deck whose class is already taken by a chosen
            // deck is disabled with a label.
            if ((IsSelectedClass(deck)))
            {
                deckUI.SetTextCenterLabe(SystemText.Get("RoomBattle_0085"));
                deckUI.SetSelectable(false);
                return;
            }
        }

        bool IsSelectedClass(DeckData deck)
        {
            List<int> classIDList = new List<int>();
            // In formats that use subclasses, a deck's subclass counts as taken just like its main
            // class.
            bool useSubClass = FormatBehaviorManager.GetDefaultBehaviour(deck.Format).UseSubClass;

            foreach (DeckData listDeck in _deckList)
            {
                if (listDeck == null) continue;
                classIDList.Add(listDeck.GetDeckClassID());
                if (useSubClass) classIDList.Add(listDeck.GetDeckSubClassID());
            }

            // 除外されている場合はすでにfalseが帰っている
            if (classIDList.Contains(deck.GetDeckClassID())) return true;
            // Either the candidate's main class or its subclass matching any collected ID blocks
            // it. For example, chosen decks with classes 1 and 3 block a deck whose subclass is 3.
            if (useSubClass && classIDList.Contains(deck.GetDeckSubClassID())) return true;
            return false;
        }
    }
}

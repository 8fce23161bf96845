/*
 * Lets the player pick a fixed number of decks for a multi-deck room rule, on top of a
 * DeckSelectUIDialog. Create puts the component on a new GameObject and fills the slots from the
 * current selection. Tapping an unpicked deck fills the next slot, and tapping a picked one
 * removes it and closes the gap. Filling the last slot opens a confirm dialog: confirming passes
 * the slots to OnDecide, destroys the host and calls OnClose, while cancelling empties every slot.
 * A customize callback greys, labels or blocks decks whenever the dialog redraws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cute;

namespace Wizard.RoomMatch
{
    public class RoomDeckMultiSelect : UnityEngine.MonoBehaviour
    {
        public Action<List<DeckData>> OnDecide { get; set; }

        public static RoomDeckMultiSelect Create(int deckCount, List<DeckData> currentSelect, RoomBase room)
        {
            UnityEngine.GameObject selectObject = new UnityEngine.GameObject();
            RoomDeckMultiSelect roomDeckMultiSelect = selectObject.AddComponent<RoomDeckMultiSelect>();
            roomDeckMultiSelect.Initialize(deckCount, currentSelect, room);
            return roomDeckMultiSelect;
        }

        public void Close()
        {
            if (this._deckSelectDialog != null)
            {
                this._deckSelectDialog.Close();
            }
        }

        /// <summary>
        /// In a gathering with no custom decks the room is notified and no dialog is created, so
        /// Close then does nothing. currentSelect needs at least deckCount entries, and each
        /// non-null entry advances the next free slot.
        /// </summary>
        private void Initialize(int deckCount, List<DeckData> currentSelect, RoomBase room)
        {
            if (room.IsGathering)
            {
                if (room.DeckGroupListData.IsDeckListByAttributeEmpty(DeckAttributeType.CustomDeck, Format.All))
                {
                    room.OnGatheringDeckListIsEmpty();
                    return;
                }
            }
            this._deckCount = deckCount;
            this._multiDeckRuleDeck = new List<DeckData>();
            for (int i = 0; i < deckCount; i++)
            {
                this._multiDeckRuleDeck.Add(currentSelect[i]);
                if (currentSelect[i] != null)
                {
                    this._deckIndex++;
                }
            }
            this._deckSelectDialog = DeckSelectUIDialog.Create(Data.SystemText.Get("Battle_0007"), room.DeckGroupListData, RoomBase.ConnectController.BattleParameterInstance.DeckFormat, DeckSelectUIDialog.eFormatChangeUIType.SingleFormat, false, new Action<DialogBase, DeckData>(this.OnSelectDeck), new DeckSelectUI.InitOptions
            {
                CanUseNonPossessionCard = RoomBase.ConnectController.CanUseNonPossessionCard,
                OnUpdateDeckUICustomize = new Action<DeckUI>(this.DeckUIcustomizeCallback)
            });
        }

        /// <summary>
        /// Example with three slots [A,B,C]: tapping A finds index 0, shifts the list to [B,C,null]
        /// and drops the next free slot from 3 to 2. Tapping a new deck D then stores it at 2, the
        /// count reaches 3 and the confirm dialog opens. Every tap ends by redrawing the page.
        /// </summary>
        private void OnSelectDeck(DialogBase dialogBase, DeckData deck)
        {
            int selectedIndex = this.SearchDeckIndex(deck);
            if (selectedIndex >= 0)
            {
                this._multiDeckRuleDeck[selectedIndex] = null;
                for (int i = selectedIndex + 1; i < this._multiDeckRuleDeck.Count; i++)
                {
                    this._multiDeckRuleDeck[i - 1] = this._multiDeckRuleDeck[i];
                    this._multiDeckRuleDeck[i] = null;
                }
                this._deckIndex--;
            }
            else
            {
                this._multiDeckRuleDeck[this._deckIndex] = deck;
                this._deckIndex++;
                if (this._deckIndex >= this._deckCount)
                {
                    RoomDeckSelectConfirmDialog.CreateForMultiDeck(dialogBase, delegate ()
                    {
                        this.OnDecideDeckList();
                    }, delegate ()
                    {
                        this.OnCancelDeckList();
                    });
                }
            }
            this._deckSelectDialog.UpdateAllDeckUICurrentPage();
        }

        private void OnDecideDeckList()
        {
            // The kept slot list itself is handed to OnDecide before the host GameObject is
            // destroyed.
            this.OnDecide(this._multiDeckRuleDeck);
            UnityEngine.Object.Destroy(base.gameObject);
            (OnClose).Call();
        }

        private void OnCancelDeckList()
        {
            for (int i = 0; i < this._multiDeckRuleDeck.Count; i++)
            {
                this._multiDeckRuleDeck[i] = null;
            }
            this._deckIndex = 0;
            this._deckSelectDialog.UpdateAllDeckUICurrentPage();
        }

        /// <summary>
        /// Decks match only when both are default or both are not, and their IDs are equal, so a
        /// default deck and a custom deck with the same ID stay distinct.
        /// </summary>
        private static bool IsSameDeck(DeckData deck1, DeckData deck2)
        {
            if (deck1.IsDefaultDeck() != deck2.IsDefaultDeck())
            {
                return false;
            }
            return deck1.GetDeckID() == deck2.GetDeckID();
        }

        private int SearchDeckIndex(DeckData deck)
        {
            return this._multiDeckRuleDeck.FindIndex(tempDeck => tempDeck != null ? IsSameDeck(tempDeck, deck) : false);
        }

        /// <summary>
        /// Applies only to normal views. Once every slot is filled, all decks are blocked.
        /// Otherwise unusable decks are blocked, and picked decks stay tappable for removal, greyed
        /// and labelled with their 1-based slot. Decks whose class is already taken are labelled
        /// and blocked.
        /// </summary>
        private void DeckUIcustomizeCallback(DeckUI deckUI)
        {
            if (deckUI.ViewType != DeckUI.eViewType.Normal)
            {
                return;
            }
            if (this._deckIndex >= this._deckCount)
            {
                deckUI.SetSelectable(false);
                return;
            }
            DeckData deck = deckUI.Deck;
            bool isUsable = deck.IsUsable(RoomBase.ConnectController.CanUseNonPossessionCard);
            deckUI.SetSelectable(isUsable);
            if (!isUsable)
            {
                return;
            }
            int selectedIndex = this.SearchDeckIndex(deck);
            if (selectedIndex >= 0)
            {
                deckUI.SetTextCenterLabe(Data.SystemText.Get("RoomBattle_0084", new[] { (selectedIndex + 1).ToString() }));
                deckUI.SetSelectable(true);
                deckUI.SetColorToGrey(true);
                return;
            }
            if (this.IsSelectedClass(deck))
            {
                deckUI.SetTextCenterLabe(Data.SystemText.Get("RoomBattle_0085"));
                deckUI.SetSelectable(false);
            }
        }

        /// <summary>
        /// Collects the main classes of all picked decks, plus their subclasses when the
        /// candidate's format uses them, and reports a clash if the candidate's main class or
        /// subclass is among them. For example, picks of class 1 and class 3 block a candidate of
        /// class 3.
        /// </summary>
        private bool IsSelectedClass(DeckData deck)
        {
            List<int> list = new List<int>();
            bool useSubClass = FormatBehaviorManager.GetDefaultBehaviour(deck.Format).UseSubClass;
            foreach (DeckData deckData in this._multiDeckRuleDeck)
            {
                if (deckData != null)
                {
                    list.Add(deckData.GetDeckClassID());
                    if (useSubClass)
                    {
                        list.Add(deckData.GetDeckSubClassID());
                    }
                }
            }
            if (list.Contains(deck.GetDeckClassID()))
            {
                return true;
            }
            if (useSubClass)
            {
                if (list.Contains(deck.GetDeckSubClassID()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Holds deckCount slots; picked decks stay packed at the front, with null in the free
        /// slots.
        /// </summary>
        private List<DeckData> _multiDeckRuleDeck;

        public Action OnClose;

        private DeckSelectUIDialog _deckSelectDialog;

        private int _deckCount;

        /// <summary>
        /// Next free slot, equal to the number of picked decks.
        /// </summary>
        private int _deckIndex;
    }
}

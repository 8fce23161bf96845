using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// The detail of one deck of a gathering's deck list: its name, class and card count, and for
    /// gatherings that take entered decks only, the button that checks the decks against the
    /// gathering's rule for using them at the same time.
    /// </summary>
    public class DeckDetailDialog : MonoBehaviour
    {
        [SerializeField] private UILabel _deckNameLabel = null;
        [SerializeField] private UILabel _classNameLabel = null;
        [SerializeField] private UILabel _cardNumLabel = null;
        [SerializeField] private UIButton _confirmDeckListButton = null;

        public DeckData Deck { get; private set; }

        /// <param name="loadedVoiceList">The voices the gathering's dialogs loaded, released with the list.</param>
        public void InitializeForGathering(DeckData deck, bool isEntryDeckOnly, Action onConfirmDeckList, List<string> loadedVoiceList)
        {
            Deck = deck;
            _deckNameLabel.text = deck.GetDeckName();
            _classNameLabel.text = GameMgr.GetIns().GetDataMgr().GetClanNameByKey(deck.GetDeckClassID());
            _cardNumLabel.text = deck.GetCardIdList().Count.ToString();
            _confirmDeckListButton.gameObject.SetActive(isEntryDeckOnly);
            _confirmDeckListButton.onClick.Clear();
            _confirmDeckListButton.onClick.Add(new EventDelegate(() =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
                onConfirmDeckList.Call();
            }));
        }

        //! The dialog closed: the button acts no more.
        public void Final()
        {
            _confirmDeckListButton.onClick.Clear();
            gameObject.SetActive(false);
        }
    }
}

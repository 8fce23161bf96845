using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The sealed run's deck, made of the run's drawn cards: a drawn card not in the deck
	/// (`_poolGrid`) goes into it when tapped, a deck card (`_deckGrid`) goes back; a complete deck
	/// is kept (SealedUpdateDeckTask) and the sealed screen comes back.
	/// </summary>
	public class SealedDeckEdit : UIBase
	{
		//! The drawn cards not in the deck above, the deck's below: lines of ten across the screen, so that all 45 drawn cards lie within it.
		private const int GRID_COLUMN = 10;
		private const float CELL_WIDTH = 120f;
		private const float CELL_HEIGHT = 60f;
		private const float POOL_GRID_TOP = 250f;
		private const float DECK_GRID_TOP = -60f;

		[SerializeField] private UIGrid _poolGrid = null;
		[SerializeField] private UIGrid _deckGrid = null;
		[SerializeField] private UILabel _deckCountLabel = null;
		[SerializeField] private UIButton _saveButton = null;

		private List<int> _deck = new List<int>();

		private static int DeckSize
		{
			get { return FormatBehaviorManager.GetDefaultBehaviour(Format.Sealed).DeckCardNumMin; }
		}

		public override void onFirstStart()
		{
			base.onFirstStart();
			UIManager.GetInstance().CreateTopBar(gameObject, Data.SystemText.Get("Sealed_Entry_0001"), UIManager.ViewScene.Sealed, false, new UIManager.ChangeViewSceneParam(), false);
			_saveButton.onClick.Add(new EventDelegate(Save));
			Lay(_poolGrid, POOL_GRID_TOP);
			Lay(_deckGrid, DECK_GRID_TOP);
		}

		//! The grid's lines of GRID_COLUMN cells, centred across the screen from its top line down.
		private static void Lay(UIGrid grid, float top)
		{
			grid.arrangement = UIGrid.Arrangement.Horizontal;
			grid.maxPerLine = GRID_COLUMN;
			grid.cellWidth = CELL_WIDTH;
			grid.cellHeight = CELL_HEIGHT;
			grid.pivot = UIWidget.Pivot.Top;
			grid.transform.localPosition = new Vector3(0f, top, 0f);
		}

		protected override void onOpen()
		{
			base.onOpen();
			UIManager.GetInstance().ShowFooterMenu(false);
			_deck = new List<int>(Data.ArenaData.SealedData.DeckCardIds);
			Refresh();
			UIManager.GetInstance().OnReadyViewScene();
		}

		private void Refresh()
		{
			List<int> pool = new List<int>();
			foreach (CardPack card in Data.ArenaData.SealedData.GachaCardList)
			{
				pool.Add(card.card_id);
			}
			foreach (int cardId in _deck)
			{
				pool.Remove(cardId);
			}
			Fill(_poolGrid, pool, cardId =>
			{
				if (_deck.Count < DeckSize)
				{
					_deck.Add(cardId);
				}
			});
			Fill(_deckGrid, _deck, cardId => _deck.Remove(cardId));
			_deckCountLabel.text = string.Format("{0}/{1}", _deck.Count, DeckSize);
			_saveButton.gameObject.SetActive(_deck.Count == DeckSize);
		}

		/// <summary>The grid shows the cards (Card0, Card1, ...: card plates as a card list makes them, CardCreator.SetCard); a tap moves the card and shows both lists again.</summary>
		private void Fill(UIGrid grid, List<int> cardIds, System.Action<int> onTap)
		{
			for (int i = grid.transform.childCount - 1; i >= 0; i--)
			{
				DestroyImmediate(grid.transform.GetChild(i).gameObject);
			}
			CardMaster.CardMasterId masterId = FormatBehaviorManager.GetDefaultBehaviour(Format.Sealed).CardMasterId;
			for (int i = 0; i < cardIds.Count; i++)
			{
				int cardId = cardIds[i];
				GameObject card = NGUITools.AddChild(grid.gameObject);
				card.name = "Card" + i;
				new CardCreator().SetCard(card.AddComponent<CardListTemplate>(), cardId, masterId);
				card.AddComponent<UIButton>().onClick.Add(new EventDelegate(() =>
				{
					onTap(cardId);
					Refresh();
				}));
			}
			grid.Reposition();
		}

		private void Save()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(new SealedUpdateDeckTask(_deck), result =>
				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Sealed)));
		}
	}
}

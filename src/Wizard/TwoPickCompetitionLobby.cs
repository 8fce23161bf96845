/*
 * Shows the deck list of a competition lobby. Initialize must run first, because
 * InitializeDeckInfos and GetClassCharaButtonTexturePath read the stored lobby data.
 * InitializeDeckInfos clones a hidden template unit per deck, greys every unit when battle is
 * disabled or otherwise remembers the unit whose key equals the current selection, then
 * repositions the grid. Choosing a unit moves the selection frame onto its character texture and
 * calls the caller's callback; InitializeSelectDeckInfo replays that for the remembered unit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	public class TwoPickCompetitionLobby : MonoBehaviour
	{
		[SerializeField] private GameObject _deckInfosPanel;
		[SerializeField] private GameObject _selectedFrame;
		[SerializeField] private DeckInfoUnitForCompetition _deckInfoUnitBase;
		[SerializeField] private GameObject _deckSelectText;
		
		public DeckInfoUnitForCompetition SelectedDeckInfoUnit { get; private set; }

		private CompetitionLobbyData _lobbyData;

		public void Initialize(CompetitionLobbyData lobbyData)
		{
			_lobbyData = lobbyData;
			
			_deckInfosPanel.SetActive(true);
			_selectedFrame.SetActive(false);
		}

		public void PanelDisabled()
		{
			_deckInfosPanel.SetActive(false);
		}

		public void InitializeDeckInfos(Action<DeckData> showDeckView, Action selectDeck)
		{
			// The template stays hidden and only serves as the clone source; each clone is shown
			// at the end of its iteration.
			_deckInfoUnitBase.gameObject.SetActive(false);
			foreach (var deckDataDic in _lobbyData.DeckDataDic)
			{
				var deckInfoUnit = Instantiate(_deckInfoUnitBase, _deckInfoUnitBase.transform.parent).GetComponent<DeckInfoUnitForCompetition>();
				deckInfoUnit.Initialize(deckDataDic.Value, () =>
				{
					showDeckView(deckDataDic.Value);
				}, () =>
				{
					// deckInfoUnit is declared inside the loop, so each closure captures its own
					// unit rather than the last one.
					SelectDeck(deckInfoUnit, selectDeck);
				}, deckDataDic.Key);

				// With battle disabled no unit is remembered, so a later InitializeSelectDeckInfo
				// does nothing.
				if (_lobbyData.IsEnableBattle == false)
				{
					deckInfoUnit.SetGrayClassIcon();
				}
				else if (_lobbyData.CurrentDeckSelectedId == deckDataDic.Key)
				{
					SelectedDeckInfoUnit = deckInfoUnit;
				}
				
				deckInfoUnit.gameObject.SetActive(true);
			}

			_deckSelectText.SetActive(_lobbyData.IsEnableBattle);
			_deckInfoUnitBase.transform.parent.GetComponent<UIGrid>().Reposition();
		}

		public void InitializeSelectDeckInfo()
		{
			if (SelectedDeckInfoUnit != null)
			{
				SelectedDeckInfoUnit.DeckSelect();
			}
		}

		private void SelectDeck(DeckInfoUnitForCompetition deckInfoObject, Action choiceDeck)
		{
			SelectedDeckInfoUnit = deckInfoObject;
			
			_selectedFrame.SetActive(true);
			_selectedFrame.transform.position = deckInfoObject.CharaIconTexturePosition;
			
			choiceDeck();
		}
		
		#region Loading

		/// <summary>
		/// Builds the same asset path each unit loads its texture from, one per deck, passing
		/// isFetch through.
		/// </summary>
		public List<string> GetClassCharaButtonTexturePath(bool isFetch)
		{
			var result = new List<string>();
			foreach (var deckData in _lobbyData.DeckDataDic.Values)
			{
				var path = Cute.Toolbox.ResourcesManager.GetAssetTypePath(
					deckData.GetSkinId(false).ToString(),
					Cute.ResourcesManager.AssetLoadPathType.ClassCharaButton,
					isFetch);
				result.Add(path);	
			}
			return result;
		}
	
		#endregion
	}
}

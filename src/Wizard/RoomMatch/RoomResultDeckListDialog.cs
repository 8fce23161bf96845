/*
 * Shows the results of a two-pick multi-deck room as a scrolling list, and opens a full card list
 * for any deck the player taps. Initialize loads the player's two-pick sleeve texture and one
 * deck-list texture per result. When those arrive, it builds one RoomResultDeckListItem per
 * result. The card list and card detail window are created once and reused for every deck. A
 * deck's card resources load on its first tap only. Every loaded path goes into _resourceList, and
 * OnDestroy releases them all and destroys the card list and detail window.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using static Wizard.Data;
using Coroutine = System.Collections.IEnumerator;
using static Cute.Toolbox;
using static Cute.ResourcesManager;
using static Wizard.Battle.Card.CardBasePrm;

namespace Wizard.RoomMatch{
	using static Cute.Toolbox;
	//ダイアログ表示用クラス
	public class RoomResultDeckListDialog : MonoBehaviour {
		[SerializeField] private SimpleScrollViewUI _scrollView;
		[SerializeField] private GameObject _cardListPrefab;
		[SerializeField] private GameObject _cardDetailPrefab;

		/// <summary>
		/// One flag per result index, set once that deck's card resources have loaded, so later
		/// taps open the list without loading again.
		/// </summary>
		private bool[] _isOpenedCardList;
		/// <summary>
		/// Collects every asset path this dialog has loaded, so UnloadResource can release them in
		/// one call.
		/// </summary>
		private List<string> _resourceList = new List<string>();
		private RoomTwoPickMultiDeckInfo.DeckResultInfo[] _resultInfoList;
		private DialogBase _dialog;
		private UICardList _cardList;
		private CardDetailUI _cardDetail;
		/// <summary>
		/// True while a card-list load is in flight; OnClickItem ignores taps until the load
		/// callback clears it, so two loads never overlap.
		/// </summary>
		private bool _isLoadingCardListResource;

		//カード詳細ウィンドウのSpriteのレイヤー
		const int CARD_DETAIL_LAYER = 14;

		/// <summary>
		/// With a null list, the method returns after storing the references: nothing loads, no
		/// items exist, and the card list and detail window are never created, so the null checks
		/// in DestoryCardList cover OnDestroy.
		/// </summary>
		public void Initialize(RoomTwoPickMultiDeckInfo.DeckResultInfo[] resultInfoList,  DialogBase dialog) {
			_resultInfoList = resultInfoList;
			_dialog = dialog;
			if (resultInfoList == null) {
				return;
			}

			var assetPathNameList = new List<string>();
			// The sleeve path comes first and is shared by every deck; one skin path per result
			// follows, so three results load four textures.
			assetPathNameList.Add(ResourcesManager.GetAssetTypePath(RoomBase.GetInstance().SelfSleeveIdForTwoPick.ToString(), AssetLoadPathType.SleeveTexture));

			_isOpenedCardList = new bool[resultInfoList.Length];
			for (int i = 0; i < resultInfoList.Length; i++) {
				var info = resultInfoList[i];
				assetPathNameList.Add(ResourcesManager.GetAssetTypePath(info._skinId.ToString(), AssetLoadPathType.DeckListTexture));
			}

			// The scroll view stays hidden until the load callback shows it and creates one item
			// per result.
			_scrollView.SetVisiable(false);
			RoomBase.StartDialogLoading();
			StartCoroutine(ResourcesManager.LoadAssetGroupAsync(assetPathNameList, ()=> {
				RoomBase.FinishDiloagLoading();

				_scrollView.SetVisiable(true);
				_scrollView.CreateScrollView(resultInfoList.Length, (idx, obj) => {
					obj.GetComponent<RoomResultDeckListItem>().Initialize(idx, resultInfoList[idx], OnClickItem);
				});
			}, true));

			// Paths are recorded right after the load starts rather than in its callback, so they
			// are released even if the dialog is destroyed before loading finishes.
			_resourceList.AddRange(assetPathNameList);

			// The card list sits beside the dialog under its parent, so it stays visible while
			// OpenCardList hides the dialog.
			var instance = Object.Instantiate(_cardListPrefab, dialog.transform.parent);
			_cardList = instance.GetComponent<UICardList>();
			_cardList.SetFormat(Format.Max, null);
			_cardList.SetActive(false);

			// カード詳細ウィンドウ生成
			{
				var go = Object.Instantiate(_cardDetailPrefab, dialog.transform.parent);
				_cardDetail = go.GetComponent<CardDetailUI>();
				_cardDetail.Initialize(CARD_DETAIL_LAYER, CardMaster.CardMasterId.Default, null);
				_cardDetail.gameObject.SetActive(false);
			}
		}

		//カードリストを開く
		private void OpenCardList(RoomTwoPickMultiDeckInfo.DeckResultInfo info) {
			// In the Chaos and BackdraftChaos formats, the title comes from ChaosUtil using the
			// room's chaos number; otherwise it is the class name.
			ClanType clanType = (ClanType)info._classId;
			bool isChaos = RoomBase.ConnectController.BattleParameterInstance.TwoPickFormat == TwoPickFormat.Chaos
				|| RoomBase.ConnectController.BattleParameterInstance.TwoPickFormat == TwoPickFormat.BackdraftChaos;
			string name = isChaos ? ChaosUtil.GetDeckName(info._classId, Data.MyPageNotifications.data.RoomRule.RoomChaosNum) : ClassCharaPrm.GetNameText(clanType);
			// A fresh DeckData is built on every opening, from the result's card ids and class id.
			DeckData deckData = new DeckData(Format.Max, DeckAttributeType.Invalid);
			deckData.SetCardIdList(info._cardIds);
			deckData.SetDeckClassID(info._classId);
			_cardList.SetActive(true);
			_cardList.Init(_dialog.transform.parent.gameObject, _cardDetail, name, OnClickCloseCardList, LayerMask.LayerToName(CARD_DETAIL_LAYER), false, clanType, baseFont: 30);
			_cardList.SetDeck(deckData);
			_cardList.SetLabelPositionToNoDeckName();
			if (isChaos) {
				_cardList.SetClassName(ChaosUtil.GetDeckName(info._classId, Data.MyPageNotifications.data.RoomRule.RoomChaosNum));
			}
			if (RoomBase.ConnectController.BattleParameterInstance.IsDisplayTwoPickIcon) {
				_cardList.SetFormatIcon("icon_2pick");
			}
			_cardList.ResetScroll();
			// The dialog is hidden while the list is shown; OnClickCloseCardList shows it again.
			_dialog.SetActive(false);
		}

		private void OnDestroy() {
			UnloadResource();
			DestoryCardList();
		}

		//アイテム押下
		private void OnClickItem(int index) {
			if (_isLoadingCardListResource) {
				return;
			}

			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			RoomTwoPickMultiDeckInfo.DeckResultInfo info = _resultInfoList[index];
			// On the first tap for an index, the card list supplies the needed files, and a
			// loading indicator shows until they arrive. The callback then opens the list, records
			// the paths for release, clears the busy flag and marks the index as loaded.
			if (!_isOpenedCardList[index]) {
				List<string> resourceList = _cardList.GetLoadFileList(info._cardIds);
				_isLoadingCardListResource = true;
				UIManager.GetInstance().createInSceneCenterLoading();

				RoomBase.StartDialogLoading();
				StartCoroutine(ResourcesManager.LoadAssetGroupAsync(resourceList, () => {
					RoomBase.FinishDiloagLoading();
					OpenCardList(info);
					_resourceList.AddRange(resourceList);
					_isLoadingCardListResource = false;
					_isOpenedCardList[index] = true;
					UIManager.GetInstance().closeInSceneCenterLoading(true, false);
				}, true));
			} else {
				OpenCardList(info);
			}
		}

		/// <summary>
		/// Clears the deck from the shared card list before hiding it, then brings the dialog back.
		/// </summary>
		private void OnClickCloseCardList() {
			_cardList.RemoveData();
			_cardList.SetActive(false);
			_dialog.SetActive(true);
		}

		//読み込んだリソースの解放
		public void UnloadResource() {
			ResourcesManager.RemoveAssetGroup(_resourceList);
			_resourceList.Clear();
		}

		//カードリストの破棄
		public void DestoryCardList() {
			if (_cardList != null) {
				Destroy(_cardList.gameObject);
				_cardList = null;
			}
			if(_cardDetail != null) {
				Destroy(_cardDetail.gameObject);
				_cardDetail = null;
			}
		}

		/// <summary>
		/// Only closes the dialog; resources are released in OnDestroy.
		/// </summary>
		public void Close() {
			_dialog.Close();
		}
	}
}

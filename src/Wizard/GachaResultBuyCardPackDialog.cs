/*
 * Opens the pack result dialog and hosts a GachaResultBuyCardPack view inside it. Create builds
 * and styles the dialog, instantiates the view, runs Init and then starts ViewCardList on page 1.
 * When closing starts, it stops paging and takes the view's list of loaded asset paths. After the
 * dialog closes, it waits for the card manager, destroys the card objects it lists, and releases
 * every collected path as one group.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Wizard
{
	public class GachaResultBuyCardPackDialog : MonoBehaviour
	{
		//--------------------------------
		// define
		//--------------------------------
		private const int PANEL_DEPTH_RESULT_DIALOG = 500;
		private const int PANEL_ORDER_RESULT_DIALOG = 2;

		//--------------------------------
		// private variables
		//--------------------------------
		[SerializeField] private GachaResultBuyCardPack _prefabGachaResultBuyCardPack;
		/// <summary>
		/// The view instance created by Create; IsLoading reads from it, so it needs Create to have
		/// run first.
		/// </summary>
		private GachaResultBuyCardPack _objGachaResultBuyCardPack;
		private List<string> _loadedAssetPathListResultDialog;

		public DialogBase Dialog { get; private set; }
		public bool IsLoading { get { return _objGachaResultBuyCardPack.IsLoading; } }
		/// <summary>
		/// Setting this before Create does nothing.
		/// </summary>
		public bool IsFlickEnable { set { if (_objGachaResultBuyCardPack != null) { _objGachaResultBuyCardPack.IsFlickEnable = value; } } }

		public void Create(PackOpenDetail packOpenData, CardDetailUI cardDetailDialog)
		{
			Dialog = UIManager.GetInstance().CreateDialogClose(false, false);

			// stencil描画対応のため,レイヤーをMyPageに変更
			Dialog.gameObject.layer = LayerMask.NameToLayer("MyPage");
			Dialog.SetBackViewLayer(LayerMask.NameToLayer("MyPage"));
			// The view's panel is given the same sorting order below, so it sorts with the dialog.
			Dialog.SetPanelSortingOrder(PANEL_ORDER_RESULT_DIALOG);
			Dialog.SetPanelDepth(PANEL_DEPTH_RESULT_DIALOG, false);
			Dialog.SetSize(DialogBase.Size.XL);
			Dialog.SetTitleLabel(Data.SystemText.Get("Shop_0010"));
			Dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			Dialog.OpenSe = Se.TYPE.NONE;

			Dialog.OnCloseStart = OnCloseStartResultDialog;
			Dialog.OnClose = OnCloseResultDialog;

			_objGachaResultBuyCardPack = Instantiate(_prefabGachaResultBuyCardPack);
			Dialog.SetObj(_objGachaResultBuyCardPack.gameObject);
			_objGachaResultBuyCardPack.GetComponent<UIPanel>().sortingOrder = PANEL_ORDER_RESULT_DIALOG;
			// Init must run before ViewCardList, because ViewCardList reads the pages that Init
			// builds.
			_objGachaResultBuyCardPack.Init(packOpenData.pack_list, cardDetailDialog);
			StartCoroutine(_objGachaResultBuyCardPack.ViewCardList(1));
		}

		public void AddOnCloseStart(System.Action onCloseStart)
		{
			// Adds to the handler that Create set, so both run; Create must be called first.
			Dialog.OnCloseStart += onCloseStart;
		}

		public void AddOnClose(System.Action onClose)
		{
			Dialog.OnClose += onClose;
		}

		private void OnCloseStartResultDialog()
		{
			_objGachaResultBuyCardPack.IsDialogCloseStart = true;
			// Keeps the view's own list rather than a copy, so clearing it later also empties the
			// view's list.
			_loadedAssetPathListResultDialog = _objGachaResultBuyCardPack._loadedAssetPathList;
		}

		private void OnCloseResultDialog()
		{
			StartCoroutine(RemoveResultDialogResources());
		}

		IEnumerator RemoveResultDialogResources()
		{
			var cardManager = UIManager.GetInstance().getUIBase_CardManager();
			// Waits for any card load still running, so its objects and paths are included in the
			// cleanup.
			while (!cardManager.getCreateEndFlag() || !cardManager.isAssetAllReady)
			{
				yield return null;
			}

			var cardObjs = UIManager.GetInstance().getCardList2DObjs();
			if (0 < cardObjs.Count)
			{
				cardObjs.ForEach(g =>
				{
					Destroy(g.CardObj);
				});
			}

			// Paths recorded after the view handed over its list are moved into it before the
			// release.
			if (0 < Cute.Toolbox.ResourcesManager.CardListAssetPathList.Count)
			{
				_loadedAssetPathListResultDialog.AddRange(Cute.Toolbox.ResourcesManager.CardListAssetPathList);
				Cute.Toolbox.ResourcesManager.CardListAssetPathList.Clear();
			}
			Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadedAssetPathListResultDialog);
			_loadedAssetPathListResultDialog.Clear();
		}
	}
}

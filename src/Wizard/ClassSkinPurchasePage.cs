using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.SkinPurchase;

namespace Wizard
{
	/// <summary>
	/// The leader skin shop (the Shop page's leader skin button), beside the sleeve page: the skins
	/// of the series on sale (leader_skin/products), a plate each with its name; a plate opens the
	/// skin's detail (ClassSkinDetailWindow), the series button the whole series'. Skins are sold
	/// for crystals: without enough the shortage popup shows, else the confirmation buys them
	/// (leader_skin/buy, leader_skin/buy_set) and the skins held are read again (LeaderSkinInfoTask).
	/// </summary>
	public class ClassSkinPurchasePage : BaseShopPurchasePage
	{
		[SerializeField] private ClassSkinDetailWindow _PrefabDialogSkinDetail;
		[SerializeField] private PurchaseConfirm _PrefabDialogPurchaseConfirm;
		[SerializeField] private UIButton _seriesButton;

		private SkinSeriesPurchaseInfo _series;
		private readonly List<string> _loadedVoiceList = new List<string>();
		private DialogBase _dialogProductDetail;

		public override void onFirstStart()
		{
			CreateTopBar(Data.SystemText.Get("Dia_BuySkin_001_Title"), () => MyPageMenu.Instance.GoToShopSupply());
			_seriesButton.onClick.Add(new EventDelegate(() => OpenDetail(null)));
			base.onFirstStart();
		}

		protected override void onOpen()
		{
			base.onOpen();
			LoadProducts(() => UIManager.GetInstance().OnReadyViewScene(true));
		}

		// Asks for the skins on sale and lists the first series'.
		private void LoadProducts(Action onLoaded)
		{
			SkinPurchaseInfoTask task = new SkinPurchaseInfoTask();
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, code =>
			{
				_series = task.SeriesList.FirstOrDefault();
				_labelSeriesDescription.text = _series != null ? _series.saleInfo.name : string.Empty;
				ResetProductListScroll(_series != null ? _series.productList.Count : 0);
				onLoaded.Call();
			}));
		}

		protected override void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
		{
			if (_series == null || realIndex < 0 || realIndex >= _series.productList.Count)
			{
				go.SetActive(false);
				return;
			}
			go.SetActive(true);
			SkinProductInfo product = _series.productList[realIndex];
			go.GetComponentInChildren<UILabel>().text = product.saleInfo.name;
			UIEventListener.Get(go).onClick = _ => OpenDetail(product);
		}

		// The detail of a skin (or, with null, of the whole series) with its buy button while any of it is not held.
		private void OpenDetail(SkinProductInfo product)
		{
			if (_dialogProductDetail != null || _series == null)
			{
				return;
			}
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			ShopCommonSaleInfo sale = product != null ? product.saleInfo : _series.saleInfo;
			bool canBuy = product != null ? !product.is_purchased : _series.productList.Any(p => !p.is_purchased);
			_dialogProductDetail = UIManager.GetInstance().CreateDialogClose(false, false);
			_dialogProductDetail.SetSize(DialogBase.Size.M);
			_dialogProductDetail.SetTitleLabel(Data.SystemText.Get("Dia_BuySkin_003_Title"));
			_dialogProductDetail.SetButtonLayout(canBuy ? DialogBase.ButtonLayout.BlueBtn_CancelBtn : DialogBase.ButtonLayout.CloseBtn);
			if (canBuy)
			{
				_dialogProductDetail.SetButtonText(Data.SystemText.Get("Shop_0038"));
			}
			ClassSkinDetailWindow window = Instantiate(_PrefabDialogSkinDetail).GetComponent<ClassSkinDetailWindow>();
			_dialogProductDetail.SetObj(window.gameObject);
			if (product != null)
			{
				window.SetSingleData(product, _loadedVoiceList);
			}
			else
			{
				window.SetMultiData(_series);
			}
			_dialogProductDetail.onPushButton1 = () => Purchase(product, sale);
		}

		private void Purchase(SkinProductInfo product, ShopCommonSaleInfo sale)
		{
			if (ShopCommonUtility.IsHaveEnoughCost(sale, ShopCommonUtility.SalesType.crystal, () => ShopCommonUtility.CreateCrystalShortagePopup()))
			{
				ShopCommonUtility.CreatePurchaseConfirmPopup(sale, ShopCommonUtility.SalesType.crystal, _PrefabDialogPurchaseConfirm, () => Buy(product, sale))
					.SetTitleLabel(Data.SystemText.Get("Dia_BuySkin_001_Title"));
			}
		}

		private void Buy(SkinProductInfo product, ShopCommonSaleInfo sale)
		{
			SkinBuyTask task = new SkinBuyTask(product == null);
			task.SetParameter(_series.series_id, product != null ? product.product_id : 0);
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, code =>
			{
				MyPageMenu.Instance.UpdateCrystalCount();
				ShopCommonUtility.CreatePurchaseSuccess(sale.name);
				LeaderSkinInfoTask skins = new LeaderSkinInfoTask();
				skins.SetParameter();
				StartCoroutine(Cute.Toolbox.NetworkManager.Connect(skins, skinsCode => LoadProducts(null)));
			}));
		}
	}
}

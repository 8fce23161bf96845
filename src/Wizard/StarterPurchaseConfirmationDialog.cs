 /*
  * Fills the final confirmation dialog for a starter pack with its price, the chosen class and
  * before/after holdings, and wires the blue button to the purchase callback. That call passes a
  * count of 10 and the selected class id cast to ClanType. Free packs show daily free-use counts
  * instead of the crystal layout. Init switches off the legal-text button, sale-time label, law
  * line and scrollbar at its end, after the earlier setup of those elements.
  */
 using UnityEngine;
 using System;
 using Cute;
 using Wizard;
 // using GachaUI = Wizard.GachaUI;  (GachaUI is a global class; the alias was not used)

namespace Wizard
{
	public class StarterPurchaseConfirmationDialog : MonoBehaviour
	{
		[SerializeField]
		private UILabel _packPriceLabel;
		[SerializeField]
		private UILabel _packConfirmLabel;
		[SerializeField]
		private UILabel _currentClassLabel;
		[SerializeField]
		private UILabel _labelAfterItemUnit;
		[SerializeField]
		private UILabel _cautionLabel;

		[SerializeField]
		private UILabel _haveCrystalBefore;
		[SerializeField]
		private UILabel _haveCrystalAfter;

		[SerializeField]
		private UILabel _freePackBeforeCountLabel;
		[SerializeField]
		private UILabel _freePackAfterCountLabel;

		[SerializeField]
		private UIButton _jpnLawButton;

		[SerializeField] 
		private UILabel _saleTimeLabel;
		[SerializeField]
		private UISprite _jpaLawLine;

		[SerializeField] private GameObject _crystalLayoutRoot;
		[SerializeField] private UILabel _freePackTitleLabel;
		[SerializeField] private GameObject _freeBuyLayoutRoot;

		[SerializeField] private CenteringUIWidget _freeCountCenter;
		[SerializeField] private UITable _freeCountTable;

		[SerializeField] private UIScrollBar _scrollBar;
		[SerializeField] private UIScrollView _scrollView;

		public void Init(DialogBase inDialog, int selectedClassId, PackConfig packConfig, PackChildGachaInfo info, System.Action<PackConfig, PackChildGachaInfo,int,int[],CardBasePrm.ClanType,int?> onPurchase)
		{
			inDialog.SetSize(DialogBase.Size.M);
			inDialog.SetTitleLabel(packConfig.Title);
			inDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			SetTextAndLabels(inDialog, selectedClassId, packConfig, info);
			inDialog.onPushButton1 = () =>
			{
				// The count of 10 matches the ten-times cost shown by SetTextAndLabels.
				Cute.EventExtension.Call(onPurchase, packConfig, info, 10, null, (CardBasePrm.ClanType)selectedClassId, null);
			};
			inDialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE_TRANS;

			// Plays a button sound and opens the legal text web view.
			this._jpnLawButton.onClick.Add(new EventDelegate(()=>{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
				// 特商法
				UIManager.GetInstance().WebViewHelper.OpenWebView(WebViewHelper.WebViewType.LEGALTEXT);
			}));
			this._jpaLawLine.gameObject.SetActive(true);
			if (packConfig.ExpirtyInfo.IsEnableText)
			{
				_saleTimeLabel.text = packConfig.ExpirtyInfo.GetText();
			}
			else
			{
				_saleTimeLabel.gameObject.SetActive(false);
			}
			this._crystalLayoutRoot.SetActive(!info.IsFreePack);
			this._freeBuyLayoutRoot.SetActive(info.IsFreePack);

			// 今日の無料購入可能回数
			if (info.IsFreePack)
			{
				// Daily free uses are the available count divided by the per-purchase pack count,
				// e.g. 20 / 10 shows 2 now and 1 after buying.
				int dailyCount = info.AvailableCount/info.PackCountBuyPer;
				this._freePackBeforeCountLabel.text =  dailyCount.ToString();
				this._freePackAfterCountLabel.text  =  (dailyCount-1).ToString();
				this._freePackTitleLabel.text       =  Data.SystemText.Get("Shop_0224");
				// The title is processed first, so the table and centering repositions below see
				// its updated size.
				this._freePackTitleLabel.ProcessText();
				this._freeCountTable.Reposition();
				this._freeCountCenter.Reposition();
			}
			
			// These lines run last, so they hide these elements whatever the branches above set.
			this._jpnLawButton.gameObject.SetActive(false);
			this._saleTimeLabel.gameObject.SetActive(false);
			this._jpaLawLine.gameObject.SetActive(false);
			this._scrollBar.gameObject.SetActive(false);
			this._scrollView.enabled = false;
		}

		private void SetTextAndLabels(DialogBase inDialog, int selectedClassId, PackConfig packConfig, PackChildGachaInfo info)
		{
			// The price is ten times the per-pack cost, e.g. 300 becomes 3000.
			int costAll = 10 * info.Cost;
			inDialog.SetButtonText(Data.SystemText.Get("Shop_0082"));
			string className = GameMgr.GetIns().GetDataMgr().GetClanNameByKey(selectedClassId);
			this._packPriceLabel.text = Data.SystemText.Get("Shop_0241", new string[]{costAll.ToString()});
			this._packConfirmLabel.text = Data.SystemText.Get("Shop_0242", new string[]{packConfig.Title});
			this._currentClassLabel.text = Data.SystemText.Get("Shop_0243", new string[]{className});
			this._cautionLabel.text = Data.SystemText.Get("Shop_0244", new string[]{className});
			this._labelAfterItemUnit.text = Data.SystemText.Get("Card_0100");

			int crystalCount = PlayerStaticData.UserCrystalCount;
			// Crystals left after buying; this is negative when holdings are below the price, e.g.
			// 2000 - 3000 = -1000.
			int numLackCrystal = crystalCount - (10 * info.Cost);
			_haveCrystalBefore.text = crystalCount.ToString();
			_haveCrystalAfter.text  = numLackCrystal.ToString();

		}
	}
}

/*
 * Shows the popup for choosing how many draws of a gacha pack to buy with tickets, rupies or
 * crystals, on top of SelectBuyNumPopupBase's counter logic. Init first stores the per-draw cost
 * and the buyable limit. It then styles the popup for the payment type, builds the two-line pack
 * heading and draws the count, so UpdateBuyNumDisplays already sees valid numbers. Plus and minus
 * are wired to press events for hold-repeat, while Max and Purchase use clicks. Purchase hands the
 * chosen count to the caller's callback.
 */
using System;
using Cute;
using static Wizard.Data;
using UnityEngine;

namespace Wizard
{
	// クリスタル、チケットのガチャを引く数選択ポップアップ.
	public class GachaSelectBuyNumPopup : SelectBuyNumPopupBase
	{
		/// <summary>
		/// Text id for the purchase button's count label, which the base class fills with the
		/// current draw count.
		/// </summary>
		protected override string _labelBuyNumPurchaseBtnTextId { get { return "Shop_0046"; } }

		/// <summary>
		/// Applied only in Init, when the pack category is LeaderSkinPack.
		/// </summary>
		private const int LEADER_SKIN_PACK_WIDTH = 818;
		
		/// <summary>
		/// ableBuyNum is the upper bound for the count. The count starts at 1, so with a limit
		/// below 1 the popup still shows 1, with Plus, Minus and Max all disabled.
		/// </summary>
		public void Init( DialogBase dialog, PackConfig packConfig,PackChildGachaInfo info, int ableBuyNum, System.Action<PackConfig, PackChildGachaInfo, int> OnClickPurchase )
		{
			this._dialog				= dialog;
			this._gachaCostPerPack 		= info.Cost;
			this._ableBuyNum			= ableBuyNum;
			
			this.InitBuyMeansDisplasys(packConfig,info);

			this._PackLogo.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject( packConfig.GetPackTitleLogoTexturePath() ) as Texture;

			// Count-limited prereleases show current and limit counts on the second heading line,
			// e.g. 3 and 10 fill Shop_0202's two slots. Every other pack gets the fixed Shop_0048
			// line.
			if (packConfig.IsPrerelease && packConfig.PrereleasePurchaseInfo.IsCountLimitedPrerelease)
			{
				int curCount = packConfig.PrereleasePurchaseInfo.CurrentCount;
				int limitCount = packConfig.PrereleasePurchaseInfo.LimitCount;

				// ルピー、チケットの場合は所持数を取得
				GachaUI.CardPackType packType = info.PackType;
				// Ticket and rupy pack types read their own pair of counters instead of the
				// general ones.
				if (packType == GachaUI.CardPackType.TICKET ||
				    packType == GachaUI.CardPackType.RUPY ||
				    packType == GachaUI.CardPackType.TICKET_MULTI ||
				    packType == GachaUI.CardPackType.RUPY_MULTI)
				{
					curCount = packConfig.PrereleasePurchaseInfo.TicketRupyCountCurrent;
					limitCount = packConfig.PrereleasePurchaseInfo.TicketRupyCountLimit;
				}

				this._buyPackLabel.text = Data.SystemText.Get("Shop_0047", new string[] {packConfig.Title}) + "\n" +
					Data.SystemText.Get("Shop_0202", new string[] {curCount.ToString(), limitCount.ToString()});
			}
			else
			{
				this._buyPackLabel.text = Data.SystemText.Get("Shop_0047", new string[] {packConfig.Title}) + "\n" + Data.SystemText.Get("Shop_0048");
			}
			
			// レジェパのポップアップはパック名のラベルが長くなるためオーバーフローするのでラベルサイズを自動で拡大する.
			// (Shop_0096とかが長すぎて入らない)
			if (packConfig.Category == PackCategory.LeaderSkinPack)
			{
				_buyPackLabel.width = LEADER_SKIN_PACK_WIDTH;
			}
			
			// ガチャを引く個数の表示.
			this.UpdateBuyNumDisplays();
			
			// ボタン情報をセット.
			UIEventListener.Get(this._buttonPlus.gameObject).onPress = OnPressToPlusBtn;
			UIEventListener.Get(this._buttonMinus.gameObject).onPress = OnPressToMinusBtn;
			// Plus and minus above use press events so the base class can repeat while they are
			// held. The purchase lambda captures this call's packConfig, info and callback.
			UIEventListener.Get(this._buttonMax.gameObject).onClick = (g => OnBtnMax());
			UIEventListener.Get(this._buttonPurchase.gameObject).onClick = (g => OnBtnPurchase(OnClickPurchase, packConfig, info)); 
		}

		// ガチャを何で引くかによってボタン等の表示状態を切り替える.
		private void InitBuyMeansDisplasys( PackConfig packConfig, PackChildGachaInfo gachaInfo)
		{
			// とりあえず全表示が消しておく.
			this._iconTicket.gameObject.SetActive(false);
			this._iconRupy.gameObject.SetActive(false);
			this._iconCrystal.gameObject.SetActive(false);

			SystemText systemText = Data.SystemText;

			// Only the four cases below are handled. Any other pack type leaves all three icons
			// hidden and the button sprites and labels as they were.
			switch ( gachaInfo.PackType )
			{
			// チケットでガチャを引く場合.
			case GachaUI.CardPackType.TICKET_MULTI:
				this._buttonPurchase.normalSprite	= BUY_BTN_OFF_TICKET_SPRITE;
				this._buttonPurchase.pressedSprite	= BUY_BTN_ON_TICKET_SPRITE;
				this._labelCostNamePurchaseBtn.text	= systemText.Get("Shop_0060");
					
				this._labelHaveItemName.text	= systemText.Get("Shop_0063");
				// Ticket holdings come from the gacha info, while the rupy and crystal cases read
				// holdings from PlayerStaticData.
				this._labelHaveNumItems.text	= gachaInfo.CostGoodsCount.ToString();
				this._labelCostPerPack.text		= systemText.Get("Shop_0057", new string[] {gachaInfo.Cost.ToString()});

				this._iconTicket.gameObject.SetActive(true);
				// Only the ticket case loads a per-pack icon texture; rupy and crystal show fixed
				// sprites.
				this._iconTicket.mainTexture =
					Cute.Toolbox.ResourcesManager.LoadObject( packConfig.GetPackIconTexturePath() ) as Texture;
				break;

			// ルピーでガチャを引く場合.
			case GachaUI.CardPackType.RUPY_MULTI:
				this._buttonPurchase.normalSprite	= BUY_BTN_OFF_RUPY_SPRITE;
				this._buttonPurchase.pressedSprite	= BUY_BTN_ON_RUPY_SPRITE;
				this._labelCostNamePurchaseBtn.text	= systemText.Get("Shop_0062");
					
				this._labelHaveItemName.text		= systemText.Get("Shop_0065");
				this._labelHaveNumItems.text		= PlayerStaticData.UserRupyCount.ToString();
				this._labelCostPerPack.text			= systemText.Get("Shop_0059", new string[] {gachaInfo.Cost.ToString()});

				this._iconRupy.gameObject.SetActive(true);
				break;

			// クリスタルでガチャを引く場合.
			case GachaUI.CardPackType.CRYSTAL_MULTI:
				this._buttonPurchase.normalSprite	= BUY_BTN_OFF_CRYSTAL_SPRITE;
				this._buttonPurchase.pressedSprite	= BUY_BTN_ON_CRYSTAL_SPRITE;
				this._labelCostNamePurchaseBtn.text	= systemText.Get("Shop_0061");
				
				this._labelHaveItemName.text		= systemText.Get("Shop_0064");
				this._labelHaveNumItems.text		= PlayerStaticData.UserCrystalCount.ToString();
				this._labelCostPerPack.text			= systemText.Get("Shop_0058", new string[] {gachaInfo.Cost.ToString()});

				this._iconCrystal.gameObject.SetActive(true);
				break;
			// スペシャルクリスタルの場合
			case GachaUI.CardPackType.CRYSTAL_SPECIAL:
				this._buttonPurchase.normalSprite	= BUY_BTN_OFF_CRYSTAL_SPRITE;
				this._buttonPurchase.pressedSprite	= BUY_BTN_ON_CRYSTAL_SPRITE;
				this._labelCostNamePurchaseBtn.text	= systemText.Get("Shop_0061");
				
				this._labelHaveItemName.text		= systemText.Get("Shop_0064");
				this._labelHaveNumItems.text		= PlayerStaticData.UserCrystalCount.ToString();
				// Identical to the crystal case except for the per-pack cost text id.
				this._labelCostPerPack.text			= systemText.Get("Shop_0112", new string[] { gachaInfo.Cost.ToString() });
				
				this._iconCrystal.gameObject.SetActive(true);
				break;
			}
		}
		// チュートリアルで購入ボタンにガイドを表示する
		public void SetTutorialGuide()
		{
			// チュートリアル演出のひし形
			MyPageMenu.Instance.SetGuideEffect(this._buttonPurchase.transform, new Vector3(-80.0f, 0.0f), -90.0f);
		}
	}
}

/*
 * Shows one entry of the global item purchase list on a plate: thumbnail, name, cost text with a
 * currency icon, remaining stock, and a buy button that is enabled only when stock and the
 * player's holdings allow it. SetData remembers the list index, so UpdatePlate can later redraw
 * from the same slot and pick up changed values such as stock. Pressing the button plays a sound
 * and hands the shown entry to the assigned callback.
 */
using System;
using UnityEngine;
using Cute;

namespace Wizard
{
	using Wizard.Scripts.Network.Data;
	using Wizard.Scripts.Network.Data.TaskData;
	using Wizard.Scripts.Network.Data.TaskData.ItemPurchase;
	
	/// <summary>
	/// アイテム購入画面のアイテムプレート
	/// </summary>
	public class ItemPurchasePlate : MonoBehaviour
	{
		/// <summary>
		/// サムネイル画像
		/// </summary>
		[SerializeField]
		private UITexture _textureThumbnail;
		
		/// <summary>
		/// アイテム名
		/// </summary>
		[SerializeField]
		private UILabel _labelItemName;
		
		/// <summary>
		/// 購入コスト名
		/// </summary>
		[SerializeField]
		private UILabel _labelCostName;
		
		/// <summary>
		/// 在庫数
		/// </summary>
		[SerializeField]
		private UILabel _labelStockNum;

		/// <summary>
		/// 購入ボタン
		/// </summary>
		[SerializeField]
		private UIButton _btnBuyItem;
		
		/// <summary>
		/// アイテム効果アイコン
		/// </summary>
		[SerializeField]
		private UISprite _useItemIconSprite;
		
		/// <summary>
		/// アイテム情報
		/// </summary>
		private ItemPurchaseData _itemData;
		
		/// <summary>
		/// アイテム購入ボタンのコールバック
		/// </summary>
		public Action<ItemPurchaseData> _buyBtnCallBack;

		
		/// <summary>
		/// データのインデックス
		/// </summary>
		private int _dataIndex;
		
		/// <summary>
		/// The index must be valid for Data.ItemPurchaseInfo.itemPurchaseList, and it is kept so
		/// UpdatePlate reads the same slot again.
		/// </summary>
		public void SetData(int dataIndex)
		{
			_dataIndex = dataIndex;
			UpdateDisplay(Data.ItemPurchaseInfo.itemPurchaseList[dataIndex]);
		}

		public void UpdatePlate()
		{
			UpdateDisplay(Data.ItemPurchaseInfo.itemPurchaseList[_dataIndex]);
		}
		
		/// <summary>
		/// 購入プレートの表示を更新処理
		/// </summary>
		private void UpdateDisplay(ItemPurchaseData data)
		{
			_itemData = data;
			
			_textureThumbnail.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(data.textureName, Cute.ResourcesManager.AssetLoadPathType.Item, true), true, false) as Texture;
			
			_labelItemName.text = data.purchase_name;
			
			string item_num = "";
			string typeName = "";
			// GetRewardNames fills the amount text and the type name from the cost's type, id and
			// count, and both then go into the cost label's format text.
			ShopCommonUtility.GetRewardNames((int)data.require_item_type,data.RequireUserGoodsId, data.require_item_num, out item_num, out typeName);
			_labelCostName.text = Data.SystemText.Get("Shop_0129", item_num, typeName);
			_useItemIconSprite.gameObject.SetActive(true);
			// Only two cost kinds get an icon; for any other currency the icon object is hidden.
			if(data.require_item_type == UserGoods.Type.RedEther)
			{
				_useItemIconSprite.spriteName = "icon_liquid_s";
			}
			else if(data.require_item_type == UserGoods.Type.Item && data.RequireUserGoodsId == 1001L)
			{
				_useItemIconSprite.spriteName = "icon_orb_piece_s";
			}
			else
			{
				_useItemIconSprite.gameObject.SetActive(false);
			}
			
			// 要素4: 在庫数
			if (data.isMonthryReset)
			{
				_labelStockNum.text = Data.SystemText.Get("Shop_0130", data.rest.ToString());
			}
			else
			{
				_labelStockNum.text = Data.SystemText.Get("Shop_0131", data.rest.ToString());
			}
			
			// Example: with rest 2 and a cost of 100, holding 80 gives a grey, disabled button,
			// and holding 100 or more enables it; rest 0 disables it whatever is held.
			int have =PlayerStaticData.GetHaveUserGoods(_itemData.require_item_type,_itemData.RequireUserGoodsId);
			if (_itemData.rest > 0 && have >= _itemData.require_item_num)
			{
				UIManager.SetObjectToGrey(_btnBuyItem.gameObject, false);
				_btnBuyItem.isEnabled = true;
			}
			else
			{
				UIManager.SetObjectToGrey(_btnBuyItem.gameObject, true);
				_btnBuyItem.isEnabled = false;
			}
			
		}
		
		public void OnPushBuyButton()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			_buyBtnCallBack?.Call(_itemData);
		}
	}
}

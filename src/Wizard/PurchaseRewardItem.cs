/*
 * Fills one purchase-reward cell. It sets the purchase label, hides every layout in _objLayouts,
 * and then shows one layout chosen by the number and types of the rewards. One reward of type
 * card, sleeve, emblem, item or degree gets its own layout. Two rewards are shown as a sleeve plus
 * an emblem, or as two emblems. More than two are shown as one sleeve plus two to four emblems,
 * and any other mix leaves every layout hidden. Sleeve and emblem layouts get a collider and a
 * click handler that opens a detail dialog, and SetScale counter-scales the labels.
 */
using UnityEngine;
using System.Collections.Generic;
using Cute;
using UIAnchor = ReflectUIAnchor;
using System.Linq;

namespace Wizard
{

public class PurchaseRewardItem : MonoBehaviour
{
	[SerializeField] UILabel _labelPurchaseNth = null;

	[SerializeField] GameObject _objCardLayout = null;
	[SerializeField] GameObject _objCardRoot = null;

	[SerializeField] GameObject _objSleeveLayout = null;
	[SerializeField] UITexture _textureSleeve = null;

	[SerializeField] GameObject _degreeLayout = null;
	[SerializeField] UITexture _degreeTexture = null;

	[SerializeField] GameObject _objEmblemLayout = null;
	[SerializeField] UITexture _textureEmblem = null;

	[SerializeField] GameObject _objTwoEmblemsLayout = null;
	[SerializeField] UITexture[] _textureTwoEmblems = null;

	[SerializeField] GameObject _objComboSleeveEmblemLayout = null;
	[SerializeField] UITexture _textureComboSleeve = null;
	[SerializeField] UITexture _textureComboEmblem = null;

	[SerializeField] GameObject _objComboMultiEmblemsParent = null;
	[SerializeField] UITexture[] _textureComboMultiEmblems = null;

	[SerializeField] GameObject _objItemLayout = null;
	[SerializeField] UITexture _textureItem = null;
	[SerializeField] UILabel _labelAcquired = null;

	[SerializeField] UISprite _spriteAcquiredCardMask = null;
	[SerializeField] GameObject _objItemNum = null;
	[SerializeField] UILabel _labelItemNum = null;

	/// <summary>
	/// Each entry is deactivated at the start of SetUserGoods before one layout is switched back
	/// on.
	/// </summary>
	[SerializeField] GameObject[] _objLayouts = null;

	/// <summary>
	/// Size and center of the BoxCollider that SetRewardDetailDialog adds to a clickable sleeve or
	/// emblem layout.
	/// </summary>
	[SerializeField] Vector3 _sleeveAndEmblemColliderSize = new Vector3(200, 200, 0);
	[SerializeField] Vector3 _sleeveAndEmblemColliderCenter = new Vector3(0, 0, 0);

	/// <summary>
	/// Assigned as the card object's world rotation in SetCardLayout.
	/// </summary>
	readonly Quaternion CARDOBJECT_ROTATION_QUATERNION = new Quaternion(0, 0, 0, 0);

	const string PATH_REWARD_DETAIL_NORMAL = "UI/layoutParts/Dialog/DialogSleeveDetail";
	const string PATH_REWARD_DETAIL_LARGE = "UI/layoutParts/Dialog/DialogSleeveDetailLarge";

	// ダイアログのタイトルを上書きする
	public string DetailDialogTitleOverride { get; set; } = null;

	/// <summary>
	/// Loads the normal or large detail prefab from Resources on every call, instantiates it and
	/// returns its CardSleeveDetailWindow component.
	/// </summary>
	static CardSleeveDetailWindow InstantiateDetailPrefab(bool useLargeDetailDialog)
	{
		return (Instantiate(UnityEngine.Resources.Load(useLargeDetailDialog ? PATH_REWARD_DETAIL_LARGE : PATH_REWARD_DETAIL_NORMAL)) as GameObject).GetComponent<CardSleeveDetailWindow>();
	}

	/// <summary>
	/// cardObj is used only for a single card reward, isEnableItemNumber only for a single item,
	/// and isPaging selects which detail dialog a click opens.
	/// </summary>
	public void SetUserGoods(PurchaseRewardInfo purchaseReward, bool useLargeDetailDialog, GameObject cardObj, bool isPaging, bool isEnableItemNumber)
	{
		SetPurchaseNthLabel(purchaseReward.PurchaseNthText);

		// 前もって表示オブジェクトをOFFにしておく
		foreach(var obj in _objLayouts)
		{
			obj.SetActive(false);
		}

		List<ShopCommonRewardInfo> rewardInfoList = purchaseReward.RewardInfoList;
		if (rewardInfoList.Count == 1)
		{
			var rewardCardInfo = rewardInfoList[0];

			switch ((UserGoods.Type)rewardCardInfo.Type)
			{
				case UserGoods.Type.Card:
					SetCardLayout(rewardCardInfo, cardObj);
					ItemNumVisible(true);
					SetItemNum(rewardCardInfo);
					// When acquired, the card gets its mask and its collider is enabled; when not
					// acquired, neither is changed here.
					SetAcquired(_objCardLayout, purchaseReward.IsGet);
					if (purchaseReward.IsGet)
					{
						_spriteAcquiredCardMask.gameObject.SetActive(true);
						cardObj.GetComponent<BoxCollider>().enabled = true;
					}
					_objCardLayout.gameObject.SetActive(true);
					break;
				case UserGoods.Type.Sleeve:
					SetTexture(rewardCardInfo, _textureSleeve);
					ItemNumVisible(false);
					SetAcquired(_objSleeveLayout, purchaseReward.IsGet);
					_objSleeveLayout.gameObject.SetActive(true);
					SetRewardDetailDialog(_objSleeveLayout, rewardInfoList, useLargeDetailDialog, isPaging);
					break;
				case UserGoods.Type.Emblem:
					SetTexture(rewardCardInfo, _textureEmblem);
					ItemNumVisible(false);
					SetAcquired(_objEmblemLayout, purchaseReward.IsGet);
					_objEmblemLayout.gameObject.SetActive(true);
					SetRewardDetailDialog(_objEmblemLayout, rewardInfoList, useLargeDetailDialog, isPaging);
					break;
				case UserGoods.Type.Item:
					SetTexture(rewardCardInfo, _textureItem);
					// The count label is set even when hidden; only its visibility depends on
					// isEnableItemNumber.
					ItemNumVisible(isEnableItemNumber);
					SetItemNum(rewardCardInfo);
					SetAcquired(_objItemLayout, purchaseReward.IsGet);
					_objItemLayout.gameObject.SetActive(true);
					break;
				// Degree rewards get no collider or detail dialog.
				case UserGoods.Type.Degree:
					SetTexture(rewardCardInfo, _degreeTexture);
					ItemNumVisible(false);
					SetAcquired(_degreeLayout, purchaseReward.IsGet);
					_degreeLayout.gameObject.SetActive(true);
					break;
			}
		}
		else if(rewardInfoList.Count == 2)
		{
			var rewardSleeveList = rewardInfoList.Where(reward => reward.Type == (int)UserGoods.Type.Sleeve).ToList();
			var rewardEmblemList = rewardInfoList.Where(reward => reward.Type == (int)UserGoods.Type.Emblem).ToList();
			int sleeveCount = rewardSleeveList.Count;
			int emblemCount = rewardEmblemList.Count;

			// With exactly two rewards, only one sleeve plus one emblem or two emblems is shown; a
			// card plus an item, for example, leaves every layout hidden.
			if (emblemCount == 1 && sleeveCount == 1)
			{
				SetTexture(rewardSleeveList[0], _textureComboSleeve);
				SetTexture(rewardEmblemList[0], _textureComboEmblem);
				ItemNumVisible(false);
				SetAcquired(_objComboSleeveEmblemLayout, purchaseReward.IsGet);
				_objComboSleeveEmblemLayout.SetActive(true);
				SetRewardDetailDialog(_objComboSleeveEmblemLayout, rewardInfoList, useLargeDetailDialog, isPaging);
			}
			else if (emblemCount == 2 && sleeveCount == 0)
			{
				SetTexture(rewardEmblemList[0], _textureTwoEmblems[0]);
				SetTexture(rewardEmblemList[1], _textureTwoEmblems[1]);
				ItemNumVisible(false);
				SetAcquired(_objTwoEmblemsLayout, purchaseReward.IsGet);
				_objTwoEmblemsLayout.SetActive(true);
				SetRewardDetailDialog(_objTwoEmblemsLayout, rewardInfoList, useLargeDetailDialog, isPaging);
			}
		}
		else if(rewardInfoList.Count > 2)
		{
			var rewardSleeveList = rewardInfoList.Where(reward => reward.Type == (int)UserGoods.Type.Sleeve).ToList();
			var rewardEmblemList = rewardInfoList.Where(reward => reward.Type == (int)UserGoods.Type.Emblem).ToList();
			int sleeveCount = rewardSleeveList.Count;
			int emblemCount = rewardEmblemList.Count;
			// Counts rewards that are neither sleeve nor emblem, so any such reward rejects the
			// multi-emblem layout.
			int otherCount = rewardInfoList.Count - sleeveCount - emblemCount;

			//スリーブ一個エンブレム２から４個
			if (sleeveCount == 1 && emblemCount >= 2 && emblemCount <= 4 && otherCount == 0)
			{
				SetTexture(rewardSleeveList[0], _textureComboSleeve);
				// Slots past the last emblem are hidden: with 4 slots and 3 emblems, slots 0 to 2
				// get textures and slot 3 is turned off.
				for (int i = 0; i < _textureComboMultiEmblems.Length; i++)
				{
					if (i > emblemCount - 1)
					{
						_textureComboMultiEmblems[i].gameObject.SetActive(false);
					}
					else
					{
						SetTexture(rewardEmblemList[i], _textureComboMultiEmblems[i]);
						_textureComboMultiEmblems[i].gameObject.SetActive(true);
					}
				}
				ItemNumVisible(false);
				SetAcquired(_objComboSleeveEmblemLayout, purchaseReward.IsGet);
				_objComboSleeveEmblemLayout.gameObject.SetActive(true);
				_objComboMultiEmblemsParent.SetActive(true);
				// Reuses the sleeve-and-emblem layout from the two-reward case but hides its
				// single emblem texture in favour of the multi-emblem slots.
				_textureComboEmblem.gameObject.SetActive(false);
				SetRewardDetailDialog(_objComboSleeveEmblemLayout, rewardInfoList, useLargeDetailDialog, isPaging);
			}
		}

	}

	void SetPurchaseNthLabel(string purchaseNthText)
	{
		_labelPurchaseNth.SetWrapText(purchaseNthText);
	}

	void SetCardLayout(ShopCommonRewardInfo rewardCardInfo, GameObject cardObj)
	{
		// オブジェクトを配置
		cardObj.transform.parent = _objCardRoot.transform;
		cardObj.transform.localPosition = Vector3.zero;
		cardObj.transform.localScale = Vector3.one;
		cardObj.transform.rotation = CARDOBJECT_ROTATION_QUATERNION;
		cardObj.SetActive(true);
	}

	void SetTexture(ShopCommonRewardInfo rewardInfo, UITexture uiTexture)
	{
		string texturePath = string.Empty;
		// Replaced only in the Sleeve case, and read later only for sleeves.
		long sleeveId = 3000011;
		switch ((UserGoods.Type)rewardInfo.Type)
		{
			case UserGoods.Type.Sleeve:
				// The resolved sleeve id is used both for the texture path and for the master
				// lookup further down.
				sleeveId = Toolbox.ResourcesManager.GetExistingSleeveId(rewardInfo.UserGoodsId);
				texturePath = Toolbox.ResourcesManager.GetAssetTypePath(sleeveId.ToString(), ResourcesManager.AssetLoadPathType.SleeveTexture);
				break;
			case UserGoods.Type.Emblem:
				texturePath = Toolbox.ResourcesManager.GetAssetTypePath(rewardInfo.UserGoodsId.ToString(), ResourcesManager.AssetLoadPathType.Emblem_M);
				break;
			case UserGoods.Type.Item:
				Item data = Data.Master.ItemList.Find(item => item.UserGoodsId == rewardInfo.UserGoodsId);
				// An item missing from the master list returns early, leaving the texture as it
				// was.
				if (data == null)
				{
					return;
				}
				texturePath = Toolbox.ResourcesManager.GetAssetTypePath(data.thumbnail, ResourcesManager.AssetLoadPathType.Item);
				break;
			case UserGoods.Type.Degree:
				// Degrees use a fixed image name built with 0, whatever the goods id, and load
				// through the Item path type.
				texturePath = Toolbox.ResourcesManager.GetAssetTypePath(UserGoods.GetUserGoodsImageName(UserGoods.Type.Degree, 0), ResourcesManager.AssetLoadPathType.Item);
				break;
			// Cards and unknown types return without touching the texture.
			case UserGoods.Type.Card:
				return;
			default:
				return;
		}

		var texture = Toolbox.ResourcesManager.LoadObject<Texture>(texturePath);
		uiTexture.mainTexture = texture;
		uiTexture.material = null;
		if (rewardInfo.Type == (int)UserGoods.Type.Sleeve)
		{
			Sleeve sleeve = Data.Master.SleeveMgr.Get(sleeveId);
			// Premium sleeves are passed on to the card manager after the plain texture is set.
			if (sleeve.IsPremiumSleeve)
			{
				UIManager.GetInstance().getUIBase_CardManager().SetSleeveTexture(uiTexture, sleeve.sleeve_id);
			}
		}
	}

	void ItemNumVisible(bool visible)
	{
		_objItemNum.gameObject.SetActive(visible);
	}

	void SetItemNum(ShopCommonRewardInfo rewardInfo)
	{
		_labelItemNum.text = rewardInfo.Num.ToString();
	}

	/// <summary>
	/// Also called with false, which clears the grey state and hides the acquired label. The
	/// item-count object is greyed along with the layout.
	/// </summary>
	void SetAcquired(GameObject layout, bool isAcquired)
	{
		_labelAcquired.gameObject.SetActive(isAcquired);
		UIManager.SetObjectToGrey(layout, isAcquired, null, null);
		UIManager.SetObjectToGrey(_objItemNum, isAcquired, null, null);
	}

	private void SetRewardDetailDialog(GameObject root, List<ShopCommonRewardInfo> rewardList, bool useLargeDetailDialog, bool isPaging)
	{
		// onClick is assigned with "=", so it replaces any earlier handler on the same object. The
		// lambda captures the list and flags given here.
		BoxCollider collider = root.AddComponent<BoxCollider>();
		collider.size = _sleeveAndEmblemColliderSize;
		collider.center = _sleeveAndEmblemColliderCenter;
		UIEventListener.Get(root).onClick = (target) =>
		{
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
			dialog.SetSize(DialogBase.Size.M);

			dialog.SetTitleLabel(string.IsNullOrEmpty(DetailDialogTitleOverride) ? Data.SystemText.Get("Shop_0185") : DetailDialogTitleOverride);

			// Paging view: an OK button on the "Loading" layer, with the reward prefab added as a
			// child. Each reward is added before EndCreate is called.
			if (isPaging)
			{
				dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
				dialog.SetLayer("Loading");
				RewardBase rewardDialog = NGUITools.AddChild(dialog.gameObject, UIManager.GetInstance().GetRewardDialogPrefab().gameObject).GetComponent<RewardBase>();

				for (int i = 0; i < rewardList.Count; i++)
				{
					rewardDialog.AddReward(rewardList[i]);
				}
				rewardDialog.SetActiveRewardLabel(false);
				rewardDialog.EndCreate();
			}
			else
			{
				dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
				// Non-paging view: the detail window becomes the dialog content and receives the
				// whole reward list.
				CardSleeveDetailWindow rewardDialog = InstantiateDetailPrefab(useLargeDetailDialog);
				dialog.SetObj(rewardDialog.gameObject);
				rewardDialog.SetData(rewardList, string.Empty, null);
			}

		};
	}

	public void SetScale(float scale)
	{
		this.transform.localScale = new Vector3(scale, scale, 1);
		// Labels get the inverse scale so their net size stays 1, e.g. scale 0.5 gives them 2.
		// scale must be non-zero. For the item count, the inverse is applied to the label's
		// parent.
		Vector3 scaleAntiprism = new Vector3(1/scale, 1/scale, 1);
		_labelPurchaseNth.transform.localScale = scaleAntiprism;
		_labelItemNum.transform.parent.localScale = scaleAntiprism;
	}
}

}

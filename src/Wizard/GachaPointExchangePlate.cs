/*
 * Fills one scroll view plate for an exchangeable card: name label with optional prefixes, owned
 * counts, exchange button state, reward summary and received note. SetData and SetCardObject are
 * both called each time the scroll view fills a plate. Because plates are reused, every field,
 * including the button's click list, is reset on each call. SetCardObject moves a shared card
 * object onto the plate and sends the previously shown one back to the holding parent.
 */
namespace Wizard
{
	using Wizard.Scripts.Network.Data.TaskData.Arena;
	using Cute;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	public class GachaPointExchangePlate : MonoBehaviour 
	{
		private const string SPOT_CARD_NUM_FORMAT = "[fcd24a]+{0}[-]";
		[SerializeField] private GameObject _objCardRoot = null;
		[SerializeField] private UILabel _labelCardName = null;
		[SerializeField] private UILabel _labelCardPossessionNum = null;
		[SerializeField] private UILabel _labelCardPossessionNumNormal = null;
		[SerializeField] private UILabel _labelCardPossessionNumPremium = null;
		[SerializeField] private UIButton _btnExchangeCard = null;
		[SerializeField] private UILabel _labelReward = null;
		[SerializeField] private UILabel _labelOwnedReward = null;
		private readonly Quaternion CARDOBJECT_ROTATION_QUATERNION = new Quaternion (0f, 0f, 0f, 0f);
		private GameObject _cardObject = null;

		public void SetData(GachaPointExchangeInfo gachaPointInfo, Action<GachaPointExchangeInfo> onClickExchangButton, bool isExchangeable)
		{
			var labelCardNameText = gachaPointInfo.GetExchangeCardText();

			var hasSkin = gachaPointInfo.RewardList.Any(c => c.UserGoodsData.GoodsType == UserGoods.Type.Skin);
			if (hasSkin)
			{
				labelCardNameText = Data.SystemText.Get("Shop_0232") + " " + labelCardNameText;
			}

			if (gachaPointInfo.IsDisplayPrize)
			{
				// The prize prefix is added last, so when both apply it appears before the skin
				// prefix.
				labelCardNameText = Data.SystemText.Get("Shop_0235") + " " + labelCardNameText;
			}

			_labelCardName.text = labelCardNameText;

			DataMgr dataManager = GameMgr.GetIns().GetDataMgr();
			int normalCardId = gachaPointInfo.CardId;
			int normalCardNum = dataManager.GetPossessionCardNum(normalCardId);
			int spotCardNum = dataManager.SpotCardData.GetSpotCardNum(normalCardId);
			// The normal count has the spot count appended when any spot cards exist; e.g. 2
			// normal, 1 spot and 1 premium show 2 with a +1 suffix, premium 1 and total 4.
			_labelCardPossessionNumNormal.text = (normalCardNum).ToString() + (spotCardNum > 0 ? string.Format(SPOT_CARD_NUM_FORMAT, spotCardNum) : string.Empty);
			// The premium copy is looked up at the next card id, e.g. 100 gives 101.
			int premiumCardId = gachaPointInfo.CardId + 1;
			int premiumCardNum = dataManager.GetPossessionCardNum (premiumCardId);
			_labelCardPossessionNumPremium.text = (premiumCardNum).ToString ();
			int cardNumSum = normalCardNum + premiumCardNum + spotCardNum;
			_labelCardPossessionNum.text = cardNumSum.ToString();
			// Cleared first so a reused plate never keeps an earlier card's handler.
			_btnExchangeCard.onClick.Clear ();
			if (isExchangeable)
			{
				_btnExchangeCard.onClick.Add (new EventDelegate(
					() =>
					{
						onClickExchangButton (gachaPointInfo);
					}
				));
				_btnExchangeCard.isEnabled = true;
				UIManager.SetObjectToGrey(_btnExchangeCard.gameObject, false);
			}
			else
			{
				// The button is disabled here and enabled again when a reused plate shows an
				// exchangeable card.
				_btnExchangeCard.isEnabled = false;
				UIManager.SetObjectToGrey(_btnExchangeCard.gameObject, true);
			}

			if (gachaPointInfo.RewardList.Count > 0)
			{
				_labelReward.text = GetRewardListText(gachaPointInfo.RewardList);
			} 
            else
			{
				_labelReward.text = string.Empty;
			}

			if (gachaPointInfo.IsReceived)
			{
				_labelOwnedReward.gameObject.SetActive(true);
				_labelOwnedReward.text = Data.SystemText.Get("Shop_0163");
			}
			else
			{
				_labelOwnedReward.gameObject.SetActive(false);
			}
		}

		public void SetCardObject(GameObject cardObject, GameObject evacuationParent)
		{
			// The card shown before is hidden and reparented to evacuationParent, so it stays
			// available for another plate.
			if (_cardObject != null)
			{
				_cardObject.SetActive (false);
				_cardObject.transform.parent = evacuationParent.transform;
			}

			cardObject.transform.parent = _objCardRoot.transform;
			cardObject.transform.localPosition = Vector3.zero;
			cardObject.transform.rotation = CARDOBJECT_ROTATION_QUATERNION;

			cardObject.SetActive (true);

			_cardObject = cardObject;
		}

		/// <summary>
		/// Maps each reward to its goods type name in sort-index order, drops repeats while keeping
		/// the first occurrence, and joins the names with the two separator texts.
		/// </summary>
		private static string GetRewardListText(List<Wizard.Scripts.Network.Data.TaskData.Arena.Reward> rewardList)
		{
			var listString = from reward in rewardList
				select reward.UserGoodsData
				into rewardUserGoodsData
				orderby GachaUtil.GetRewardListSortIndex(rewardUserGoodsData)
				select GachaUtil.GetRewardListGoodsTypeName(rewardUserGoodsData)
				into goodsTypeName
				select goodsTypeName;
			listString = listString.Distinct();
				
			string exchangablePrise = UIUtil.CreateListText (
				listString.ToList (), 
				Data.SystemText.Get("Shop_0226"),
				Data.SystemText.Get("Shop_0225")
			);
			return exchangablePrise;
		}
	}
}

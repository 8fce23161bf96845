/*
 * Fills one exchange entry for a spot card: its name, how many copies the player owns, the point
 * cost and the state of the exchange button. SetData reads the card's ownership counts from the
 * data manager and takes the player's points and the pre-release exchange limits as arguments. It
 * wires the button to the caller's callback only when the status allows an exchange. SetCardObject
 * is separate: it swaps the card model shown under the card root and parks the previous model
 * under a caller-supplied parent.
 */
using System;
using Wizard.Scripts.Network.Data.TaskData.SpotCardExchange;

namespace Wizard
{
	public class SpotCardExchangePlate : UnityEngine.MonoBehaviour
	{
		#region UI
		/// <summary>カード出力用ルート</summary>
		[UnityEngine.SerializeField]
		private UnityEngine.GameObject _objCardRoot = default;
		/// <summary>交換するカード名ラベル</summary>
		[UnityEngine.SerializeField]
		private UILabel _labelSpotCardName = default;
		/// <summary>カード所持枚数ラベル</summary>
		[UnityEngine.SerializeField]
		private UILabel _labelCardPossessionNum = default;
		/// <summary>カード所持枚数ラベル：通常</summary>
		[UnityEngine.SerializeField]
		private UILabel _labelCardPossessionNumNormal = default;
		/// <summary>カード所持枚数ラベル：プレミアム</summary>
		[UnityEngine.SerializeField]
		private UILabel _labelCardPossessionNumPremium = default;
		/// <summary>消費スポカポイントラベル</summary>
		[UnityEngine.SerializeField]
		private UILabel _labelCostSpotCardPoint = default;
		/// <summary>スポカポイントカード交換ボタン</summary>
		[UnityEngine.SerializeField]
		private UIButton _btnExchangeSpotCard = default;
		/// <summary>交換済みラベル</summary>
		[UnityEngine.SerializeField]
		private UILabel _labelExchanged = default;

		#endregion // UI

		#region メンバー変数
		/// <summary>表示中のカードオブジェクト</summary>
		private UnityEngine.GameObject _cardObject;
		/// <summary>
		/// Applied as the world rotation of every card object placed under the card root.
		/// </summary>
		private readonly UnityEngine.Quaternion CARDOBJECT_ROTATION_QUATERNION = new UnityEngine.Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
		/// <summary>
		/// NGUI colour markup that renders a spot-card count as "+N" after the normal count.
		/// </summary>
		private const string SPOT_CARD_NUM_FORMAT = "[fcd24a]+{0}[-]";
		#endregion // メンバー変数

		/// <summary>データ設定</summary>
		/// <param name="spotCardInfo">スポットカード交換情報データ</param>
		public void SetData(SpotCardExchangeInfo spotCardInfo, int haveSpotCardPoint, SpotCardExchangeInfoTask.PrereleaseExchangeInfo prereleaseInfo, Action<SpotCardExchangeInfo> onClickExchangButton)
		{
			// Fetched once and reused for both the name frame and the cost text.
			var systemText = Data.SystemText;

			string cardName = spotCardInfo.GetExchangeCardTextSmall();
			//先行配布カードの場合は先行配布フレームを付ける
			if (spotCardInfo.IsPrereleaseCard == true)
			{
				// The plain card name is passed in as the format argument, so the pre-release
				// frame text wraps it.
				cardName = systemText.Get("Shop_0183", cardName);
			}

			_labelSpotCardName.text = cardName;

			var dataMgr = GameMgr.GetIns().GetDataMgr();

			//所持枚数計算
			var normalNum = dataMgr.GetPossessionCardNum(spotCardInfo.CardId);
			// Spot copies are counted apart from normal copies and shown only as a "+N" suffix.
			// For example, 2 normal and 1 spot copy give the label "2" followed by "+1".
			var normalSpotNum = dataMgr.SpotCardData.GetSpotCardNum(spotCardInfo.CardId);
			_labelCardPossessionNumNormal.text = normalNum.ToString() + (normalSpotNum > 0 ? String.Format(SPOT_CARD_NUM_FORMAT, normalSpotNum) : String.Empty );
			//プレミアムはnormalの次IDが格納されてる
			int premiumCardId = spotCardInfo.CardId + 1;
			// Premium copies get their own label and never carry a spot suffix.
			var premiumNum = dataMgr.GetPossessionCardNum(premiumCardId);
			_labelCardPossessionNumPremium.text = premiumNum.ToString();

			// The total adds all three counts. For example, 2 normal, 3 premium and 1 spot give 6.
			var haveNum = normalNum + premiumNum + normalSpotNum;
			_labelCardPossessionNum.text = haveNum.ToString();

			var cardCostText = "";
			var cardCostTypeName = "";
			// Converts the exchange point amount into a display amount and a currency name, both
			// returned through out parameters.
			ShopCommonUtility.GetRewardNames(
				(int)Wizard.Item.Type.CATEGORY_SPOT_CARD,
				Item.REWARD_ID_DEFAULT,
				spotCardInfo.ExchangePoint,
				out cardCostText,
				out cardCostTypeName);

			_labelCostSpotCardPoint.text = systemText.Get("Shop_0129", cardCostText, cardCostTypeName);

			//交換
			switch (spotCardInfo.SpotCardExchangeStatus)
			{
				// Once exchanged, the button is hidden and the "exchanged" label takes its place.
				case SpotCardExchangeInfo.ExchangeStatus.AlreadyExchange:
					_btnExchangeSpotCard.gameObject.SetActive(false);
					_labelExchanged.gameObject.SetActive(true);
					break;
				case SpotCardExchangeInfo.ExchangeStatus.EnableExchange:
					// Clearing first keeps a plate that gets SetData again from firing the old and
					// the new callback on one click.
					_btnExchangeSpotCard.onClick.Clear();
					_btnExchangeSpotCard.onClick.Add(new EventDelegate(() => onClickExchangButton(spotCardInfo)));
					_btnExchangeSpotCard.gameObject.SetActive(true);
					_labelExchanged.gameObject.SetActive(false);
					// Greyed when points are short. For example, 50 held against a cost of 100
					// greys the button.
					bool isGrey = (haveSpotCardPoint < spotCardInfo.ExchangePoint);

					if(prereleaseInfo.IsPrerelease && spotCardInfo.IsPrereleaseCard)
					{
						// During a pre-release period, a pre-release card is also greyed once no
						// exchanges remain. This only ORs into the point check, so it can never
						// un-grey the button.
						isGrey |= prereleaseInfo.RemainingExchangeableCount <= 0;
					}

					UIManager.SetObjectToGrey(_btnExchangeSpotCard.gameObject, isGrey);
					break;
				// At the limit, the button stays visible but greyed, and its click handlers are
				// not touched here.
				case SpotCardExchangeInfo.ExchangeStatus.LimitOver:
					_btnExchangeSpotCard.gameObject.SetActive(true);
					_labelExchanged.gameObject.SetActive(false);
					UIManager.SetObjectToGrey(_btnExchangeSpotCard.gameObject, true);
					break;
				// Any other status returns without changing button or label visibility.
				default:
					return;
			}
		}

		/// <summary>
		/// カードオブジェクトを設定する
		/// </summary>
		/// <param name="cardObject">カードオブジェクト</param>

		public void SetCardObject(UnityEngine.GameObject cardObject, UnityEngine.GameObject evacuationParent)
		{
			// The previous card is hidden and moved under evacuationParent, so only the new card
			// shows under the root. In this case evacuationParent must not be null.
			if(_cardObject != null)
			{
				_cardObject.SetActive(false);
				_cardObject.transform.parent = evacuationParent.transform;
			}

			cardObject.transform.parent = _objCardRoot.transform;
			// Centres the card on the root.
			cardObject.transform.localPosition = UnityEngine.Vector3.zero;

			cardObject.transform.rotation = CARDOBJECT_ROTATION_QUATERNION;

			cardObject.SetActive(true);
			// Remembered so the next call can move it away.
			_cardObject = cardObject;
		}
	}
}

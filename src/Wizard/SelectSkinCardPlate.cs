/*
 * Fills one selectable cell in a skin-card list: it shows the card's name, owned counts, reward
 * text and a card object placed under its root. After that it wires either an acquire button or a
 * select toggle, depending on whether an acquire callback is given. SetData must run first,
 * because SetSelectStatus and the toggle handler read the card info and card object it stores. The
 * shared selection dictionary stores the opposite of the toggle's value, and SetSelectStatus greys
 * the card object to match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
// using Wizard.Scripts.Network.Data.CardData;  (no such namespace; nothing here used it)
using Wizard.Scripts.Network.Data.TaskData.Arena;
namespace Wizard {
	using Wizard.Scripts.Network.Data.TaskData.Arena;
	public class SelectSkinCardPlate : MonoBehaviour 	{
		/// <summary> 所持数表示用フォーマット(手込め) </summary>
		private const string SPOT_CARD_NUM_FORMAT = "[fcd24a]+{0}[-]";

		[SerializeField]
		private GameObject _objCardRoot;
		[SerializeField]
		private UILabel _labelAcquiredOnCard;
		[SerializeField]
		private UILabel _labelCardName;
		[SerializeField]
		private UILabel _labelCardPossessionNum;
		[SerializeField]
		private UILabel _labelCardPossessionNumNormal;
		[SerializeField]
		private UILabel _labelCardPossessionNumPremium;
		[SerializeField]
		private UIToggle _toggleSelect;
		[SerializeField]
		private UILabel _labelToggle;
		[SerializeField]
		private UILabel _labelDescription;
		[SerializeField]
		private UILabel _labelAcquired;
		[SerializeField]
		private UIButton _buttonAcquire;

		/// <summary>
		/// The card object's world rotation is set to this value each time a card is placed in the
		/// cell.
		/// </summary>
		private readonly Quaternion CARDOBJECT_ROTATION_QUATERNION = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
		
		private GameObject _cardObject;
		/// <summary>
		/// Set by SetData and read by every later call and by the button and toggle delegates.
		/// </summary>
		private SelectSkinCardInfo _skinCardInfo;
		/// <summary>
		/// Makes the toggle delegate skip the first change event it receives after this plate is
		/// created, so only later changes reach the select callback.
		/// </summary>
		private bool _isFirstToggleChange = true;
		/// <summary>
		/// Re-entry guard for SetSelectStatus while it is writing the toggle value.
		/// </summary>
		private bool _isSetValue = false;

		/// <summary>
		/// セルのデータ設定
		/// </summary>
		/// <param name="skinCardInfo">カードに紐づいているスキンカードの情報</param>
		/// <param name="onClickSelectToggle">セルの選択解除ボタン押下時</param>
		/// <param name="selectCardStateDict">選択状態を保持しているStateBase</param>
		/// <param name="cardObject">カードオブジェクト</param>
		/// <param name="evacuationParent">カードオブジェクト退避用</param>
		/// <param name="onClickAcquireButton">セルの獲得ボタン押下時(カードではなくセルについている獲得ボタンのみ)</param>
		public void SetData(SelectSkinCardInfo skinCardInfo,
			Action<int, bool, SelectSkinCardPlate> onClickSelectToggle,
			Dictionary<int, bool> selectCardStateDict,
			GameObject cardObject,
			GameObject evacuationParent,
			Action<int, bool> onClickAcquireButton = null
		) {
			_skinCardInfo = skinCardInfo;
			_labelCardName.text = UserGoods.getUserGoodsName(UserGoods.Type.Card, _skinCardInfo.CardId);
			
			DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
			
			// ノーマルカードの所持数
			int normalCardPossessionNum = dataMgr.GetPossessionCardNum(_skinCardInfo.CardId);
			
			// 手込めカードの所持数(枚数が0以上の場合のみ追加)
			int spotCardNum = dataMgr.SpotCardData.GetSpotCardNum(_skinCardInfo.CardId);
			// For example, 2 normal and 1 spot card give "2" followed by the coloured "+1". With
			// no spot cards, only the number is shown.
			_labelCardPossessionNumNormal.text = normalCardPossessionNum + (spotCardNum > 0 ? string.Format(SPOT_CARD_NUM_FORMAT, spotCardNum) : string.Empty);

			// プレミアムカードの所持数
			int premiumCardId = _skinCardInfo.CardId + 1;
			int premiumCardPossessionNum = dataMgr.GetPossessionCardNum(premiumCardId);
			_labelCardPossessionNumPremium.text = premiumCardPossessionNum.ToString();

			// For example, 2 normal, 3 premium and 1 spot give a total of 6.
			int cardPossessionNum = normalCardPossessionNum + premiumCardPossessionNum + spotCardNum;
			_labelCardPossessionNum.text = cardPossessionNum.ToString();

			SetLabel(skinCardInfo);
			// Card placement runs before the toggle setup, because SetSelectStatus only greys the
			// card when a card object is present.
			SetCardObject(cardObject, evacuationParent);

			// スキン未取得の場合、グレー表示にする
			if (onClickAcquireButton != null) {
				_buttonAcquire.gameObject.SetActive(true);
				// Clearing first stops handlers from an earlier SetData on this reused cell from
				// piling up.
				_buttonAcquire.onClick.Clear();
				_buttonAcquire.onClick.Add(new EventDelegate(() => {
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
					onClickAcquireButton(_skinCardInfo.CardId, _skinCardInfo.HasSkin);
				}));

				// 獲得ボタンとトグルは排他的に使うためセットで切り替える
				_toggleSelect.gameObject.SetActive(false);
				_labelToggle.gameObject.SetActive(false);
				
				_labelAcquiredOnCard.gameObject.SetActive(false);
			}
			else {
				// Without the skin, the toggle and its label are drawn grey.
				UIManager.SetObjectToGrey(_toggleSelect.gameObject, !_skinCardInfo.HasSkin);
				UIManager.SetObjectToGrey(_labelToggle.gameObject, !_skinCardInfo.HasSkin);
				
				// An unchecked toggle has its check sprite hidden through alpha.
				if (!_toggleSelect.value) {
					_toggleSelect.activeSprite.alpha = 0.0f;
				}
		
				_toggleSelect.onChange.Clear();
				_toggleSelect.onChange.Add(new EventDelegate(() => {
					if (!_isFirstToggleChange) {
						// The callback gets the negated toggle value, which matches how the
						// dictionary stores state.
						onClickSelectToggle(_skinCardInfo.CardId, !_toggleSelect.value, this);
					}
					_isFirstToggleChange = false;
				}));
				
				// The selection dictionary must contain this card's id, or the indexer throws.
				SetSelectStatus(selectCardStateDict);

				// The acquire button is null-checked only here, so it is optional in the toggle
				// layout but required when an acquire callback is passed.
				if (_buttonAcquire != null) {
					_buttonAcquire.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// ラベルの設定
		/// </summary>
		/// <param name="skinCardInfo">カードに紐づいているスキンカードの情報</param>
		private void SetLabel(SelectSkinCardInfo skinCardInfo) {
			_labelDescription.text = GetRewardListText(skinCardInfo);
			
			// スキン未取得の場合、非表示にする
			_labelAcquired.gameObject.SetActive(skinCardInfo.HasSkin);
			_labelAcquired.text = Data.SystemText.Get("Shop_0166");
		}

		/// <summary>
		/// ゲット可能なアイテム文章取得
		/// </summary>
		/// <param name="skinCardInfo">カードに紐づいているスキンカードの情報</param>
		/// <returns>「搾血：貴族牛」</returns>
		private static string GetRewardListText(SelectSkinCardInfo skinCardInfo) {
			// Each reward's goods data is sorted by the sort index and turned into a type name.
			// Repeated names are dropped, so two rewards of the same type appear once.
			List<string> result = skinCardInfo.RewardList
				.Select(reward => reward.UserGoodsData)
				.OrderBy(GachaUtil.GetRewardListSortIndex)
				.Select(GachaUtil.GetRewardListGoodsTypeName)
				.Distinct().ToList();
			// With no rewards, an error is logged and the description becomes empty.
			if (result.Count == 0) {
				Debug.LogError($"reward is not set : {skinCardInfo.CardId} {UserGoods.getUserGoodsName(UserGoods.Type.Card, skinCardInfo.CardId)}");
				return string.Empty;
			}
			return UIUtil.CreateListText(result, Data.SystemText.Get("Shop_0226"), Data.SystemText.Get("Shop_0234"), null);
		}
		
		/// <summary>
		/// セルの選択状態の更新
		/// </summary>
		/// <param name="selectCardStateDict">選択状態を保持しているStateBase</param>
		/// <param name="isOnClickToggle">トグルチェックによって、情報更新したかどうか</param>
		public void SetSelectStatus(Dictionary<int, bool> selectCardStateDict, bool isOnClickToggle = false) {
			// A nested call that arrives while the toggle value is being assigned returns at once
			// instead of recursing.
			if (_isSetValue) {
				return;
			}
			_isSetValue = true;
			
			// A dictionary value of true leaves the toggle unchecked, and false checks it.
			_toggleSelect.value = !selectCardStateDict[_skinCardInfo.CardId];
			if (isOnClickToggle) {
				GameMgr.GetIns().GetSoundMgr().PlaySe(_toggleSelect.value ? Se.TYPE.CHARA_PAN_READY : Se.TYPE.CHARA_PAN_STOP);
			}
			
			if (_cardObject != null) {
				// A checked toggle greys the card object and shows the acquired-on-card label. An
				// unchecked toggle restores the colours and hides that label.
				SetObjectToGreyEnableCollider(_cardObject, !selectCardStateDict[_skinCardInfo.CardId]);
				_labelAcquiredOnCard.gameObject.SetActive(!selectCardStateDict[_skinCardInfo.CardId]);
			}

			_isSetValue = false;
		}
		
		/// <summary>
		/// 切り替わるカードオブジェクト位置設定
		/// </summary>
		/// <param name="cardObject">カードオブジェクト</param>
		/// <param name="evacuationParent">カードオブジェクト退避用</param>
		private void SetCardObject(GameObject cardObject, GameObject evacuationParent) {
			// The card shown before is hidden and moved under the evacuation parent, which must
			// then be non-null.
			if (_cardObject != null) {
				_cardObject.SetActive(false);
				_cardObject.transform.parent = evacuationParent.transform;
			}
			cardObject.transform.parent = _objCardRoot.transform;
			cardObject.transform.localPosition = Vector3.zero;
			cardObject.transform.rotation = CARDOBJECT_ROTATION_QUATERNION;
			cardObject.SetActive(true);
			
			_cardObject = cardObject;
		}
		
		/// <summary>
		/// グレーにする
		/// </summary>
		private void SetObjectToGreyEnableCollider(GameObject targetObject, bool isGrey) {
			// Labels and other widgets get separate colours, because the label loop runs last and
			// overrides the widget colour set on labels.
			Color labelColor = (Color)(isGrey ? LabelDefine.TEXT_COLOR_BUTTON_DISABLE : LabelDefine.TEXT_COLOR_BUTTON_ENABLE);
			Color widgetColor = (Color)(isGrey ? LabelDefine.TEXT_COLOR_BUTTON_DISABLE : ((Color32)Color.white));
			string greySuffix = "_grey";
			if (isGrey)
			{
				// The suffix is appended only once. On un-greying, every occurrence of it anywhere
				// in the name is removed.
				if (!targetObject.name.Contains(greySuffix))
				{
					targetObject.name += greySuffix;
				}
			}
			else
			{
				targetObject.name = targetObject.name.Replace(greySuffix, "");
			}
			foreach (UISprite uisprite in targetObject.GetComponents<UISprite>())
			{
				uisprite.color = widgetColor;
			}
			foreach (UITexture uitexture in targetObject.GetComponentsInChildren<UITexture>(true))
			{
				uitexture.color = widgetColor;
			}
			foreach (UISprite childSprite in targetObject.GetComponentsInChildren<UISprite>(true))
			{
				childSprite.color = widgetColor;
			}
			// This loop also covers sprites, textures and labels, since they are NGUI widgets.
			foreach (UIWidget uiwidget in targetObject.GetComponentsInChildren<UIWidget>(true))
			{
				uiwidget.color = widgetColor;
			}
			foreach (UIButton uibutton in targetObject.GetComponentsInChildren<UIButton>(true))
			{
				uibutton.defaultColor = widgetColor;
				uibutton.disabledColor = widgetColor;
			}
			foreach (UILabel uilabel in targetObject.GetComponentsInChildren<UILabel>(true))
			{
				uilabel.color = labelColor;
			}
			foreach (TweenColor tweenColor in targetObject.GetComponentsInChildren<TweenColor>(true))
			{
				// Setting both tween ends to one colour keeps any colour tween from changing the
				// grey state.
				tweenColor.from = widgetColor;
				tweenColor.to = widgetColor;
			}
		}
	}
}

/*
 * Holds the serialized parts of a gacha purchase panel and exposes setters for configuring them.
 * These cover the purchase button's click handler, grey state and sprites, the cost and owned item
 * labels, and the purchased and remaining count displays. They also cover the first free pack
 * leader skin panel, the ribbon with its optional icon, and the appeal and in-button texts. Most
 * setters return without effect when their serialized reference is unassigned, so a prefab can
 * leave out parts it does not use. The class keeps no state of its own; each call writes straight
 * to the UI objects, so later calls overwrite earlier ones.
 */
using UnityEngine;
using Cute;
using static Wizard.Data;

namespace Wizard
{
	public class GachaLayoutPurchaseButton : MonoBehaviour
	{
		[SerializeField]
		private GameObject _layoutRoot;
		[SerializeField]
		private UIButton _purchaseButton;
		[SerializeField]
		private UILabel _buyCostLabel;
		[SerializeField]
		private UILabel _haveItemLabel;
		[SerializeField]
		private GameObject _purchasedRoot;
		[SerializeField]
		private UILabel _purchasedLabel;
		[SerializeField]
		private GameObject _remainLabelRoot;

		// 初めての無料ガチャ（パネル表示）
		[SerializeField]
		private GameObject _freePackLeaderSkinObj;

		// リボン
		[SerializeField]
		private GameObject _ribbon;
		[SerializeField]
		private GameObject _ribbonIcon;
		[SerializeField]
		private UILabel _ribbonLabel;
		// 残り
		[SerializeField]
		private GameObject _remainCountRoot;
		// 1回無料アピールテキスト
		[SerializeField]
		private UILabel _freePackApealText;
		// ボタン内テキスト
		[SerializeField]
		private UILabel _inButtonLabel;

		[SerializeField]
		private UISprite _frame;

		#region Ribbon Params
		/// <summary>
		/// SetWinterSprite also writes the ribbon sprite, so whichever of SetPinkRibbon and
		/// SetWinterSprite runs last decides the ribbon.
		/// </summary>
		const string RIBBON_SPRITE_RED = "campaign_title_02";
		const string RIBBON_SPRITE_PINK = "campaign_title_04";
		/// <summary>
		/// With the icon shown, the label moves right and narrows from 203 to 167 wide to leave
		/// room for it.
		/// </summary>
		const float RIBBON_LABEL_POS_X = 5f;
		const float RIBBON_LABEL_POS_X_WITH_ICON = 26.3f;
		const int RIBBON_LABEL_WIDTH = 203;
		const int RIBBON_LABEL_WIDTH_WITH_ICON = 167;
		#endregion

		public Vector3 LayoutLocalPosition
		{
			get
			{
				return _layoutRoot.transform.localPosition;
			}
			set
			{
				_layoutRoot.transform.localPosition = value;
			}
		}

		public Transform PurchaseButtonTransform
		{
			get
			{
				return _purchaseButton.transform;
			}
		}

		public void SetActiveLayout(bool isActive)
		{
			_layoutRoot.SetActive(isActive);
		}

		public void SetActivePurchaseButton(bool isActive)
		{
			_purchaseButton.gameObject.SetActive(isActive);
		}

		/// <summary>
		/// Purchased shows the purchased display and hides the purchase button; not purchased does
		/// the reverse.
		/// </summary>
		public void SetPurchasedMode(bool isPurchased)
		{
			SetPurchasedVisible(isPurchased);
			SetActivePurchaseButton(!isPurchased);
		}

		/// <summary>
		/// ガチャ購入ボタンの制御を差し込む
		/// ふつうはこれを使う（購入ボタンのクリックイベントをクリアしてから差し込む）
		/// </summary>
		public void SetOnClickPurchaseButton(System.Action onClick)
		{
			// Clearing first keeps repeated calls from stacking handlers, so only the latest
			// onClick runs per click.
			_purchaseButton.onClick.Clear();
			_purchaseButton.onClick.Add(new EventDelegate(() =>
			{
				onClick.Call();
			}));
		}

		/// <summary>
		/// ボタンを押せないようにして灰色表示にする
		/// </summary>
		public void SetToGrayPurchaseButton(bool isDisable)
		{
			// Unlike the label setters, this has no null check on the button.
			UIManager.SetObjectToGrey(_purchaseButton.gameObject, isDisable);
		}

		/// <summary>
		/// ガチャ購入ボタンの文言設定
		/// </summary>
		public void SetBuyCostLabel(int cost, string staticTextId = null)
		{
			if (_buyCostLabel == null)
			{
				return;
			}
			var costStr = cost.ToString();

			// Example: cost 300 with no text id shows "300"; with a text id, "300" is passed to
			// SystemText.Get as an argument for that text.
			if(!string.IsNullOrEmpty(staticTextId))
			{
				costStr = SystemText.Get(staticTextId, costStr);
			}

			_buyCostLabel.text = costStr;
		}

		/// <summary>
		/// 所持アイテム数表示
		/// </summary>
		public void SetHaveItemLabel(int itemNum)
		{
			if (_haveItemLabel == null)
			{
				return;
			}

			_haveItemLabel.text = itemNum.ToString();
		}

		/// <summary>
		/// 「○○回引き済み」が表示されているかどうか
		/// </summary>
		public void SetPurchasedVisible(bool visible)
		{
			if (_purchasedRoot == null)
			{
				return;
			}
			_purchasedRoot.SetActive(visible);
		}

		/// <summary>
		/// 「○○回引き済み」の設定
		/// </summary>
		public void SetPurchasedLabel(string textId)
		{
			if (_purchasedLabel == null)
			{
				return;
			}
			_purchasedLabel.text = SystemText.Get(textId);
		}

		/// <summary>
		/// 「残り◯◯回」が表示されているかどうか
		/// </summary>
		public void SetRemainLabelVisible(bool visible)
		{
			if (_remainLabelRoot == null)
			{
				return;
			}
			_remainLabelRoot.SetActive(visible);
		}

		/// <summary>
		/// 専用衣装は初めての無料表示
		/// </summary>
		public void SetFreePackLeaderSkinVisible(bool visible)
		{
			if (_freePackLeaderSkinObj == null)
			{
				return;
			}
			_freePackLeaderSkinObj.SetActive(visible);
		}

		/// <summary>
		/// 専用衣装の初めての無料表示の表記テキスト
		/// </summary>
		public void SetFreePackLeaderSkinText(string text)
		{
			if (_freePackLeaderSkinObj != null)
			{
				// Expects a UILabel on the leader skin object itself.
				_freePackLeaderSkinObj.GetComponent<UILabel>().text = text;
			}

		}

		/// <summary>
		/// リボンが表示されているか
		/// </summary>
		public void SetRibbonActive(bool active)
		{
			if (_ribbon != null)
			{
				_ribbon.SetActive(active);
			}
		}

		/// <summary>
		/// リボンのピンク表示設定
		/// </summary>
		public void SetPinkRibbon(bool isPink)
		{
			if (_ribbon != null)
			{
				if (isPink)
				{
					_ribbon.GetComponent<UISprite>().spriteName = RIBBON_SPRITE_PINK;
				}
				else
				{
					_ribbon.GetComponent<UISprite>().spriteName = RIBBON_SPRITE_RED;
				}
			}
		}

		/// <summary>
		/// リボンのアイコン表示設定
		/// </summary>
		public void SetIconActive(bool active, string iconSprite)
		{
			if (_ribbonIcon != null)
			{
				// The sprite name is written even when the icon is being hidden.
				_ribbonIcon.GetComponent<UISprite>().spriteName = iconSprite;
				_ribbonIcon.SetActive(active);

				if (_ribbonLabel != null)
				{
					// Example: active true puts the label at x 26.3 with width 167, false at x 5
					// with width 203; y and z are kept.
					float xPos = active ? RIBBON_LABEL_POS_X_WITH_ICON : RIBBON_LABEL_POS_X;
					int width = active ? RIBBON_LABEL_WIDTH_WITH_ICON : RIBBON_LABEL_WIDTH;

					var pos = _ribbonLabel.gameObject.transform.localPosition;
					pos.x = xPos;
					_ribbonLabel.gameObject.transform.localPosition = pos;
					_ribbonLabel.width = width;
				}
			}
		}

		/// <summary>
		/// Winter版の表示設定
		/// </summary>
		public void SetWinterSprite(bool active)
		{
			// Only switches to the winter sprites; passing false does not restore the normal ones.
			if (!active)
			{
				return;
			}

			// リボン
			if (_ribbon != null)
			{
				_ribbon.GetComponent<UISprite>().spriteName = "campaign_title_02_winter";
			}

			// ボタン
			if (_purchaseButton != null)
			{
				// Hover reuses the off sprite, so only pressing changes the button's look.
				_purchaseButton.normalSprite = "btn_free_pack_off_winter";
				_purchaseButton.hoverSprite = "btn_free_pack_off_winter";
				_purchaseButton.pressedSprite = "btn_free_pack_on_winter";
			}

			// 枠
			if (_frame != null)
			{
				_frame.spriteName = "frame_12_winter";
			}
		}

		/// <summary>
		/// 「残り◯◯回」の設置部分の表示設定
		/// </summary>
		public void SetRemainCountRootVisible(bool visible)
		{
			if (_remainCountRoot != null)
			{
				_remainCountRoot.SetActive(visible);
			}
		}

		/// <summary>
		/// 何回も無料かを知らせるテキストの表示
		/// </summary>
		public void SetFreePackApealTextVisible(bool visible)
		{
			if (_freePackApealText != null)
			{
				_freePackApealText.gameObject.SetActive(visible);
			}
		}

		/// <summary>
		/// 何回も無料かを知らせるテキスト
		/// </summary>
		public void SetFreePackApealText(string text)
		{
			if (_freePackApealText != null)
			{
				_freePackApealText.text = text;
			}
		}

		/// <summary>
		/// ボタン内テキストの設定
		/// </summary>
		public void SetInButtonText(string text)
		{
			if (_inButtonLabel != null)
			{
				_inButtonLabel.text = text;
			}
		}
	}
}

/*
 * Draws one lottery reward slot from a LotteryRewardData: a caption, a status text, a reward or
 * box image with an optional count, and a dimmed or normal colour scheme. SetData wires the click
 * callback and then calls UpdateData. UpdateData stores the data and runs four virtual steps in a
 * fixed order: info label, status text, image, colour. Subclasses override these steps, so each
 * step reads the shared _lotteryRewardData field instead of taking parameters. The image step
 * swaps textures through SetTextureRewardImage, which also hides the treasure sprite, and resizes
 * the texture to either 87 or 115 pixels.
 */
using Cute;
using System;
using UnityEngine;

namespace Wizard.Lottery
{
	public class LotteryTreasureBox : MonoBehaviour
	{
		[SerializeField]
		protected UILabel _labelInfoText;

		[SerializeField]
		protected UILabel _labelStatus;

		[SerializeField]
		protected UILabel _labelRewardNum;

		[SerializeField]
		protected UITexture _textureRewardImage;

		[SerializeField]
		protected UITexture _textureRewardImageFg;

		[SerializeField]
		protected UISprite _spriteTreasureImage;

		[SerializeField]
		protected UILabel _labelTreasureTouch;

		[SerializeField]
		protected GameObject _touchObject;

		/// <summary>
		/// Only UpdateData sets this field, and every Update step reads it, so none of them can run
		/// before the first UpdateData or SetData call.
		/// </summary>
		protected LotteryRewardData _lotteryRewardData;

		private static readonly Color COLOR_NON_ACTIVE_REWARD_IMAGE = new Color32(65, 65, 65, byte.MaxValue);

		private static readonly Color COLOR_NON_ACTIVE_NUM_TEXT = new Color32(100, 100, 100, byte.MaxValue);

		private static readonly Color COLOR_TICKET_WAIT = new Color32(90, 90, 90, byte.MaxValue);

		public LotteryRewardData LotteryRewardData => _lotteryRewardData;

		public void SetData(LotteryRewardData rewardData, string infoText, Action onClickEvent = null)
		{
			_labelInfoText.text = infoText;
			UIEventListener.Get(base.gameObject).onClick = null;
			// Assigning with = replaces any handler an earlier SetData call left on this object.
			// The closure captures this call's onClickEvent.
			UIEventListener.Get(base.gameObject).onClick = delegate
			{
				EventExtension.Call(onClickEvent);
			};
			UpdateData(rewardData);
		}

		/// <summary>
		/// The colour step runs last, after the image step has chosen which texture is visible and
		/// set its colour-independent state.
		/// </summary>
		public void UpdateData(LotteryRewardData rewardData)
		{
			_lotteryRewardData = rewardData;
			UpdateInfoLabel();
			UpdateStatusText();
			UpdateRewardImage();
			UpdateNonActiveColor();
		}

		protected virtual void UpdateInfoLabel()
		{
			// The caption is hidden only while the closed box is shown (NotReceived); every other
			// state shows it.
			if (_lotteryRewardData.state == LotteryRewardData.eLotteryRewardState.NotReceived)
			{
				_labelInfoText.gameObject.SetActive(false);
			}
			else
			{
				_labelInfoText.gameObject.SetActive(true);
			}
		}

		protected virtual void UpdateStatusText()
		{
			switch (_lotteryRewardData.state)
			{
			case LotteryRewardData.eLotteryRewardState.Unapplied:
				_labelStatus.text = Data.SystemText.Get("Mission_0051");
				break;
			case LotteryRewardData.eLotteryRewardState.Applied:
				_labelStatus.text = Data.SystemText.Get("Mission_0053");
				break;
			case LotteryRewardData.eLotteryRewardState.WaitResult:
				_labelStatus.text = Data.SystemText.Get("Mission_0052");
				break;
			case LotteryRewardData.eLotteryRewardState.NotReceived:
				_labelStatus.text = string.Empty;
				break;
			case LotteryRewardData.eLotteryRewardState.Received:
				// A received special reward shows no status text; a received normal reward gets
				// the received text.
				if (_lotteryRewardData.IsSpecial)
				{
					_labelStatus.text = string.Empty;
				}
				else
				{
					_labelStatus.text = Data.SystemText.Get("Mission_0054");
				}
				break;
			default:
				_labelStatus.text = string.Empty;
				break;
			}
		}

		protected virtual void UpdateRewardImage()
		{
			// Applied and WaitResult share a foreground overlay: a tinted closed box drawn over a
			// blank thumbnail.
			bool isAppliedOrWaitResult = _lotteryRewardData.state == LotteryRewardData.eLotteryRewardState.WaitResult || _lotteryRewardData.state == LotteryRewardData.eLotteryRewardState.Applied;
			if (_textureRewardImageFg != null)
			{
				_textureRewardImageFg.gameObject.SetActive(isAppliedOrWaitResult);
			}
			if (_touchObject != null)
			{
				_touchObject.SetActive(LotteryRewardData.state == LotteryRewardData.eLotteryRewardState.NotReceived);
			}
			string imagePath = string.Empty;
			// The texture is reset to 87x87 first, and only the NotReceived branch enlarges it to
			// 115x115, so a box leaving that state shrinks back.
			ChangeSpriteSizeForTicket(false);
			if (_lotteryRewardData.state == LotteryRewardData.eLotteryRewardState.NotReceived)
			{
				_labelRewardNum.gameObject.SetActive(false);
				string assetName = "box_lottery_01_close";
				imagePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(assetName, ResourcesManager.AssetLoadPathType.Lottery, true);
				SetTextureRewardImage(imagePath);
				ChangeSpriteSizeForTicket(true);
				_labelTreasureTouch.text = GetTouchText();
			}
			else if (_lotteryRewardData.state == LotteryRewardData.eLotteryRewardState.Received)
			{
				if (_lotteryRewardData.IsSpecial)
				{
					string thumbnailAssetName = "thumbnail_lottery";
					imagePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(thumbnailAssetName, ResourcesManager.AssetLoadPathType.Lottery, true);
					_labelRewardNum.gameObject.SetActive(false);
				}
				else if (_lotteryRewardData.NormalGotRewardList.Count > 0)
				{
					// Only the first entry of NormalGotRewardList is displayed: its texture comes
					// from the Item asset path and its count from RewardGotNum.
					string textureName = _lotteryRewardData.NormalGotRewardList[0].TextureName;
					imagePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(textureName, ResourcesManager.AssetLoadPathType.Item, true);
					_labelRewardNum.gameObject.SetActive(true);
					_labelRewardNum.text = _lotteryRewardData.NormalGotRewardList[0].RewardGotNum.ToString();
				}
				// If a normal reward has an empty got-list, imagePath is still string.Empty when
				// it reaches this call.
				SetTextureRewardImage(imagePath);
			}
			else if (_textureRewardImageFg != null && isAppliedOrWaitResult)
			{
				_labelRewardNum.gameObject.SetActive(false);
				string blankImagePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath("thumbnail_blank", ResourcesManager.AssetLoadPathType.Lottery, true);
				SetTextureRewardImage(blankImagePath);
				string closedBoxImagePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath("box_lottery_01_close", ResourcesManager.AssetLoadPathType.Lottery, true);
				SetTextureRewardImageFg(closedBoxImagePath);
			}
			else
			{
				string blankAssetName = "thumbnail_blank";
				imagePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(blankAssetName, ResourcesManager.AssetLoadPathType.Lottery, true);
				_labelRewardNum.gameObject.SetActive(false);
				SetTextureRewardImage(imagePath);
			}
		}

		protected string GetTouchText()
		{
			return Data.SystemText.Get("Common_0146");
		}

		private void ChangeSpriteSizeForTicket(bool isExpandSize)
		{
			// Width and height change together: 115 when enlarged for the closed box, otherwise
			// 87.
			_textureRewardImage.width = ((!isExpandSize) ? 87 : 115);
			_textureRewardImage.height = ((!isExpandSize) ? 87 : 115);
		}

		protected void SetTextureRewardImage(string imagePath)
		{
			_textureRewardImage.gameObject.SetActive(true);
			_spriteTreasureImage.gameObject.SetActive(false);
			// The as-cast leaves mainTexture null if the loaded object is not a Texture. The
			// sprite is hidden every time, so the sprite and this texture are never both shown
			// through this method.
			_textureRewardImage.mainTexture = (Cute.Toolbox.ResourcesManager.LoadObject(imagePath, true, false) as Texture);
		}

		private void SetTextureRewardImageFg(string imagePath)
		{
			_textureRewardImageFg.gameObject.SetActive(true);
			_textureRewardImageFg.mainTexture = (Cute.Toolbox.ResourcesManager.LoadObject(imagePath, true, false) as Texture);
			// The foreground is tinted COLOR_TICKET_WAIT (90,90,90), darkening the closed box
			// drawn over the blank thumbnail.
			_textureRewardImageFg.color = COLOR_TICKET_WAIT;
		}

		protected virtual void UpdateNonActiveColor()
		{
			// Unapplied rewards and received normal rewards are dimmed. Applied, WaitResult,
			// NotReceived and received special rewards use normal colours.
			switch (_lotteryRewardData.state)
			{
			case LotteryRewardData.eLotteryRewardState.Unapplied:
				SetNonActiveColor(isNonActive: true);
				break;
			case LotteryRewardData.eLotteryRewardState.Applied:
			case LotteryRewardData.eLotteryRewardState.WaitResult:
			case LotteryRewardData.eLotteryRewardState.NotReceived:
				SetNonActiveColor(isNonActive: false);
				break;
			case LotteryRewardData.eLotteryRewardState.Received:
				if (_lotteryRewardData.IsSpecial)
				{
					SetNonActiveColor(isNonActive: false);
				}
				else
				{
					SetNonActiveColor(isNonActive: true);
				}
				break;
			default:
				_labelStatus.text = string.Empty;
				break;
			}
		}

		/// <summary>
		/// Dimming turns the reward texture and the count label grey and the status label cream.
		/// The normal scheme restores white and the normal text colour.
		/// </summary>
		protected virtual void SetNonActiveColor(bool isNonActive)
		{
			if (isNonActive)
			{
				_textureRewardImage.color = COLOR_NON_ACTIVE_REWARD_IMAGE;
				_labelRewardNum.color = COLOR_NON_ACTIVE_NUM_TEXT;
				_labelStatus.color = LabelDefine.TEXT_COLOR_CREAM;
			}
			else
			{
				_textureRewardImage.color = Color.white;
				_labelRewardNum.color = LabelDefine.TEXT_COLOR_NORMAL;
				_labelStatus.color = LabelDefine.TEXT_COLOR_NORMAL;
			}
		}
	}
}

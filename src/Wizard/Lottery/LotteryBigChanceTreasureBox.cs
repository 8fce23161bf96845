/*
 * A treasure-box view for the big-chance lottery reward that overrides the base box's state hooks
 * to choose which labels, overlays and reward image to show. Each override switches on the shared
 * _lotteryRewardData.state and toggles serialized child objects. Status text goes to _labelStatus
 * while the reward is pending, and to _labelCenter once a result exists. Greying applies to the
 * whole _parentTreasureObj, not just the box sprite.
 */
using Cute;
using static Wizard.Data;
using LitJson;
using UnityEngine;

namespace Wizard.Lottery
{
	public class LotteryBigChanceTreasureBox : LotteryTreasureBox
	{
		/// <summary>
		/// Root that SetNonActiveColor greys as a unit, so every child under it dims together.
		/// </summary>
		[SerializeField] private GameObject _parentTreasureObj = null;
		[SerializeField] private GameObject _centerLine = null;
		[SerializeField] private UISprite _backGround = null;
		[SerializeField] private UILabel _labelOverTrasureBox = null;
		[SerializeField] private UISprite _touchBg = null;
		[SerializeField] private UILabel _labelCenter = null;

		protected override void UpdateInfoLabel ()
		{
			switch (_lotteryRewardData.state) {
			case LotteryRewardData.eLotteryRewardState.Unapplied:
				_labelInfoText.gameObject.SetActive (true);
				break;
			case LotteryRewardData.eLotteryRewardState.Applied:
			case LotteryRewardData.eLotteryRewardState.WaitResult:
				// Only the applied and waiting states shrink the info font, and Unapplied does not
				// reset it, so a size of 13 stays set if the state moves back.
				_labelInfoText.fontSize = 13;
				_labelInfoText.gameObject.SetActive (true);
				break;
			default:
				_labelInfoText.gameObject.SetActive (false);
				break;
			}
		}

		protected override void UpdateStatusText ()
		{
			switch (_lotteryRewardData.state) {
			case LotteryRewardData.eLotteryRewardState.Unapplied:
				_labelStatus.text = SystemText.Get ("Mission_0087");
				_labelStatus.color = LabelDefine.TEXT_COLOR_ORANGE;
				// Only Unapplied fills the label over the box; UpdateRewardImage activates that
				// label in the same state.
				_labelOverTrasureBox.text = SystemText.Get ("Mission_0010");
				break;
			case LotteryRewardData.eLotteryRewardState.Applied:
			case LotteryRewardData.eLotteryRewardState.WaitResult:
				_labelStatus.text = SystemText.Get ("Mission_0089");
				_labelStatus.color = LabelDefine.TEXT_COLOR_ORANGE;
				break;
			// Result states write to the center label and leave _labelStatus with whatever text it
			// already had.
			case LotteryRewardData.eLotteryRewardState.NotReceived:
				_labelCenter.text = SystemText.Get ("Mission_0091");
				_labelCenter.color = LabelDefine.TEXT_COLOR_ORANGE;
				break;
			case LotteryRewardData.eLotteryRewardState.Received:
				_labelCenter.text = SystemText.Get ("Mission_0092");
				break;
			case LotteryRewardData.eLotteryRewardState.NotAchieved:
				_labelCenter.text = SystemText.Get ("Mission_0059");
				break;
			default:
				_labelStatus.text = string.Empty;
				break;
			}
		}

		protected override void UpdateRewardImage ()
		{

			// Received shows the reward that was won, either the special lottery thumbnail or the
			// first normal reward with its count.
			if (_lotteryRewardData.state == LotteryRewardData.eLotteryRewardState.Received) {
				string rewardImageFilePath = string.Empty;
				if (_lotteryRewardData.IsSpecial) {
					string ComponentStr = "thumbnail_lottery";
					rewardImageFilePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath (ComponentStr, ResourcesManager.AssetLoadPathType.Lottery, true);
					_labelRewardNum.gameObject.SetActive (false);
				} else if (_lotteryRewardData.NormalGotRewardList.Count > 0) {
					string rewardImageName = _lotteryRewardData.NormalGotRewardList [0].TextureName;
					rewardImageFilePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath (rewardImageName, ResourcesManager.AssetLoadPathType.Item, true);
					_labelRewardNum.gameObject.SetActive (true);
					_labelRewardNum.text = _lotteryRewardData.NormalGotRewardList [0].RewardGotNum.ToString ();
				}
				this.SetTextureRewardImage (rewardImageFilePath);
				_labelCenter.gameObject.SetActive (true);
				_backGround.gameObject.SetActive (false);
				_labelTreasureTouch.gameObject.SetActive (false);
				_touchBg.gameObject.SetActive (false);
			} else if (_lotteryRewardData.state == LotteryRewardData.eLotteryRewardState.Unapplied) {
				_centerLine.SetActive (true);
				UIManager.SetObjectToGrey (_spriteTreasureImage.gameObject, true);
				_textureRewardImage.gameObject.SetActive (false);
				_labelRewardNum.gameObject.SetActive (false);
				_backGround.gameObject.SetActive (false);
				_labelOverTrasureBox.gameObject.SetActive (true);
			} else {
				_textureRewardImage.gameObject.SetActive (false);
				_labelRewardNum.gameObject.SetActive (false);
				_spriteTreasureImage.gameObject.SetActive (true);
				if (_lotteryRewardData.state == LotteryRewardData.eLotteryRewardState.NotReceived) {
					_labelTreasureTouch.gameObject.SetActive (true);
					_labelTreasureTouch.text = GetTouchText ();
					_backGround.gameObject.SetActive (false);
					_touchBg.gameObject.SetActive (true);
					_labelCenter.gameObject.SetActive (true);
				} else {
					_labelTreasureTouch.gameObject.SetActive (false);
					if(_lotteryRewardData.state == LotteryRewardData.eLotteryRewardState.NotAchieved)
					{
						_labelCenter.gameObject.SetActive (true);
						_backGround.gameObject.SetActive (false);
					}
				}
			}
		}

		/// <summary>
		/// A special Received reward stays in full colour, while a normal Received reward is
		/// greyed, as are Unapplied and NotAchieved.
		/// </summary>
		protected override void UpdateNonActiveColor ()
		{
			switch (_lotteryRewardData.state) {
			case LotteryRewardData.eLotteryRewardState.Received:
				if (_lotteryRewardData.IsSpecial) {
					this.SetNonActiveColor (false);
				} else {
					this.SetNonActiveColor (true);
				}
				break;
			case LotteryRewardData.eLotteryRewardState.Unapplied:
			case LotteryRewardData.eLotteryRewardState.NotAchieved:
				this.SetNonActiveColor (true);
				break;
			case LotteryRewardData.eLotteryRewardState.Applied:
			case LotteryRewardData.eLotteryRewardState.WaitResult:
			case LotteryRewardData.eLotteryRewardState.NotReceived:
				this.SetNonActiveColor (false);
				break;
			// An unlisted state leaves the grey setting untouched and only clears the status text.
			default:
				_labelStatus.text = string.Empty;
				break;
			}
		}

		/// <summary>
		/// Greys the parent object rather than the single sprite the base class would target.
		/// </summary>
		protected override void	SetNonActiveColor (bool isNonActive)
		{
			UIManager.SetObjectToGrey (_parentTreasureObj, isNonActive);
		}
	}
}

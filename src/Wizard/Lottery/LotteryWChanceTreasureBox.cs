/*
 * A treasure-box variant that shows a treasure sprite instead of a textured closed box until the
 * reward is received. It greys the whole parent object rather than recolouring single widgets. It
 * overrides all four steps that the base UpdateData runs, so the base image logic, texture
 * resizing and foreground overlay never run here. It also gives the NotAchieved state its own
 * status text and greying.
 */
using UnityEngine;
using Cute;

namespace Wizard.Lottery
{
    public class LotteryWChanceTreasureBox : LotteryTreasureBox
    {
        /// <summary>
        /// This is the root passed to UIManager.SetObjectToGrey; everything under it is greyed
        /// together.
        /// </summary>
        [SerializeField]
        private GameObject _parentTreasureObj;

        protected override void UpdateInfoLabel()
        {
            // This is the reverse of the base rule: the caption shows only while the state is
            // Unapplied.
            if (_lotteryRewardData.state == LotteryRewardData.eLotteryRewardState.Unapplied)
            {
                _labelInfoText.gameObject.SetActive(true);
            }
            else
            {
                _labelInfoText.gameObject.SetActive(false);
            }
        }

        protected override void UpdateStatusText()
        {
            switch (_lotteryRewardData.state)
            {
                case LotteryRewardData.eLotteryRewardState.Unapplied:
                    _labelStatus.text = string.Empty;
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
                    // Unlike the base class, a received special reward also gets the received
                    // text.
                    _labelStatus.text = Data.SystemText.Get("Mission_0054");
                    break;
                // NotAchieved has its own text here, whereas the base class leaves it empty
                // through its default branch.
                case LotteryRewardData.eLotteryRewardState.NotAchieved:
                    _labelStatus.text = Data.SystemText.Get("Mission_0059");
                    break;
                default:
                    _labelStatus.text = string.Empty;
                    break;
            }
        }

        protected override void UpdateRewardImage()
        {
            string imagePath = string.Empty;

            // Only Received shows a texture. Every other state hides the texture and count and
            // shows the treasure sprite instead.
            if (_lotteryRewardData.state == LotteryRewardData.eLotteryRewardState.Received)
            {
                if (_lotteryRewardData.IsSpecial)
                {
                    string assetName = "thumbnail_lottery";
                    imagePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(assetName, ResourcesManager.AssetLoadPathType.Lottery, true);
                    _labelRewardNum.gameObject.SetActive(false);
                }
                else if (_lotteryRewardData.NormalGotRewardList.Count > 0)
                {
                    string textureName = _lotteryRewardData.NormalGotRewardList[0].TextureName;
                    imagePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(textureName, ResourcesManager.AssetLoadPathType.Item, true);
                    _labelRewardNum.gameObject.SetActive(true);
                    _labelRewardNum.text = _lotteryRewardData.NormalGotRewardList[0].RewardGotNum.ToString();
                }

                // A normal reward with no got entries still reaches this call with an empty path.
                SetTextureRewardImage(imagePath);
                // The touch prompt is hidden once the reward is received; SetTextureRewardImage
                // has already hidden the sprite.
                _labelTreasureTouch.gameObject.SetActive(false);
            }
            else
            {
                _textureRewardImage.gameObject.SetActive(false);
                _labelRewardNum.gameObject.SetActive(false);
                _spriteTreasureImage.gameObject.SetActive(true);

                // Only the NotReceived state shows the touch prompt on top of the sprite.
                if (_lotteryRewardData.state == LotteryRewardData.eLotteryRewardState.NotReceived)
                {
                    _labelTreasureTouch.gameObject.SetActive(true);
                    _labelTreasureTouch.text = GetTouchText();
                }
                else
                {
                    _labelTreasureTouch.gameObject.SetActive(false);
                }
            }
        }

        protected override void UpdateNonActiveColor()
        {
            // Applied, WaitResult, NotAchieved and received normal rewards are greyed. Unapplied,
            // NotReceived and received special rewards stay in colour.
            switch (_lotteryRewardData.state)
            {
                case LotteryRewardData.eLotteryRewardState.Unapplied:
                case LotteryRewardData.eLotteryRewardState.NotReceived:
                    {
                        SetNonActiveColor(isNonActive: false);
                        break;
                    }
                case LotteryRewardData.eLotteryRewardState.Applied:
                case LotteryRewardData.eLotteryRewardState.WaitResult:
                case LotteryRewardData.eLotteryRewardState.NotAchieved:
                    {
                        SetNonActiveColor(isNonActive: true);
                        break;
                    }
                case LotteryRewardData.eLotteryRewardState.Received:
                    {
                        if (_lotteryRewardData.IsSpecial)
                        {
                            SetNonActiveColor(isNonActive: false);
                        }
                        else
                        {
                            SetNonActiveColor(isNonActive: true);
                        }
                        break;
                    }
                default:
                    {
                        _labelStatus.text = string.Empty;
                        break;
                    }
            }
        }

        /// <summary>
        /// Replaces the base per-widget colouring: the flag goes straight to SetObjectToGrey for
        /// the parent object.
        /// </summary>
        protected override void SetNonActiveColor(bool isNonActive)
        {
            UIManager.SetObjectToGrey(_parentTreasureObj, isNonActive);
        }
    }
}

/*
 * Renders one reward entry of a sleeve purchase. It stores the reward info, then picks the image
 * by reward type and sets the name label. A parent view can also grey it out as already owned, or
 * move and resize its name label for special layouts. Each part is skipped when its serialized
 * reference is missing.
 */
using UnityEngine;
using static Cute.Toolbox;

namespace Wizard
{
    public class CardSleeveRewardItem : MonoBehaviour
    {
        [SerializeField]
        private UITexture _rewardTexture = null;
        public UITexture RewardTexture { get { return _rewardTexture; } }
        [SerializeField]
        private UILabel _rewardLabel = null;
        [SerializeField]
        private UILabel _alreadyGetLabel = null;
        [SerializeField]
        private GameObject _cardObjectParent = null;
        public GameObject CardObjectParent { get { return _cardObjectParent; } }
        [SerializeField]
        private GameObject _cardMask = null;
        /// <summary>
        /// SetReward assigns this before anything is drawn, so it holds the reward from the last
        /// call.
        /// </summary>
        public ShopCommonRewardInfo Info { get; private set; }

        public void SetReward(ShopCommonRewardInfo rewardInfo)
        {
            Info = rewardInfo;
            // Rewardの画像を取得器
            if (RewardTexture != null)
            {
                // Only types 6 and 7 change the texture; any other type leaves it as it was.
                if (rewardInfo.Type == 6)
                {
                    // スリーブの場合
                    Sleeve sleeveInfo = Data.Master.SleeveMgr.Get(rewardInfo.UserGoodsId);
                    UIManager.GetInstance().getUIBase_CardManager().SetSleeveTexture(RewardTexture, sleeveInfo.sleeve_id);
                }else if (rewardInfo.Type == 7)
                {
                    string path = ShopCommonUtility.GetRewardImagePath(rewardInfo, true);
                    RewardTexture.mainTexture = ResourcesManager.LoadObject<Texture>(path);
                    // Clearing the material makes the widget draw the texture just assigned rather
                    // than one supplied by a material.
                    RewardTexture.material = null;
                }
            }
            // Rewardの説明を取得器
            if (_rewardLabel != null)
            {
                // UserGoodsId is cast to int for the card lookup; every other type takes its name
                // from the shared reward utility.
                if (rewardInfo.Type == 5)
                {
                    // カードの場合はカード名
                    CardParameter cardParam = CardMaster.GetInstance().GetCardParameterFromId((int)rewardInfo.UserGoodsId);
                    _rewardLabel.SetWrapText(cardParam.CardName);
                }
                else
                {
                    _rewardLabel.SetWrapText(ShopCommonUtility.GetRewardDetailName(rewardInfo));
                }
                
            }
        }

        /// <summary>
        /// 既に取得済みかを変えたりするとき
        /// </summary>
        public void SetArleadyGetVisible(bool visible)
        {
            // Without this label the method exits before greying the texture or toggling the mask,
            // so all three stay as they were.
            if (_alreadyGetLabel == null)
            {
                return;
            }
            _alreadyGetLabel.gameObject.SetActive(visible);
            if (RewardTexture != null)
            {
                // The same flag greys the image when visible and restores it when not.
                UIManager.SetObjectToGrey(RewardTexture.gameObject, visible);
            }
            if (_cardMask != null)
            {
                _cardMask.SetActive(visible);
            }            
        }

        // スペシャルレイアウトの時は「◯◯を追加しました」の文言のY位置を変えないと見栄えが悪い
        public void ChangeNameLabelPosition(Vector3 localPosition)
        {
            if (_rewardLabel != null)
            {
                _rewardLabel.transform.localPosition = localPosition;
            }
        }

        public void ChangeNameLabelWidth(int width)
        {
            if (_rewardLabel != null)
            {
                _rewardLabel.width = width;
            }
        }
    }
}

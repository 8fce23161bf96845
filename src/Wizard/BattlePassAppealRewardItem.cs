/*
 * Shows a single reward in the grid. It hides every visual, then shows either a card object taken
 * from the dialog's shared list, or a sleeve, emblem or generic thumbnail texture chosen by reward
 * type, and always a count label. Textures are fetched through the paths built by
 * BattlePass.GetRewardResourcePath with the fetch flag on. A card object shown by this item goes
 * back under the shared pool object when the item is later set to another card.
 */
using Cute;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// バトルパスアピールの報酬情報アイテム単位の制御
    /// アイテム単体にスクリプトを設定する
    /// </summary>
    public class BattlePassAppealRewardItem : MonoBehaviour
    {
        [SerializeField]
        private GameObject _objCardRoot;

        [SerializeField]
        private UITexture _textureThumbnail;

        [SerializeField]
        private UITexture _textureSleeve;

        [SerializeField]
        private UITexture _textureEmblem;

        [SerializeField]
        private UILabel _labelCount;

        // カードオブジェクトの向き.
        private readonly Quaternion CARDOBJECT_ROTATION_QUATERNION = new Quaternion(0f, 0f, 0f, 0f);

        // カードリストから引き継いで表示中のカードオブジェクト
        private GameObject _cardObj;

        /// <summary>
        /// アイテムに報酬の情報をセットして、アイテムを表示します
        /// </summary>
        /// <param name="reward">表示する情報</param>
        /// <param name="cardList">カードの3Dオブジェクト</param>
        /// <param name="cardPool">カードのオブジェクトプール</param>
        public void SetReward(ReceivedReward reward, List<UIBase_CardManager.CardObjData> cardList, GameObject cardPool)
        {
            // 描画タイプ毎に、必要なオブジェクトのアクティブを変更する
            _objCardRoot.gameObject.SetActive(false);
            _textureThumbnail.gameObject.SetActive(false);
            _textureSleeve.gameObject.SetActive(false);
            _textureEmblem.gameObject.SetActive(false);
            _labelCount.gameObject.SetActive(false);

            // The reward type is compared as an int against the UserGoods.Type values. Every type
            // other than card, sleeve and emblem uses the generic thumbnail texture.
            switch (reward.reward_type)
            {
                case (int)UserGoods.Type.Card:
                    // 3Dモデルの個別プレハブを有効化する
                    SetCardObject(reward.rewardUserGoodsId, cardList, cardPool);
                    _objCardRoot.SetActive(true);
                    break;
                case (int)UserGoods.Type.Sleeve:
                    SetRewardTexture(new UserGoods((UserGoods.Type)reward.reward_type, reward.rewardUserGoodsId), _textureSleeve);
                    break;
                case (int)UserGoods.Type.Emblem:
                    SetRewardTexture(new UserGoods((UserGoods.Type)reward.reward_type, reward.rewardUserGoodsId), _textureEmblem);
                    break;
                default:
                    SetRewardTexture(new UserGoods((UserGoods.Type)reward.reward_type, reward.rewardUserGoodsId), _textureThumbnail);
                    break;
            }
            
            _labelCount.gameObject.SetActive(true);
            // The count label is shown for every type, for example "×80".
            _labelCount.text = "×" + reward.reward_count.ToString();
        }

        private void SetRewardTexture(UserGoods rewardUserGoods,UITexture uiTexture)
        {
            Texture thumbnailTexture = Toolbox.ResourcesManager.LoadObject<Texture>(BattlePass.GetRewardResourcePath(rewardUserGoods, true), true);
            uiTexture.gameObject.SetActive(true);
            uiTexture.mainTexture = thumbnailTexture;
            uiTexture.material = null;
        }

        /// <summary>
        /// カードオブジェクトの表示設定
        /// </summary>
        /// <param name="cardPool">カードのオブジェクトプール</param>
        /// <param name="cardId">モデル化するカードのID</param>
        /// <param name="cardList">カードの3Dオブジェクト</param>
        private void SetCardObject(long cardId, List<UIBase_CardManager.CardObjData> cardList, GameObject cardPool)
        {
            // 今あるオブジェクトを一旦オブジェクトプールに返却する
            if (_cardObj != null)
            {
                // The previous card goes back to the pool before the search, so it is released
                // even when the new id finds no match. This runs only for card rewards; for other
                // types, the old card stays under the hidden card root.
                _cardObj.SetActive(false);
                _cardObj.transform.parent = cardPool.transform;
            }

            // カードのIDが一致したら取り出して.パラメータをセットする
            for (int i = 0; i < cardList.Count; i++)
            {
                UIBase_CardManager.CardObjData data = cardList[i];

                // The first entry with a matching id is used. If nothing matches, the card root
                // stays empty.
                if (data.ids != cardId)
                {
                    continue;
                }

                GameObject cardObject = data.CardObj;
                cardObject.transform.parent = _objCardRoot.transform;
                cardObject.transform.localPosition = Vector3.zero;
                cardObject.transform.rotation = CARDOBJECT_ROTATION_QUATERNION;
                cardObject.transform.localScale = Vector3.one;

                // パーティクルも描画したいので.見えて無くてもオブジェクト表示をアクティブにする
                NGUITools.AddMissingComponent<UIDragScrollView>(cardObject);
                cardObject.SetActive(true);

                _cardObj = cardObject;

                return;
            }
        }
    }
}

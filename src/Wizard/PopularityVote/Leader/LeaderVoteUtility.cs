/*
 * Shared helpers for the leader vote screens: asset paths for the backgrounds, the tweet base
 * image and the empty thumbnail, the tweet capture settings, 2D card creation and reparenting.
 * Create2dCardsCoroutine drives the UI manager's card loader and waits for it. It then takes the
 * created cards and the loaded asset paths out of shared lists and hands both to the caller, which
 * owns unloading those assets.
 */
using Cute;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.PopularityVote.Leader
{
    public static class LeaderVoteUtility
    {
        /// <summary>
        /// Asset ids that the path properties below combine with an asset type.
        /// </summary>
        static string MediumClassBgId = "class_bg_m";
        static string LargeClassBgId = "class_bg_l";
        static string TweetBaseImageId = "tweet_base";

        static string EmptyThumbnailId = "empty";

        /// <summary>
        /// ツイート画像のキャプチャの設定情報
        /// </summary>
        public static CameraCapture.CaptureImageParameter TweetImageParameter =>
            new CameraCapture.CaptureImageParameter(System.IO.Path.Combine(Application.temporaryCachePath, "tweet_image.png"),
                960, 540, TextureFormat.RGB24, texture => texture.EncodeToPNG());

        /// <summary>
        /// Each Load/Fetch pair uses the same id and type and differs only in the last flag: false
        /// for load, true for fetch.
        /// </summary>
        public static string MediumClassBgLoadPath =>
            Cute.Toolbox.ResourcesManager.GetAssetTypePath(MediumClassBgId, ResourcesManager.AssetLoadPathType.LeaderVote, false);

        public static string MediumClassBgFetchPath =>
            Cute.Toolbox.ResourcesManager.GetAssetTypePath(MediumClassBgId, ResourcesManager.AssetLoadPathType.LeaderVote, true);

        public static string LargeClassBgLoadPath =>
            Cute.Toolbox.ResourcesManager.GetAssetTypePath(LargeClassBgId, ResourcesManager.AssetLoadPathType.LeaderVote, false);

        public static string LargeClassBgFetchPath =>
            Cute.Toolbox.ResourcesManager.GetAssetTypePath(LargeClassBgId, ResourcesManager.AssetLoadPathType.LeaderVote, true);

        public static string TweetBaseImageLoadPath =>
            Cute.Toolbox.ResourcesManager.GetAssetTypePath(TweetBaseImageId, ResourcesManager.AssetLoadPathType.LeaderVote, false);

        public static string TweetBaseImageFetchPath =>
            Cute.Toolbox.ResourcesManager.GetAssetTypePath(TweetBaseImageId, ResourcesManager.AssetLoadPathType.LeaderVote, true);

        public static string SmallEmptyThumbnailLoadPath =>
            Cute.Toolbox.ResourcesManager.GetAssetTypePath(EmptyThumbnailId, Cute.ResourcesManager.AssetLoadPathType.LeaderVoteThumbnail_S, false);

        public static string SmallEmptyThumbnailFetchPath =>
            Cute.Toolbox.ResourcesManager.GetAssetTypePath(EmptyThumbnailId, Cute.ResourcesManager.AssetLoadPathType.LeaderVoteThumbnail_S, true);

        /// <summary>
        /// 2Dキャラカード生成
        /// </summary>
        public static IEnumerator Create2dCardsCoroutine(IEnumerable<CardInfo> cardInfos, bool isPremiumCard, float cardColliderScale, System.Action<CardListTemplate> cardClickCallback, System.Action<List<CardListTemplate>, List<string>> finishCallback)
        {
            // Premium picks each card's FoilCardId, otherwise NormalCardId; the list keeps
            // cardInfos order and is reused below to set each card's id.
            var cardIds = cardInfos.Select(x => isPremiumCard ? x.MasterData.FoilCardId : x.MasterData.NormalCardId).ToList();
            bool isCreated = false;
            // The load reports completion through the callback; the loop then waits one frame at a
            // time until it has fired.
            UIManager.GetInstance().CardLoadSelect(null, cardIds, LayerMask.NameToLayer("FrontUI"), true, () => { isCreated = true; });
            while (!isCreated)
            {
                yield return null;
            }
            // The created objects are read from the UI manager's shared list and the list is
            // cleared, so a later load doesn't see these cards.
            var cardObjData = UIManager.GetInstance().getCardList2DObjs();
            var cardPrefabs = cardObjData.Select(x => x.CardObj.GetComponent<CardListTemplate>()).ToList();
            cardObjData.Clear();

            // The asset path list is copied before being cleared; the copy goes to the caller,
            // which removes that group when done.
            var cardAssets = Cute.Toolbox.ResourcesManager.CardListAssetPathList;
            var alloceCardAsserts = new List<string>(cardAssets);
            cardAssets.Clear();

            for (int i = 0; i < cardPrefabs.Count; i++)
            {
                var card = cardPrefabs[i];
                // cardPrefabs[i] is assumed to match cardIds[i], the same position in the
                // requested list.
                card.SetId(cardIds[i]);
                card.HideNum();
                card.HideNewLabel();
                if (cardClickCallback != null)
                {
                    // card is declared inside the loop, so each click handler gets its own card
                    // rather than the last one.
                    card.AddColliderToFrame(cardColliderScale).onClick = _ =>
                    {
                        cardClickCallback.Invoke(card);
                    };
                }
            }

            finishCallback.Call(cardPrefabs, alloceCardAsserts);
        }

        public static void SetParent(Transform target, Transform parent)
        {
            target.parent = parent;
            target.localPosition = Vector3.zero;
            target.localRotation = Quaternion.identity;
            target.localScale = Vector3.one;

            // NOTE: この処理がないと、3dカードのテクスチャが稀にロードできない事象が発生します。
            var targetObj = target.gameObject;
            // Only objects that are active on their own are toggled; an inactive object is left
            // inactive.
            if (targetObj.activeSelf)
            {
                targetObj.SetActive(false);
                targetObj.SetActive(true);
            }
        }
    }
}

/*
 * Turns one JSON candidate entry into card data: reads card_id, looks that id up in the default
 * card master, and derives the small thumbnail's load and fetch paths from it.
 */
using LitJson;

namespace Wizard.PopularityVote.Leader
{
    public class CardInfo
    {
        /// <summary>
        /// デフォルトカードID
        /// </summary>
        public int CardId { get; }

        /// <summary>
        /// APIから直接読み取れないデータのマスター
        /// </summary>
        public CardParameter MasterData { get; }

        /// <summary>
        /// 小サムネのロードパス
        /// </summary>
        public string SmallThumbnailLoadPath { get; }

        /// <summary>
        /// 小サムネのフェッチパス
        /// </summary>
        public string SmallThumbnailFetchPath { get; }

        public CardInfo(JsonData data)
        {
            CardId = data["card_id"].ToInt();
            MasterData = CardMaster.GetInstance(CardMaster.CardMasterId.Default).GetCardParameterFromId(CardId);
            // Load and fetch paths use the same id and asset type and differ only in the final
            // flag, false here and true below.
            SmallThumbnailLoadPath =
                Cute.Toolbox.ResourcesManager.GetAssetTypePath($"{CardId}", Cute.ResourcesManager.AssetLoadPathType.LeaderVoteThumbnail_S, false);
            SmallThumbnailFetchPath =
                Cute.Toolbox.ResourcesManager.GetAssetTypePath($"{CardId}", Cute.ResourcesManager.AssetLoadPathType.LeaderVoteThumbnail_S, true);
        }
    }
}

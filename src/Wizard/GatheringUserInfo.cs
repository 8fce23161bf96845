/*
 * Represents one gathering member and resolves that member's emblem, rank, degree and country
 * images at small size through Toolbox.ResourcesManager. Each constructor passes its source
 * (fields, room player, JSON or friend record) unchanged to UserInfoBase. GetUserAssetPathList
 * lists the same kinds of assets for preloading, passing an extra false argument to the path
 * lookups. In both cases the country asset is skipped when CountryCode is null or empty.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using Cute;

namespace Wizard
{
    public class GatheringUserInfo : UserInfoBase
    {
        /// <summary>
        /// No constructor here sets this flag, so it stays false until a caller assigns it.
        /// </summary>
        public bool IsOwner { get; set; }

        /// <summary>
        /// 辞書から引用して設定するコンストラクタ
        /// </summary>
        public GatheringUserInfo(int viewerId, string name, long emblemId, string country, int rank, int degreeId, bool isFriend) :
            base(viewerId, name, emblemId, country, rank, degreeId, isFriend)
        {
        }

        /// <summary>
        /// RoomPlayerから設定するコンストラクタ
        /// </summary>
        public GatheringUserInfo(Wizard.RoomMatch.Player player): base(player)
        {
        }

        /// <summary>
        /// JsonDataから設定するコンストラクタ(酒場招待ユーザー)
        /// </summary>
        public GatheringUserInfo(JsonData json): base(json)
        {
        }

        /// <summary>
        /// フレンドステータスから設定するコンストラクタ
        /// </summary>
        public GatheringUserInfo(UserFriend friend) : base(friend)
        {
        }

        #region テクスチャ取得
        public override UnityEngine.Texture GetUserEmblemTexture()
        {
            // The emblem id is used as a plain decimal string key for the small emblem asset.
            string path = Toolbox.ResourcesManager.GetAssetTypePath(this.EmblemId.ToString(), ResourcesManager.AssetLoadPathType.Emblem_S);

            return Toolbox.ResourcesManager.LoadObject<Texture>(path);
        }

        public override UnityEngine.Texture GetUserRankTexture()
        {
            // Rank is padded to two digits with "00": rank 7 gives "07", and rank 12 stays "12".
            string path = Toolbox.ResourcesManager.GetAssetTypePath(Rank.ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_S);

            return Toolbox.ResourcesManager.LoadObject<Texture>(path);
        }

        public override void InitializeDegreeTexture(UITexture texture)
        {
            // DegreeHelper applies the small degree artwork directly to the given texture, so
            // nothing is returned.
            DegreeHelper.InitializeDegree(texture, this.DegreeId, DegreeHelper.DegreeType.SMALL);
        }

        public override UnityEngine.Texture GetUserCountryTexture()
        {
            // Returns null instead of building a path when there is no country code.
            if (string.IsNullOrEmpty(this.CountryCode)) { return null; }
            string path = Toolbox.ResourcesManager.GetAssetTypePath(this.CountryCode, ResourcesManager.AssetLoadPathType.Country_S);

            return Toolbox.ResourcesManager.LoadObject<Texture>(path);
        }
        #endregion


        #region アセット
        /// <summary>
        /// Collects paths in this order: emblem, rank, degree resources, then country if a code
        /// exists. These are the same kinds of assets the Get methods above load.
        /// </summary>
        public override System.Collections.Generic.List<string> GetUserAssetPathList()
        {
            // プレイヤーが使用するかもしれないアセットをすべてロードしておく
            System.Collections.Generic.List<string> pathList = new System.Collections.Generic.List<string>();

            string path = Toolbox.ResourcesManager.GetAssetTypePath(EmblemId.ToString(), ResourcesManager.AssetLoadPathType.Emblem_S, false);
            pathList.Add(path);

            path = Toolbox.ResourcesManager.GetAssetTypePath(Rank.ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_S, false);
            pathList.Add(path);

            // The degree can add more than one path, so the whole list is appended.
            pathList.AddRange(DegreeHelper.GetDegreeResourceList(DegreeId, DegreeHelper.DegreeType.SMALL, false));

            if(!string.IsNullOrEmpty(this.CountryCode))
            {
                path = Toolbox.ResourcesManager.GetAssetTypePath(this.CountryCode, ResourcesManager.AssetLoadPathType.Country_S,false);
                pathList.Add(path);
            }

            return pathList;
        }
        #endregion
    }
}

/*
 * Guild-member variant of UserInfoBase that uses the small emblem, rank, degree and country
 * assets. GetUserAssetPathList lists asset paths with the fetch flag off, while each texture
 * getter builds the same path with the flag on and loads it. GuildUserListPlate waits for the
 * listed paths before it calls the getters.
 */
using Cute;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.RoomMatch;

namespace Wizard
{
  public class GuildUserInfo : UserInfoBase
  {
    public GuildUserInfo(int viewerId, string name, long emblemId, string country, int rank, int degreeId, bool isFriend)
      : base(viewerId, name, emblemId, country, rank, degreeId, isFriend)
    {
    }

    public GuildUserInfo(JsonData json)
      : base(json)
    {
    }

    public GuildUserInfo(Player player)
      : base(player)
    {
    }

    public override List<string> GetUserAssetPathList()
    {
      List<string> stringList = new List<string>();
      string emblemPath = Toolbox.ResourcesManager.GetAssetTypePath(this.EmblemId.ToString(), ResourcesManager.AssetLoadPathType.Emblem_S, false);
      stringList.Add(emblemPath);
      // Rank is padded to two digits, so rank 7 becomes "07"; the rank getter formats it the same
      // way, so the paths match.
      string rankPath = Toolbox.ResourcesManager.GetAssetTypePath(this.Rank.ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_S, false);
      stringList.Add(rankPath);
      stringList.AddRange(DegreeHelper.GetDegreeResourceList(this.DegreeId, DegreeHelper.DegreeType.SMALL, false));
      // A missing or empty country code adds no path, matching GetUserCountryTexture returning
      // null in that case, so a plate waiting on this list is not held up by a country asset.
      if (!string.IsNullOrEmpty(this.CountryCode))
      {
        string countryPath = Toolbox.ResourcesManager.GetAssetTypePath(this.CountryCode, ResourcesManager.AssetLoadPathType.Country_S, false);
        stringList.Add(countryPath);
      }
      return stringList;
    }

    public override Texture GetUserEmblemTexture()
    {
      string assetTypePath = Toolbox.ResourcesManager.GetAssetTypePath(this.EmblemId.ToString(), ResourcesManager.AssetLoadPathType.Emblem_S, true);
      return Toolbox.ResourcesManager.LoadObject<Texture>(assetTypePath, true, false);
    }

    public override Texture GetUserRankTexture()
    {
      string assetTypePath = Toolbox.ResourcesManager.GetAssetTypePath(this.Rank.ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_S, true);
      return Toolbox.ResourcesManager.LoadObject<Texture>(assetTypePath, true, false);
    }

    public override void InitializeDegreeTexture(UITexture texture)
    {
      DegreeHelper.InitializeDegree(texture, this.DegreeId, DegreeHelper.DegreeType.SMALL);
    }

    public override Texture GetUserCountryTexture()
    {
      if (string.IsNullOrEmpty(this.CountryCode))
        return null;
      string assetTypePath = Toolbox.ResourcesManager.GetAssetTypePath(this.CountryCode, ResourcesManager.AssetLoadPathType.Country_S, true);
      return Toolbox.ResourcesManager.LoadObject<Texture>(assetTypePath, true, false);
    }
  }
}

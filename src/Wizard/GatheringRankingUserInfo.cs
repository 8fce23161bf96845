/*
 * Wraps a GatheringUserInfo for a ranking entry, built either from separate field values or from a
 * JSON object; each constructor passes its input unchanged to the matching GatheringUserInfo
 * constructor.
 */
using LitJson;

namespace Wizard {
  public class GatheringRankingUserInfo {
    public int Order { get; private set; }
    public int WinCount { get; private set; }
    public GatheringUserInfo GatheringUserInfo { get; private set; }

    public GatheringRankingUserInfo( int viewerId , string name , long emblemId , string country , int rank, int degreeId, bool isFriend ) {
      this.GatheringUserInfo = new GatheringUserInfo( viewerId, name, emblemId, country, rank, degreeId, isFriend );
    }

    public GatheringRankingUserInfo( JsonData json ) {
      this.GatheringUserInfo = new GatheringUserInfo( json );
    }
  }

}

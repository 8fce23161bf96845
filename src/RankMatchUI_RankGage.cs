/*
 * Fills the rank-match gauge panel from the player's rank data for the current format: a battle or
 * master point figure, a progress gauge toward the next rank, and the points still needed. It also
 * loads a large rank icon asynchronously, which OnDestroy releases once it has been assigned.
 */
using UnityEngine;
using Wizard;
public class RankMatchUI_RankGage : MonoBehaviour
{
    [SerializeField] UILabel BattlePointTitleLabel;
    [SerializeField] UILabel BattleRateLabel;
    [SerializeField] UIGauge RankMatchGage;
    [SerializeField] UILabel NextNumLabel;
    [SerializeField] UILabel _nextRankTitleLabel;
    [SerializeField] UITexture RankIcon;

    /// <summary>
    /// Path kept so that OnDestroy releases the same asset that was loaded.
    /// </summary>
    private string rankIconPath;

    public void UpdateStatusWithLoad()
    {
        // The gauge is hidden at the format's max rank; when grand master is unavailable, it is
        // hidden from master rank instead.
        bool ShowRankMatchGage = !PlayerStaticData.IsMaxRank(Data.CurrentFormat);
        if (UserRank.IsGrandMasterAvailability == false)
        {
            ShowRankMatchGage = !PlayerStaticData.IsMasterRankCurrentFormat();
        }

        BattlePointTitleLabel.text = Data.SystemText.Get(PlayerStaticData.IsMasterRankCurrentFormat() ? "Common_0048" : "Common_0047");

        // With grand master available, a master-rank player below grand master sees battle points
        // within the current rank. Grand masters see master points, and lower ranks see battle
        // points.
        if (UserRank.IsGrandMasterAvailability == true) 
        {
            if (PlayerStaticData.IsMasterRankCurrentFormat() && !PlayerStaticData.IsGrandMasterRankCurrentFormat())
            {
                BattleRateLabel.text = PlayerStaticData.UserBattlePointEachRankCurrentFormat().ToString();
            }
            else
            {
                BattleRateLabel.text = (PlayerStaticData.IsMasterRankCurrentFormat() ?
                                                                   PlayerStaticData.UserMasterPointCurrentFormat() :
                                                                   PlayerStaticData.UserBattlePointCurrentFormat()).ToString();
            }
        }
        else
        {
            BattleRateLabel.text = (PlayerStaticData.IsMasterRankCurrentFormat() ?
                                                               PlayerStaticData.UserMasterPointCurrentFormat() :
                                                               PlayerStaticData.UserBattlePointCurrentFormat()).ToString();
        }

        // The gauge is also hidden at grand master rank, even when ShowRankMatchGage is true.
        RankMatchGage.gameObject.SetActive(ShowRankMatchGage && !PlayerStaticData.IsGrandMasterRankCurrentFormat());
        // Ratio of points earned in the rank to the rank's full span; for 300 earned and 200 still
        // needed it is 300 / 500 = 0.6.
        RankMatchGage.Value = PlayerStaticData.UserBattlePointEachRankCurrentFormat() /
                                (PlayerStaticData.UserBattlePointEachRankCurrentFormat() +
                                 (float)PlayerStaticData.UserNextRankExp(Data.CurrentFormat));

        // At max rank the count shows "-" instead of a number.
        string NextNumString = PlayerStaticData.IsMaxRank(Data.CurrentFormat) ? "-" : PlayerStaticData.UserNextRankExp(Data.CurrentFormat).ToString();
        		
		NextNumLabel.gameObject.SetActive(ShowRankMatchGage);
		_nextRankTitleLabel.gameObject.SetActive(ShowRankMatchGage);

		NextNumLabel.text = NextNumString;
		_nextRankTitleLabel.text = Data.SystemText.Get ("Battle_0206");

        // Cleared so the previous icon is not shown while the new one loads.
        RankIcon.mainTexture = null;
        rankIconPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath (PlayerStaticData.UserRankCurrentFormat().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, false);
        StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetAsync (rankIconPath, delegate {
            RankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject (Cute.Toolbox.ResourcesManager.GetAssetTypePath (PlayerStaticData.UserRankCurrentFormat().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, true), true) as Texture;
        }));
    }

    void OnDestroy()
    {
        // The asset is released only when the load callback has assigned a texture.
        if(this.RankIcon.mainTexture != null)
        {
            Cute.Toolbox.ResourcesManager.RemoveAsset (rankIconPath);
        }
    }
}

/*
 * Shows promotion-match progress as a battle chart sized to the rank's required match count. The
 * chart is filled with the win or loss of each promotion match played so far. The current rank's
 * large icon is loaded as an asset group that OnDestroy releases.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard;
public class RankMatchUI_RankUp : MonoBehaviour
{
    [SerializeField] BattleChartUI BattleChart;
    [SerializeField] UITexture RankIcon;

    List<string> _loadAssetList = new List<string>();

    public void UpdateStatusWithLoad()
    {
        RankInfo rankInfo = Data.Load.data.GetRankInfo(Data.CurrentFormat, PlayerStaticData.UserRankCurrentFormat());
        int currentMatchCount = PlayerStaticData.UserPromotionMatchCount;

        BattleChart.MatchCount = rankInfo.match_count;
        BattleChart.Create();
        
        // Only played matches get a result; with match_count 5 and two played, slots 0 and 1 are
        // set and SetCurrent marks slot 2.
        for (int i = 0; i < currentMatchCount; i++)
        {
            BattleChart.SetMatch(i, PlayerStaticData.UserPromotionIsWin(i)
                					? BattleChartUI.eRESULT.WIN
                					: BattleChartUI.eRESULT.LOSE);
        }

        BattleChart.SetCurrent(currentMatchCount);

        RankIcon.mainTexture = null;
        string rankIconPath = PlayerStaticData.UserRankCurrentFormat().ToString("00");
        _loadAssetList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(rankIconPath, Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, false));
        StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(_loadAssetList, delegate
        {
            RankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(rankIconPath, Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, true), true) as Texture;
        }, true));
    }

    void OnDestroy()
    {
        Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadAssetList);
    }
}

using System.Collections;

/// <summary>
/// プレイ中にストーリーをスキップした場合の演出
/// </summary>
public partial class NoResultStoryResultAnimationAgent : ResultAnimationAgent
{
    /// <summary>
    /// UI演出
    /// </summary>
    /// <param name="battleResultControl"></param>
    /// <param name="nextSceneSelector"></param>
    /// <param name="isWin"></param>
    /// <returns></returns>
    public override IEnumerator RunUI(BattleResultUIController battleResultControl, INextSceneSelector nextSceneSelector, bool isWin)
    {
        // ストーリーを飛ばして戦われた場合もストーリー報酬表示する
        if (ShowRewardDialog(battleResultControl, true, true, false))
        {
            while (battleResultControl.IsRewardWait)
            {
                yield return null;
            }
        }
    }
}

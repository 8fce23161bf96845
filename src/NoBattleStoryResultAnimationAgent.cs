/*
 * Shows story clear rewards for a story finished without a battle, using the no-battle story flag,
 * and waits until the controller clears IsRewardWait. If the story's lottery data is enabled, it
 * then loads the lottery texture and shows the lottery dialog until it closes.
 */
using System.Collections;
using Cute;
using Wizard;
using Wizard.Lottery;

public partial class NoBattleStoryResultAnimationAgent : ResultAnimationAgent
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
        // ストーリー報酬を表示する
        if (ShowRewardDialog(battleResultControl, true, false, true))
        {
            while (battleResultControl.IsRewardWait)
            {
                yield return null;
            }
        }

        LotteryApplyData data = Wizard.Data.StoryFinish.data.AchievedInfo._lotteryData;
        if(data.IsEnable)
        {
            // The dialog is created only after the texture load finishes. CreateLotteryDialog
            // releases that texture once the dialog closes.
            yield return LoadLotteryImage(data);
            yield return CreateLotteryDialog(data);
        }
    }
}

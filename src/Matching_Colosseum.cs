/*
 * Colosseum version of Matching: it sends the colosseum do-matching request, gives the colosseum
 * finish task, and returns to the colosseum screen. A failure with code 3 is ignored. The timeout
 * retry dialog also clears the rank-matching flag.
 */
using System;
using static Cute.Toolbox;
using Wizard;
using Event = Cute.EventExtension;

public class Matching_Colosseum : Matching
{
    public Matching_Colosseum()
    {
        errorDialogReturnText = Wizard.Data.SystemText.Get("Battle_0489");
    }

    public override void DoMatching(Action onFinished, int need_init, DO_MATCHING_LOG log)
    {
        // Base DoMatching runs first, before the request is sent.
        base.DoMatching(onFinished, need_init,log);

        var task = new ColosseumDoMatchingTask();
        task.SetParameter(selectDeckID, need_init, (int)log, false);
        ConnectAPI(task, (error) =>
        {
            // When matchingState is 3009, neither the result is applied nor onFinished called
            // here.
            if (Wizard.Data.DoMatchingDetail.data.matchingState != 3009)
            {
                DoMatchingResultSetting();
                Event.Call(onFinished);
            }
        });
    }

    protected override void TimeOutMessageToRetry()
    {
        ErrorDialogWithRetry(Wizard.Data.SystemText.Get("Battle_0461"), Wizard.Data.SystemText.Get("Battle_0412"), false);
        // Cleared after the retry dialog is opened, so the colosseum rank-matching state is false
        // while the player chooses.
        Wizard.Data.ArenaData.ColosseumData.IsRankMatching = false;
    }

    public override FinishTaskBase GetBattleFinishTask()
    {
        return new ColosseumBattleFinishTask();
    }

    protected override void OnFailed(int code)
    {
        // コロシアムではオーナーが任意で切断できるようにしている
        if (code == 3)
        {
            return;
        }

        base.OnFailed(code);
    }

    protected override void GotoDeckSelectScene()
    {
        var param = new UIManager.ChangeViewSceneParam();
        // Both loading overlays are closed only after the view change has finished.
        param.OnFinishChangeView = () =>
        {
            UIManager.GetInstance().CloseInSceneLoadingMatching();
            UIManager.GetInstance().CloseInSceneLoadingBattle();
        };
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Colosseum, param);
    }
}

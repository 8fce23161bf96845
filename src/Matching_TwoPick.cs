/*
 * Two Pick version of Matching: it sends the two-pick do-matching request, gives the two-pick
 * finish task, and returns to the Two Pick view. The timeout retry dialog uses the same texts as
 * colosseum but changes no other state.
 */
using static Cute.Toolbox;
using Wizard;
using WizardDefine;
using Event = Cute.EventExtension;
using UnityEngine;
using System;
using Wizard.Scripts.Network.Task.Arena.TwoPick;

public class Matching_TwoPick : Matching
{
    public Matching_TwoPick()
    {
        errorDialogReturnText = Wizard.Data.SystemText.Get("Battle_0429");
	}

	public override void DoMatching(Action onFinished, int need_init, DO_MATCHING_LOG log)
    {
        base.DoMatching(onFinished, need_init,log);

        var task = new TwoPickDoMatchingTask();
        task.SetParameter(selectDeckID, need_init, (int)log, false);

        ConnectAPI(task, (error) =>
        {
            // When matchingState is 3009, neither the result is applied nor onFinished called
            // here.
            if (Data.DoMatchingDetail.data.matchingState != 3009)
            {
                DoMatchingResultSetting();
                Event.Call(onFinished);
            }
        });
    }

    protected override void TimeOutMessageToRetry()
    {
        // The final false argument is passed unchanged to ErrorDialogWithRetry.
        ErrorDialogWithRetry(Data.SystemText.Get("Battle_0461"), Data.SystemText.Get("Battle_0412"), false);
    }

    public override FinishTaskBase GetBattleFinishTask()
    {
        return new TwoPickFinishBattleTask();
    }

    protected override void GotoDeckSelectScene()
    {
        var param = new UIManager.ChangeViewSceneParam();
        // Both loading overlays are closed only after the switch to the Two Pick view has
        // finished.
        param.OnFinishChangeView = () =>
        {
            UIManager.GetInstance().CloseInSceneLoadingMatching();
            UIManager.GetInstance().CloseInSceneLoadingBattle();
        };
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.TwoPick, param);
    }
}

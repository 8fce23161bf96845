/*
 * Rank-match version of Matching: it sends the rank-battle do-matching request and gives the
 * rank-battle finish task. Returning to deck selection follows the same steps as free battle: open
 * My Page on menu 2, fetch deck info for the current format, then show a deck selection dialog
 * with its own title text.
 */
using System;
using static Cute.Toolbox;
using Wizard;
using Event = Cute.EventExtension;

public class Matching_RankMatch : Matching
{
    public override void DoMatching(Action onFinished, int need_init, DO_MATCHING_LOG log)
    {
        base.DoMatching(onFinished, need_init, log);

        var task = new RankBattleDoMatchingTask();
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

    public override FinishTaskBase GetBattleFinishTask()
    {
        return new RankBattleFinishTask();
    }

    protected override void GotoDeckSelectScene()
    {
        var param = new UIManager.ChangeViewSceneParam();
        param.MyPageMenuIndex = 2;
        param.OnFinishChangeView = () =>
        {
            UIManager.GetInstance().CloseInSceneLoadingMatching();
            UIManager.GetInstance().CloseInSceneLoadingBattle();
            MyPageMenu.Instance.ChangeMenu(2, false);
            var task = new Wizard.DeckInfoTask(false);
            task.SetParameter(Data.CurrentFormat);
            // The coroutine runs on the UIManager instance, and the dialog uses the task's deck
            // group list once the request returns.
            UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task, (result) =>
            {
                DeckSelectUIDialog.Create(
                    Wizard.Data.SystemText.Get("Battle_0006"),
                    task.DeckGroupListData,
                    Data.CurrentFormat,
                    DeckSelectUIDialog.eFormatChangeUIType.SingleFormat,
                    true,
                    (dialog, deckData) =>
                    {
                        FreeAndRankMatchDeckSelectConfirmDialog.Create(dialog, deckData, false);
                    });
            }));
        };
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
    }
}

/*
 * Free-battle version of Matching: it sends the free-battle do-matching request and gives the
 * free-battle finish task. When the last result code is 3010 (PRE_ROTATION_PERIOD_ERROR), the base
 * failure handling is skipped. Going back to deck selection opens My Page, switches to menu 2,
 * fetches deck info for the current format, and then shows a deck selection dialog that leads to a
 * confirm dialog.
 */
using System;
using static Cute.Toolbox;
using Wizard;
using Event = Cute.EventExtension;

public class Matching_Free : Matching
{
	public const int PRE_ROTATION_PERIOD_ERROR = 3010;

	public override void DoMatching(Action onFinished, int need_init, DO_MATCHING_LOG log)
    {
        base.DoMatching(onFinished, need_init,log);

        var task = new FreeBattleDoMatchingTask();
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

	protected override void OnFailed(int code)
	{
		// プリローテーション解放エラーなら特別処理
		if( GetLastResultCode() == PRE_ROTATION_PERIOD_ERROR )
		{
			return;
		}

		base.OnFailed(code);
	}

	public override FinishTaskBase GetBattleFinishTask()
    {
        return new FreeBattleFinishTask();
    }

    protected override void GotoDeckSelectScene()
    {
        var param = new UIManager.ChangeViewSceneParam();
        param.MyPageMenuIndex = 2;
        // Runs only after the view change finishes, so the menu switch and the deck request happen
        // on the new My Page screen.
        param.OnFinishChangeView = () =>
        {
            UIManager.GetInstance().CloseInSceneLoadingMatching();
            UIManager.GetInstance().CloseInSceneLoadingBattle();
            MyPageMenu.Instance.ChangeMenu(2, false);
            var task = new Wizard.DeckInfoTask(false);
            task.SetParameter(Data.CurrentFormat);
            // The deck dialog opens only when the DeckInfoTask request completes, and it uses that
            // task's DeckGroupListData.
            UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task, (result) =>
            {
                DeckSelectUIDialog.Create(
                    Wizard.Data.SystemText.Get("Battle_0005"),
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

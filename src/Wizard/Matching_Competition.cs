/*
 * Runs matchings for competition battles on top of the shared Matching flow. DoMatching sends a
 * competition-specific matching request, and the overrides supply the timeout retry dialog, the
 * battle finish task and the return to the competition lobby.
 */
using System;
using Cute;

namespace Wizard
{
	/// <summary>
	/// コンペティションでのマッチング
	/// </summary>
	public class Matching_Competition : Matching
	{
		public Matching_Competition()
		{
			errorDialogReturnText = Data.SystemText.Get("Sealed_BattleResult_0001");
		}

		public override void DoMatching(Action onFinished, int need_init, DO_MATCHING_LOG log)
		{
			base.DoMatching(onFinished, need_init, log);

			CompetitionBattleDoMatchingTask task = new CompetitionBattleDoMatchingTask(selectDeckID, need_init, (int)log);
			ConnectAPI(task, (resultCode) =>
			{
				// When the server reports a matching state of 3009, neither the result setup nor
				// onFinished runs, so the caller is not notified from this callback.
				if (Data.DoMatchingDetail.data.matchingState != 3009)
				{
					DoMatchingResultSetting();
					onFinished.Call();
				}
			});
		}

		protected override void TimeOutMessageToRetry()
		{
			SystemText systemText = Data.SystemText;
			ErrorDialogWithRetry(systemText.Get("Battle_0461"), systemText.Get("Battle_0412"), false);
			// Unlike the sealed variant, the retry path also clears the rank-matching flag on the
			// competition data.
			Data.ArenaData.CompetitionData.IsRankMatching = false;
		}

		public override FinishTaskBase GetBattleFinishTask()
		{ 
			return new CompetitionBattleFinishTask();
		}

		protected override void GotoDeckSelectScene()
		{
			var uiMgr = UIManager.GetInstance();
			var changeViewSceneParam = new UIManager.ChangeViewSceneParam
			{
				OnFinishChangeView = () =>
				{
					uiMgr.CloseInSceneLoadingMatching();
					uiMgr.CloseInSceneLoadingBattle();
				},
			};
			uiMgr.ChangeViewScene(UIManager.ViewScene.CompetitionLobby, changeViewSceneParam);
		}
	}
}

/*
 * Runs matchings for sealed battles through the shared Matching flow. It sends a sealed-specific
 * matching request and supplies the timeout retry dialog, the sealed battle finish task and a
 * return to the sealed scene.
 */
using System;
using Cute;

namespace Wizard
{
	/// <summary>
	/// シールドバトルでのマッチング
	/// </summary>
	public class Matching_Sealed : Matching
	{
		public Matching_Sealed()
		{
			errorDialogReturnText = Data.SystemText.Get("Sealed_BattleResult_0001");
		}

		public override void DoMatching(Action onFinished, int need_init, DO_MATCHING_LOG log)
		{
			base.DoMatching(onFinished, need_init, log);

			SealedBattleDoMatchingTask task = new SealedBattleDoMatchingTask(selectDeckID, need_init, (int)log);
			ConnectAPI(task, (resultCode) =>
			{
				// A matching state of 3009 skips both the result setup and onFinished; any other
				// state applies the result before notifying the caller.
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
		}

		public override FinishTaskBase GetBattleFinishTask()
		{ 
			return new SealedBattleFinishTask();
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
			// The two loading overlays are closed only after the view change to the sealed scene
			// has finished.
			uiMgr.ChangeViewScene(UIManager.ViewScene.Sealed, changeViewSceneParam);
		}
	}
}

/*
 * Sets up the gathering screen. On first start it hides both the entry and joining panels. It then
 * asks the server for the player's own gathering info without a reload, and when the reply arrives
 * it shows one panel based on the player's role. It builds a top bar whose back button returns to
 * my-page menu index 3 and opens the gathering action menu. It waits for the shared background to
 * finish loading before telling the UI manager the view is ready, and a static helper performs the
 * same return for other screens.
 */
using UnityEngine;
using Cute;
using AuthTypes;
using vsjson;

namespace Wizard
{
	using static Cute.Toolbox;
	public class Gathering : UIBase
	{
		[SerializeField]
		private GatheringEntry _entryRoot;
		[SerializeField]
		private GatheringJoining _joiningRoot;

		//呼ばれるのはシーン遷移が発生してすぐ。
		public override void onFirstStart()
		{
			//初期化処理はここに書く
			_entryRoot.InitializeUI();
			_joiningRoot.InitializeUI();
			// Both panels start hidden; Initialize later activates only the one matching the role,
			// so neither shows until the server reply arrives.
			_entryRoot.gameObject.SetActive(false);
			_joiningRoot.gameObject.SetActive(false);

			IsShowFooterMenu = true;
			base.onFirstStart();

			// The matching notification flag is cleared on entering, and the arena badge is
			// refreshed only when my-page data exists.
			Data.MyPageNotifications.data.GatheringMyPageInfo.IsMatchingNotification = false;
			if (Data.MyPage.data != null)
			{
				UIManager.GetInstance()._Footer.UpdateArenaBadgeIcon();
			}

			// リロード無しで自キャラ・自パーティー情報の取得
			var task = new GatheringGetSelfInfoTask(false);
			// The callback ignores the result code and goes straight to Initialize, which reads
			// task.Info.
			StartCoroutine(NetworkManager.Connect(task, (code) =>
			{
				Initialize(task);
			}));
		}

		private UIManager.ChangeViewSceneParam CreateBackButtonParam()
		{
			// Index 3 and the gathering action menu callback match BackToMyPageForDrop; keep the
			// two in step if the menu layout changes.
			return new UIManager.ChangeViewSceneParam() { MyPageMenuIndex = 3, OnFinishChangeView = () => MyPageMenu.Instance.GoToGatheringActionMenu()  };
		}

		/// <summary>
		/// Gatheringから戻るときの動き
		/// </summary>
		public static void BackToMyPageForDrop()
		{
			UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
			param.MyPageMenuIndex = 3;
			param.OnFinishChangeView = () => MyPageMenu.Instance.GoToGatheringActionMenu();

			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
		}

		private void Initialize(GatheringGetSelfInfoTask task)
		{
			// アクティブな画面の切り替え
			var info = task.Info;
			string topBarText;
			// Role NONE means the player has not joined, so the entry panel is given the task and
			// its own title; any other role shows the joining panel.
			if (info.Role == GatheringRule.eRole.NONE)
			{
				_entryRoot.Initialize(task);
				topBarText = Data.SystemText.Get("Gathering_0002");
			}
			else
			{
				_joiningRoot.Initialize();
				topBarText = Data.SystemText.Get("Gathering_0034");
			}
			_entryRoot.gameObject.SetActive(info.Role == GatheringRule.eRole.NONE);
			_joiningRoot.gameObject.SetActive(info.Role != GatheringRule.eRole.NONE);

			//参加画面全体の情報を更新
			_joiningRoot.OnReceiveSelfInfo(info);

			// ギャザリングトップバー処理
			var topBar = UIManager.GetInstance().CreateTopBar(gameObject, topBarText, UIManager.ViewScene.MyPage, true, CreateBackButtonParam());
			topBar.gameObject.layer = LayerMask.NameToLayer("MyPage");

			StartCoroutine(WaitForCommonBackGround(() =>
			{
				UIManager.GetInstance().OnReadyViewScene();
			}));

		}

		/// <summary>
		/// Polls once per frame, first until the background's LOD flag is set and then until its
		/// effects finish loading; onComplete may be null.
		/// </summary>
		private System.Collections.IEnumerator WaitForCommonBackGround(System.Action onComplete)
		{
			while (!CommonBackGround.Instance.IsFinishLod)
			{
				yield return null;
			}
			while (!CommonBackGround.Instance.IsFinishEffectLoading())
			{
				yield return null;
			}
			if (onComplete != null)
			{
				onComplete();
			}
		}

		public override bool IsUseCommonBackground()
		{
			return true;
		}
	}
}

/*
 * Runs the result screen's home, retry and mission buttons. Setup hides the two scene buttons and
 * binds each click to MoveTo with the scene a subclass returns; Show then turns on only the
 * buttons whose scene is not None and repositions the grid. The first click plays the decide sound
 * and ends the battle toward its scene, and later clicks are dropped until Setup runs again. The
 * mission button refreshes mission info over the network before the controller builds its list.
 */
using UnityEngine;

/// <summary>
/// リザルト画面のボタンから次の画面へ進める
/// Setup でボタンを隠して押したときの行き先をつなぎ、Show でこのバトルの種類が使うボタンを出す。
/// 押すとバトルを片付けて (BattleControl.BattleEnd) その画面へ移る。
/// </summary>
public abstract class NextSceneSelectorBase : INextSceneSelector
{
	protected readonly BattleResultUIController _controller;
	protected bool _isWin;
	private bool _isMoving;

	protected NextSceneSelectorBase(BattleResultUIController controller)
	{
		_controller = controller;
	}

	/// <summary>ホームボタンで移る画面 (None ならボタンを出さない)</summary>
	protected abstract UIManager.ViewScene HomeScene { get; }

	/// <summary>リトライボタンで移る画面 (None ならボタンを出さない)</summary>
	protected virtual UIManager.ViewScene RetryScene
	{
		get { return UIManager.ViewScene.None; }
	}

	public void Setup(bool isWin, GameObject gameObject)
	{
		_isWin = isWin;
		// Cleared so that a selector set up again accepts a click again.
		_isMoving = false;
		SetupButton(_controller.HomeBtnObj, HomeScene);
		SetupButton(_controller.RetryBtnObj, RetryScene);
		UIEventListener.Get(_controller.MissionBtnObj.gameObject).onClick = go => OpenMission();
	}

	/// <summary>ミッションボタン: ミッションを読み直して一覧のダイアログを出す (CreateMissionList がローディングを閉じる)</summary>
	protected virtual void OpenMission()
	{
		UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
		Wizard.MissionInfoTask task = GameMgr.GetIns().GetMissionInfoTask();
		task.SetParameter();
		_controller.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, result => _controller.CreateMissionList()));
	}

	public void Show()
	{
		_controller.HomeBtnObj.gameObject.SetActive(HomeScene != UIManager.ViewScene.None);
		_controller.RetryBtnObj.gameObject.SetActive(RetryScene != UIManager.ViewScene.None);
		_controller.ButtonGrid.Reposition();
	}

	private void SetupButton(NguiObjs button, UIManager.ViewScene scene)
	{
		button.gameObject.SetActive(false);
		// Bound even when the scene is None; MoveTo drops that case.
		UIEventListener.Get(button.gameObject).onClick = go => MoveTo(scene);
	}

	/// <summary>一度だけ、バトルを片付けて画面を移る</summary>
	protected virtual void MoveTo(UIManager.ViewScene scene)
	{
		if (_isMoving || scene == UIManager.ViewScene.None)
		{
			return;
		}
		// Set before BattleEnd so that a second click during the change of screen stops at the
		// guard above.
		_isMoving = true;
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
		GameMgr.GetIns().GetBattleCtrl().BattleEnd(scene);
	}
}

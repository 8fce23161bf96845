using UnityEngine;
using Wizard;

/// <summary>
/// The home (MyPage) side of a screen change: the background shared by the menu screens
/// (CommonBackGround, a screen of its own under the view layer, made when the home or a screen
/// that uses it opens and freed by the battle, as is the footer), the page the home opens on, and the footer mark.
/// </summary>
public partial class UIManager
{
	private void PrepareCommonBackGround(UIBase next)
	{
		PrepareFooterMenu(next);
		if (next.ViewScene != ViewScene.MyPage && !next.IsUseCommonBackground())
		{
			return;
		}
		// Made before, it shows again (a matching left before its battle hid every screen).
		if (GetView(ViewScene.CommonBackGround) != null)
		{
			GetView(ViewScene.CommonBackGround).gameObject.SetActive(true);
			return;
		}
		GameObject backGroundObject = new GameObject(ViewScene.CommonBackGround.ToString());
		backGroundObject.transform.parent = _viewLayerObject.transform;
		backGroundObject.layer = _viewLayerObject.layer;
		CommonBackGround background = backGroundObject.AddComponent<CommonBackGround>();
		background.ViewScene = ViewScene.CommonBackGround;
		_views[ViewScene.CommonBackGround] = background;
		background.FirstStartView();
		// Made (again after a battle), it loads the home's background, which the screens that use it wait for (the gathering's page, left to from a room, before its fade opens).
		background.ChangeMyPageBG();
	}

	//! The title hands over with a simple change and a change lock (NextSceneSwitcher); the next screen gives it back when it is ready or destroys the title.
	private bool _titleHandOverLock;

	private void ReleaseTitleHandOver(ViewScene destroyed)
	{
		if (destroyed == ViewScene.Title && _titleHandOverLock)
		{
			_titleHandOverLock = false;
			Force_Decrement_LockCountChangeView();
		}
	}

	private void OnViewOpened(ViewScene before, UIBase next, ChangeViewSceneParam param)
	{
		_titleHandOverLock |= before == ViewScene.Title && param.IsSimpleChange;
		if (param.IsUpdateFooterMenuTexture)
		{
			UpdateFooterMenuTexture(next.ViewScene);
		}
		if (next.ViewScene != ViewScene.MyPage)
		{
			param.OnFinishChangeView.Call();
			return;
		}
		// Coming from another screen the home sets up again and shows the page once its my-page
		// request is answered; on the home itself only the page changes. The change finishes
		// (OnFinishChangeView) once the page shows (at once for a home with no pages).
		if (before != ViewScene.MyPage || MyPageMenu.Instance == null)
		{
			StartCoroutine(OpenMyPage(param));
		}
		else
		{
			MyPageMenu.Instance.ChangeMenu(param.MyPageMenuIndex, param.IsCutCardMotion);
			// The home is set up already: the footer that its opening hid shows again, as its set-up shows it, and the fade the change closed opens.
			ShowFooterMenu(true);
			CreatFadeOpen();
			param.OnFinishChangeView.Call();
		}
	}

	private System.Collections.IEnumerator OpenMyPage(ChangeViewSceneParam param)
	{
		Coroutine open = StartCoroutine(MyPageMenu.OnMyPageOpen(this, param));
		if (MyPageMenu.Instance != null)
		{
			yield return open;
		}
		param.OnFinishChangeView.Call();
	}
}

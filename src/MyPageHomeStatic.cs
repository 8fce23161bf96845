/*
 * Wraps the home screen's centre card display, character menu and card detail behind one
 * component: showing and hiding toggle a single contents root, and most card work is handed to the
 * centre card object. Show activates the root, refreshes the field of view of the scene's
 * perspective cameras, then moves the card in. Initialize links the card detail to the page menu,
 * and the character menu saves its centre card index when this component is destroyed.
 */
using System;
using UnityEngine;

public class MyPageHomeStatic : MonoBehaviour
{
	[SerializeField] private MyPageCenterCard _centerCardMove;

	[SerializeField] private MyPageCharaMenu _charaMenu;
	[SerializeField] private MyPageCardDetail _cardDetail;
	[SerializeField] private GameObject _contentsRoot;
	[SerializeField] private MyPageMenu _myPageMenu;

	public bool CardLoadFinish => _centerCardMove.CardLoadFinish;

	public void SetActive(bool isActive)
	{
		_contentsRoot.SetActive(isActive);
	}

	public void CenterCardCreateStart(Action onFinish)
	{
		_centerCardMove.LoadDeckInfo(onFinish);
	}

	public void OnDestroy()
	{
		if (_charaMenu != null)
		{
			_charaMenu.SaveCenterCardIndex();
		}
	}

	public void Show()
	{
		_contentsRoot.SetActive(true);
		// The root is activated first because FindObjectsOfType only returns active objects, so
		// cameras under the contents root are only refreshed once it is on.
		foreach (var aspectCamera in FindObjectsOfType<AspectCameraPerspective>()) aspectCamera.UpdateFov();
		_centerCardMove.MoveInCameraCard();
	}

	public void StartCardUpAnimation()
	{
		_centerCardMove.MoveInCameraCard();
	}

	public void Hide()
	{
		_contentsRoot.SetActive(false);
	}

	public int GetDetailCardCount()
	{
		return _centerCardMove.GetDetailCardCount();
	}

	public void Initialize()
	{
		_cardDetail.MyPageMenuClass = _myPageMenu;
	}

	public void SetTutorialMode()
	{
		UIManager.SetObjectToGrey(_charaMenu.EvolutionButton.gameObject);
	}

	public void FinishFirstTips()
	{
		// The active state is read before un-greying and set again afterwards, so the button keeps
		// whatever visibility it had before the call.
		var activeSelf = _charaMenu.EvolutionButton.gameObject.activeSelf;
		UIManager.SetObjectToGrey(_charaMenu.EvolutionButton.gameObject, false);
		_charaMenu.EvolutionButton.gameObject.SetActive(activeSelf);
	}

	public void ReloadCardCircle()
	{
		_centerCardMove.ReloadCardCircle();
	}
}

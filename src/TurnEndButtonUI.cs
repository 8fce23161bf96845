/*
 * Shows and hides the turn end button, switches whether it can be pressed, and runs its show and
 * pulse effects. IsShown records whether the button is out, so Recovery and the pulse call can act
 * on it; _isButtonForcedOff keeps it unpressable and unpulsed. A missing effect or button is
 * skipped.
 */
using UnityEngine;
using Wizard.Battle.View;

/// <summary>
/// ターン終了ボタン: 出し入れ、押せるかどうか、押せるときに脈打つエフェクト
/// </summary>
public class TurnEndButtonUI : MonoBehaviour, ITurnEndButtonUI
{
	[SerializeField]
	private UIButton _turnEndButton;

	/// <summary>ボタンを出したときのエフェクト</summary>
	[SerializeField]
	private GameObject _showEffect;

	/// <summary>すぐにターンを終えられるときに脈打つエフェクト</summary>
	[SerializeField]
	private GameObject _pulsateEffect;

	public bool _isButtonForcedOff { get; set; }

	public bool IsShown { get; private set; }

	public void ShowBtn(bool showEffect)
	{
		IsShown = true;
		GameObject button = GetTurnEndButton();
		button.SetActive(true);
		// Showing the button leaves it unpressable while _isButtonForcedOff is set.
		SetButtonEnabled(!_isButtonForcedOff);
		if (_showEffect != null)
		{
			_showEffect.SetActive(showEffect);
		}
	}

	public void HideBtn()
	{
		IsShown = false;
		SetButtonEnabled(false);
		DisableEndTurnPulsateEffect();
		if (_showEffect != null)
		{
			_showEffect.SetActive(false);
		}
	}

	public void DisableButton()
	{
		SetButtonEnabled(false);
		DisableEndTurnPulsateEffect();
	}

	/// <summary>バトルの復帰のあと、出ていたなら押せる状態に戻す</summary>
	public void Recovery()
	{
		if (IsShown)
		{
			SetButtonEnabled(!_isButtonForcedOff);
		}
	}

	public void EnableEndTurnPulsateEffect()
	{
		if (_pulsateEffect != null)
		{
			// A call while hidden or forced off turns the pulse off instead of on.
			_pulsateEffect.SetActive(IsShown && !_isButtonForcedOff);
		}
	}

	public void DisableEndTurnPulsateEffect()
	{
		if (_pulsateEffect != null)
		{
			_pulsateEffect.SetActive(false);
		}
	}

	public Vector3 GetBtnPosition()
	{
		return GetTurnEndButton().transform.position;
	}

	public GameObject GetTurnEndButton()
	{
		// With no button assigned, this component's own object is shown and positioned instead.
		return _turnEndButton != null ? _turnEndButton.gameObject : gameObject;
	}

	private void SetButtonEnabled(bool isEnabled)
	{
		if (_turnEndButton != null)
		{
			_turnEndButton.isEnabled = isEnabled;
		}
	}
}

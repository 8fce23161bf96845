/*
 * Turns the hand's state (normal or focused) and its card count into a position, rotation and
 * scale for each card, using a calculator chosen from a player setting. Subclasses supply the base
 * position, the calculator and the actual rearranging or hiding. They call RecalculateTRS to fill
 * the arrays that the index getters then read.
 */
using System.Collections.Generic;
using Wizard;
using Wizard.Battle.View;
using UnityEngine;

/// <summary>
/// 手札の配置を管理するクラス
/// 手札の状態 (通常/拡大) と枚数から各カードの位置・回転・拡縮を計算し、手札のオブジェクトにカードを付ける。
/// </summary>
public abstract class HandControl
{
	/// <summary>
	/// 手札の状態。Normal と Unfocus は同じ (縮小して画面下に並んだ状態)。
	/// </summary>
	public enum HandState
	{
		Normal,
		/// <summary>
		/// Unfocus has the same value as Normal, so the two compare equal and cannot both be switch
		/// labels.
		/// </summary>
		Unfocus = Normal,
		Focus,
	}

	/// <summary>
	/// 手札の表裏
	/// </summary>
	protected enum HandVisible
	{
		Visible,
		Invisible,
	}

	protected readonly GameObject _gameObject;
	protected readonly BattleCamera _battleCamera;
	protected HandVisible _handVisible = HandVisible.Visible;
	protected HandState _handState = HandState.Normal;

	/// <summary>最後に計算した各カードの位置・回転・拡縮 (手札の順)</summary>
	protected Vector3[] _cardPos = new Vector3[0];
	protected Vector3[] _cardRot = new Vector3[0];
	protected Vector3[] _cardScale = new Vector3[0];

	private HandTRSCalculatorBase _calculator;
	private ArrangeType _arrangeType;

	/// <summary>手札のオブジェクトの基準位置</summary>
	public abstract Vector3 BaseHandPos { get; }

	protected HandControl(GameObject gameObject, BattleCamera battleCamera)
	{
		_gameObject = gameObject;
		_battleCamera = battleCamera;
		// The abstract factory runs from the base constructor, before a subclass's constructor
		// body, so an override must not rely on fields that body sets. Setting changes made later
		// apply only through UpdateArrangeType.
		_arrangeType = GetArrangeTypeSetting();
		_calculator = CreateHandCardTRSCalculator(_arrangeType);
	}

	/// <summary>並べ方に応じた位置計算クラスを作る</summary>
	protected abstract HandTRSCalculatorBase CreateHandCardTRSCalculator(ArrangeType type);

	/// <summary>手札を再配置する</summary>
	public abstract void RearrangeHand(float time, List<IBattleCardView> battleCardViewList, bool isNewReplayMoveTurn = false);

	/// <summary>手札を隠す (表裏を切り替える)</summary>
	public abstract void HideHand(float time, List<IBattleCardView> battleCardViewList);

	/// <summary>
	/// 設定の並べ方 (コスト情報の確定使用表示がオンなら平行、そうでなければ扇状)
	/// </summary>
	private static ArrangeType GetArrangeTypeSetting()
	{
		return PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.FIXEDUSE_COST_INFO) ? ArrangeType.Flat : ArrangeType.Fan;
	}

	/// <summary>
	/// 設定が変わっていれば位置計算クラスを作り直す
	/// </summary>
	public void UpdateArrangeType()
	{
		var type = GetArrangeTypeSetting();
		// An unchanged setting keeps the current calculator instance.
		if (type == _arrangeType)
		{
			return;
		}
		_arrangeType = type;
		_calculator = CreateHandCardTRSCalculator(_arrangeType);
	}

	public HandState GetHandState()
	{
		return _handState;
	}

	public void SetHandState(HandState state)
	{
		_handState = state;
	}

	/// <summary>手札が表向きか</summary>
	public bool IsVisibleHand()
	{
		return _handVisible == HandVisible.Visible;
	}

	/// <summary>
	/// 手札の枚数に合わせて各カードの位置・回転・拡縮を計算し直す
	/// </summary>
	protected void RecalculateTRS(int handMax)
	{
		// New arrays replace the old ones on each call. A handMax of 0 leaves them empty, so the
		// getters return their fallbacks.
		_cardPos = new Vector3[handMax];
		_cardRot = new Vector3[handMax];
		_cardScale = new Vector3[handMax];
		for (int i = 0; i < handMax; i++)
		{
			// The current _handState is read here, so SetHandState must come before this call for
			// the new state to show.
			_calculator.CalcTRS(_handState, handMax, i, ref _cardPos[i], ref _cardRot[i], ref _cardScale[i]);
		}
	}

	/// <summary>最後の計算での index 番目のカードの位置 (範囲外は基準位置)</summary>
	public Vector3 GetHandCardPos(int index)
	{
		if (index < 0 || index >= _cardPos.Length)
		{
			return BaseHandPos;
		}
		return _cardPos[index];
	}

	/// <summary>最後の計算での index 番目のカードの回転 (範囲外は回転なし)</summary>
	public Vector3 GetHandCardRot(int index)
	{
		if (index < 0 || index >= _cardRot.Length)
		{
			return Vector3.zero;
		}
		return _cardRot[index];
	}

	/// <summary>
	/// 手札のオブジェクトを基準位置に置く
	/// </summary>
	public void SetHandPosition()
	{
		if (_gameObject == null)
		{
			return;
		}
		_gameObject.transform.localPosition = BaseHandPos;
	}

	/// <summary>
	/// カードを手札のオブジェクトの子にする (ワールド座標は保つ)
	/// </summary>
	public void AttachCardView(IBattleCardView cardView)
	{
		if (_gameObject == null || cardView == null || cardView.GameObject == null)
		{
			return;
		}
		// With worldPositionStays true the card keeps its on-screen pose and only its local
		// transform is recomputed under the hand.
		cardView.GameObject.transform.SetParent(_gameObject.transform, true);
	}
}

/*
 * Lays out the player's hand and turns it face up or face down. The constructor sets the starting
 * _handVisible. In a watch battle it follows the watch manager's IsHandCardInvisible flag, and a
 * CanNotTouchCardVfx is registered when the hand starts hidden; otherwise the hand starts visible.
 * RearrangeHand and HideHand filter the hand, call RecalculateTRS with that count and read the
 * computed arrays by index. HideHand also flips the visibility state, turns each card by an extra
 * 180° on Y to show its back, and registers or ends the Vfx so it exists while the hand is hidden.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using UnityEngine;

/// <summary>
/// HandControlのプレイヤー用クラス
/// </summary>
public class HandControlPlayer : HandControl
{
	/// <summary>
	/// Added to the calculator's rotation: the front offset leaves it unchanged, the back offset
	/// adds 180° on Y, e.g. (0,-5,0) becomes (0,175,0).
	/// </summary>
	private static readonly Vector3 CARD_FRONT_ROTATION = new Vector3(0f, 0f, 0f);
	private static readonly Vector3 CARD_BACK_ROTATION = new Vector3(0f, 180f, 0f);

	private static readonly Vector3 HAND_POS_PLAYER = new Vector3(500f, -510f, 10f);
	public override Vector3 BaseHandPos { get { return HAND_POS_PLAYER; } }

	/// <summary>
	/// Held so HideHand can end it later; null means no such Vfx is active.
	/// </summary>
	private CanNotTouchCardVfx _canNotTouchCardVfx;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="gameObject"></param>
	/// <param name="battleCamera"></param>
	public HandControlPlayer(GameObject gameObject, BattleCamera battleCamera) : base(gameObject, battleCamera)
	{
		if (GameMgr.GetIns().IsWatchBattle)
		{
			var watch = BattleManagerBase.GetIns() as NetworkWatchBattleMgr;
			if (watch.IsHandCardInvisible)
			{
				_canNotTouchCardVfx = new CanNotTouchCardVfx(true, false);
				BattleManagerBase.GetIns().VfxMgr.RegisterImmediateVfx(_canNotTouchCardVfx);
			}
			_handVisible = watch.IsHandCardInvisible ? HandVisible.Invisible : HandVisible.Visible;
		}
		else
		{
			_handVisible = HandVisible.Visible;
		}
	}

	protected override HandTRSCalculatorBase CreateHandCardTRSCalculator(ArrangeType type)
	{
		// 観戦の場合、扇状タイプのみ表示タイプを変更しているため、強制的に平行タイプにする
		if (GameMgr.GetIns().IsWatchBattle)
		{
			type = ArrangeType.Flat;
		}
		
		if (type == ArrangeType.Flat)
		{
			return new HandTRSCalculatorPlayerFlat(BaseHandPos);
		}
		else
		{
			return new HandTRSCalculatorPlayerFan(BaseHandPos, _battleCamera);
		}
	}

	/// <summary>
	/// 手札を再配置する
	/// カードの位置を計算してiTweenで移動・回転・拡縮を行う
	/// </summary>
	/// <param name="time">iTweenの時間</param>
	/// <param name="battleCardViewList">手札リスト</param>
	public override void RearrangeHand(float time, List<IBattleCardView> battleCardViewList, bool isNewReplayMoveTurn = false)
	{
		// プレイキューに入っていないカードはスキップする
		List<IBattleCardView> handCardViewList = battleCardViewList.Where(c => (c._hasCardEnteredPlayQueue == false)).ToList();

		// WorldViewは手札から除外
		handCardViewList = handCardViewList.FindAll(cardView => cardView.isHiddenFromHandView == false);

		GameObject gameObject;
		int i = 0;
		RecalculateTRS(handCardViewList.Count);
		foreach (IBattleCardView cardView in handCardViewList)
		{
			gameObject = cardView.GameObject;

			// A card already moving keeps its motion, but i still advances so later cards keep
			// their own slots: with three cards and card 1 moving, card 2 still takes _cardPos[2].
			if (cardView.GetIsOnMove())
			{
				i++;
				continue;
			}

			iTween.Stop(gameObject);
			// iTween.Stop(gameObject) の完了を待たずに次の処理を行ってしまうと
			// iTween でセットされていた値が反映されてしまい、正しく移動しないため
			// 強制的に iTween の完了までに適用されているものを削除しておく
			iTween[] arrTween = gameObject.GetComponents<iTween>();
			for (int j = 0; j < arrTween.Length; ++j)
			{
				Object.DestroyImmediate(arrTween[j]);
			}

			// On a new replay move turn the card is set in place at once and the time argument is
			// not used.
			if (isNewReplayMoveTurn == true)
			{
				gameObject.transform.localPosition = _cardPos[i];
			}
			else
			{
				iTween.MoveTo(gameObject, iTween.Hash(
					"position",     _cardPos[i],
					"time",         time,
					"islocal",      true,
					"easetype",     iTween.EaseType.easeOutQuad
				));
			}

			if (isNewReplayMoveTurn == true)
			{
				gameObject.transform.localRotation = Quaternion.Euler((_cardRot[i] + (IsVisibleHand() ? CARD_FRONT_ROTATION : CARD_BACK_ROTATION)));
				gameObject.transform.localScale = _cardScale[i];
			}
			else
			{
				iTween.RotateTo(gameObject, iTween.Hash(
					"rotation",     _cardRot[i] + (IsVisibleHand() ? CARD_FRONT_ROTATION : CARD_BACK_ROTATION),
					"time",         time,
					"islocal",      true,
					"easetype",     iTween.EaseType.easeOutQuad
				));
				iTween.ScaleTo(gameObject, iTween.Hash(
					"scale",        _cardScale[i],
					"time",         time,
					"islocal",      true,
					"easetype",     iTween.EaseType.easeOutQuad
				));
			}
			i++;
		}
	}

	/// <summary>
	/// 隠す
	/// </summary>
	/// <param name="time">iTweenの時間</param>
	/// <param name="battleCardViewList">手札リスト</param>
	public override void HideHand(float time, List<IBattleCardView> battleCardViewList)
	{
		// プレイキューに入っていないカードはスキップする
		List<IBattleCardView> handCardViewList = battleCardViewList.Where(c => (c._hasCardEnteredPlayQueue == false)).ToList();
		
		// WorldViewは手札から除外
		handCardViewList = handCardViewList.FindAll(cardView => cardView.isHiddenFromHandView == false);

		GameObject gameObject;
		int i = 0;
		RecalculateTRS(handCardViewList.Count);

		// The visibility is flipped before the loop so the rotations below already use the new
		// state: a visible hand is turned face down and a hidden one face up. Unlike
		// RearrangeHand, running tweens are not stopped first.
		_handVisible = IsVisibleHand() ? HandVisible.Invisible : HandVisible.Visible;
		foreach (IBattleCardView cardView in handCardViewList)
		{
			gameObject = cardView.GameObject;

			if (cardView.GetIsOnMove())
			{
				i++;
				continue;
			}

			iTween.MoveTo(gameObject, iTween.Hash(
				"position",     _cardPos[i],
				"time",         time,
				"islocal",      true,
				"easetype",     iTween.EaseType.easeOutQuad
			));
			iTween.RotateTo(gameObject, iTween.Hash(
				"rotation",     _cardRot[i] + (IsVisibleHand() ? CARD_FRONT_ROTATION : CARD_BACK_ROTATION),
				"time",         time,
				"islocal",      true,
				"easetype",     iTween.EaseType.easeOutQuad
			));
			iTween.ScaleTo(gameObject, iTween.Hash(
				"scale",        _cardScale[i],
				"time",         time,
				"islocal",      true,
				"easetype",     iTween.EaseType.easeOutQuad
			));
			i++;
		}

		// The null checks keep at most one Vfx registered across repeated calls.
		if (IsVisibleHand())
		{
			// Vfxが登録されていたら消す
			if (_canNotTouchCardVfx != null)
			{
				_canNotTouchCardVfx.End(false);
				_canNotTouchCardVfx = null;
			}
		}
		else
		{
			// Vfxが登録されていなかったら登録する
			if (_canNotTouchCardVfx == null)
			{
				_canNotTouchCardVfx = new CanNotTouchCardVfx(true, false);
				BattleManagerBase.GetIns().VfxMgr.RegisterImmediateVfx(_canNotTouchCardVfx);
			}
		}
	}
}

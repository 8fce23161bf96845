/*
 * Lays out the opponent's hand cards. A flat or fan position calculator is chosen first, then
 * every card still counted as in the hand is moved to the slot that calculator produced, either
 * tweened over time or placed at once. RearrangeHand drops cards already in the play queue or
 * hidden from the hand view. It calls RecalculateTRS with the remaining count, then reads
 * _cardPos, _cardRot and _cardScale by the same running index, so the filtered list and the
 * recalculated arrays must stay the same length. HideHand does nothing on this side.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View;
using UnityEngine;

/// <summary>
/// HandControlの敵用クラス
/// </summary>
public class HandControlEnemy : HandControl
{
	/// <summary>
	/// Base point of the enemy hand, handed to each calculator, whose Unfocus positions add its x.
	/// </summary>
	private static readonly Vector3 HAND_POS_ENEMY = new Vector3(-500f, 530f, 10f);
	public override Vector3 BaseHandPos { get { return HAND_POS_ENEMY; } }

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="gameObject"></param>
	/// <param name="battleCamera"></param>
	public HandControlEnemy(GameObject gameObject, BattleCamera battleCamera) : base(gameObject, battleCamera)
	{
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
			return new HandTRSCalculatorEnemyFlat(BaseHandPos);
		}
		else
		{
			return new HandTRSCalculatorEnemyFan(BaseHandPos);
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
		// The arrays must be refilled for this count before the loop, because i indexes them in
		// step with the filtered list; a card skipped by the filters takes no slot.
		RecalculateTRS(handCardViewList.Count());
		foreach (IBattleCardView cardView in handCardViewList)
		{
			gameObject = cardView.GameObject;

			iTween.Stop(gameObject);
			// iTween.Stop(gameObject) の完了を待たずに次の処理を行ってしまうと
			// iTween でセットされていた値が反映されてしまい、正しく移動しないため
			// 強制的に iTween の完了までに適用されているものを削除しておく
			iTween[] arrTween = gameObject.GetComponents<iTween>();
			for (int j = 0; j < arrTween.Length; ++j)
			{
				Object.DestroyImmediate(arrTween[j]);
			}

			// A time of zero or less places the card at once; _cardRot holds Euler angles, so it
			// is converted with Quaternion.Euler here, while the tweened branch passes the angles
			// straight to RotateTo.
			if (time > 0f)
			{
				iTween.MoveTo(gameObject, iTween.Hash(
					"position",     _cardPos[i],
					"time",         time,
					"islocal",      true,
					"easetype",     iTween.EaseType.easeInOutQuad
				));
				iTween.RotateTo(gameObject, iTween.Hash(
					"rotation",     _cardRot[i],
					"time",         time,
					"islocal",      true,
					"easetype",     iTween.EaseType.easeInOutQuad
				));
				// Scale eases with easeInExpo, while move and rotate use easeInOutQuad, so with
				// equal times the scale change lags behind the motion.
				iTween.ScaleTo(gameObject, iTween.Hash(
					"scale",        _cardScale[i],
					"time",         time,
					"islocal",      true,
					"easetype",     iTween.EaseType.easeInExpo
				));
			}
			else
			{
				gameObject.transform.localPosition = _cardPos[i];
				gameObject.transform.localRotation = Quaternion.Euler(_cardRot[i]);
				gameObject.transform.localScale = _cardScale[i];
			}
			i++;
		}
	}

	/// <summary>
	/// 手札を表示する
	/// </summary>
	/// <param name="time">iTweenの時間</param>
	/// <param name="battleCardViewList">手札リスト</param>
	public override void HideHand(float time, List<IBattleCardView> battleCardViewList)
	{
		// 敵の場合は手札はデフォルトで表示されているので、何もしない
	}
}

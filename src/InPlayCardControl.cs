/*
 * Computes x offsets for board cards, centred on the board object's origin, plus a separate row
 * for cards beyond MAX_IN_PLAY_COUNT; RearrangePlayerInplay applies the centred offsets to views,
 * tweening or snapping them.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View;

/// <summary>
/// 場のカードの配置を計算するクラス
/// 場のカードを中央揃えで横一列に並べる。場からあふれたカードは列の右側に並べる。
/// </summary>
public class InPlayCardControl
{
	/// <summary>場のカード同士の間隔</summary>
	public const float CARD_INTERVAL = 220f;

	/// <summary>場に並ぶカードの上限</summary>
	public const int MAX_IN_PLAY_COUNT = 5;

	private readonly GameObject _gameObject;

	public InPlayCardControl(GameObject gameObject)
	{
		_gameObject = gameObject;
	}

	/// <summary>count 枚並んだときの index 番目のローカル座標</summary>
	public Vector3 GetLocalPosition(int index, int count)
	{
		// Example for count 3: indexes 0, 1, 2 give -220, 0, 220; for count 4, index 0 gives -1.5
		// * 220 = -330.
		float x = (index - (count - 1) * 0.5f) * CARD_INTERVAL;
		return new Vector3(x, 0f, 0f);
	}

	/// <summary>あふれたカードの index 番目のローカル座標 (自分は右、相手は左へ伸びる)</summary>
	public Vector3 GetOverflowLocalPosition(int overflowIndex, bool isPlayer)
	{
		// Starts one interval past the outer slot of a full board: overflow 0 gives (2 + 1) * 220
		// = 660, overflow 1 gives 880, negated for the opponent.
		float x = ((MAX_IN_PLAY_COUNT - 1) * 0.5f + 1 + overflowIndex) * CARD_INTERVAL;
		return new Vector3(isPlayer ? x : -x, 0f, 0f);
	}

	/// <summary>ローカル座標を場のオブジェクトのワールド座標にする</summary>
	public Vector3 ToGlobal(Vector3 localPosition)
	{
		// With no board object the local position is returned as it is.
		if (_gameObject == null)
		{
			return localPosition;
		}
		return _gameObject.transform.TransformPoint(localPosition);
	}

	/// <summary>
	/// 場のカードを並べ直す
	/// 隠しているカード (召喚演出の途中など) も枠は取るが、動かさない。time が 0 以下ならその場に置く。
	/// </summary>
	public void RearrangePlayerInplay(float time, List<IBattleCardView> battleCardViewList)
	{
		int count = battleCardViewList.Count;
		for (int i = 0; i < count; i++)
		{
			var cardView = battleCardViewList[i];
			// Skipped views still count in i and count, so the other cards keep the gap left for
			// them.
			if (cardView.isHiddenFromInPlayView || cardView.GameObject == null)
			{
				continue;
			}
			var cardObject = cardView.GameObject;
			var position = GetLocalPosition(i, count);
			// Stopping first keeps an older tween from pulling the card toward a previous target.
			iTween.Stop(cardObject);
			if (time > 0f)
			{
				iTween.MoveTo(cardObject, iTween.Hash(
					"position", position,
					"time", time,
					"islocal", true,
					"easetype", iTween.EaseType.easeOutQuad
				));
			}
			else
			{
				cardObject.transform.localPosition = position;
			}
		}
	}
}

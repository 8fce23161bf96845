/*
 * Keeps the attack pairs now in play and mirrors each one into both cards' views through the
 * static hooks declared at the end, which the card-view part implements. Registering a pair
 * enqueues it on both views. Removing a pair dequeues it and returns a vfx that drops each card
 * only when no other pair still holds it. CancelAttackSelect clears the enemy's selected marks
 * and, when asked, empties every pair at once.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// 攻撃の組 (攻撃するカードと攻撃されるカード) を覚え、攻撃の間カードを浮かせ、終わったら地面に戻す
/// </summary>
public partial class AttackSelectControl
{
	/// <summary>組の片方のカード: 浮き終わって攻撃できる状態か</summary>
	public class AttackCard
	{
		public readonly IBattleCardView _cardView;
		/// <summary>
		/// Set true by StartCardIdling once the card is floating and can attack.
		/// </summary>
		public bool _isReady;

		public AttackCard(IBattleCardView cardView)
		{
			_cardView = cardView;
			_isReady = false;
		}
	}

	public class AttackPair
	{
		public readonly AttackCard _attackInitiator;
		public readonly AttackCard _attackTarget;

		public AttackPair(IBattleCardView attackInitiator, IBattleCardView attackTarget)
		{
			_attackInitiator = new AttackCard(attackInitiator);
			_attackTarget = new AttackCard(attackTarget);
		}

		public bool Involves(IBattleCardView view)
		{
			return _attackInitiator._cardView == view || _attackTarget._cardView == view;
		}
	}

	protected readonly List<AttackPair> _attackPairs = new List<AttackPair>();

	/// <summary>カードを浮かせたり戻したりできるか (リーダーや見た目のないカードは動かさない)</summary>
	public bool IsCardTranslatable(IBattleCardView cardView)
	{
		return cardView != null && !(cardView is IClassBattleCardView) && cardView.CardWrapObject != null;
	}

	/// <summary>組を覚え、両方のカードにその組に加わっていることを持たせる</summary>
	public virtual void RegisterAttackPair(AttackPair attackPair)
	{
		_attackPairs.Add(attackPair);
		Enqueue(attackPair._attackInitiator._cardView, attackPair);
		Enqueue(attackPair._attackTarget._cardView, attackPair);
	}

	/// <summary>攻撃の終わった組を外し、もうどの組にもいないカードを地面に戻す演出</summary>
	public virtual VfxBase RemoveAttackPairVfx(IBattleCardView attackInitiator, IBattleCardView attackTarget)
	{
		// Matches the exact order given: a pair registered as (A, B) is not found by (B, A), and
		// then nothing is removed and an empty vfx comes back.
		AttackPair pair = _attackPairs.FirstOrDefault(p => p._attackInitiator._cardView == attackInitiator && p._attackTarget._cardView == attackTarget);
		if (pair == null)
		{
			return NullVfx.GetInstance();
		}
		// The pair leaves the list before the reset so that it no longer holds the cards up. If A
		// attacks both B and C, removing (A, B) drops B while A stays up for (A, C).
		_attackPairs.Remove(pair);
		Dequeue(attackInitiator, pair);
		Dequeue(attackTarget, pair);
		return ParallelVfxPlayer.Create(ResetCardAfterAttack(attackInitiator), ResetCardAfterAttack(attackTarget));
	}

	/// <summary>攻撃のあとカードを地面に戻す (まだ別の組にいるカードは戻さない)</summary>
	public virtual VfxBase ResetCardAfterAttack(IBattleCardView cardToReset)
	{
		VfxBase vfx = NullVfx.GetInstance();
		if (IsCardTranslatable(cardToReset) && !_attackPairs.Any(p => p.Involves(cardToReset)))
		{
			CreateFallToGroundVfx(cardToReset, ref vfx);
		}
		return vfx;
	}

	/// <summary>攻撃を待つ間、カードは浮いたまま: 組の中のこのカードを攻撃できる状態にする</summary>
	public virtual void StartCardIdling(IBattleCardView battleCardView)
	{
		foreach (AttackPair pair in _attackPairs)
		{
			if (pair._attackInitiator._cardView == battleCardView)
				pair._attackInitiator._isReady = true;
			if (pair._attackTarget._cardView == battleCardView)
				pair._attackTarget._isReady = true;
		}
	}

	/// <summary>
	/// 攻撃先の選択をやめる: 相手の場のカードの選ばれている印を外す。isResetPairs なら覚えている組も捨て、
	/// カードを地面に戻す。
	/// </summary>
	public void CancelAttackSelect(bool isResetPairs, BattlePlayerBase enemy)
	{
		if (enemy != null)
		{
			foreach (BattleCardBase card in enemy.InPlayCards)
			{
				ClearBeingSelected(card.BattleCardView);
			}
		}
		if (!isResetPairs)
		{
			return;
		}
		// Views are gathered before the list is cleared, each only once thanks to Distinct,
		// because the reset below only drops a card that no pair still involves.
		var views = _attackPairs.SelectMany(p => new[] { p._attackInitiator._cardView, p._attackTarget._cardView }).Distinct().ToList();
		foreach (AttackPair pair in _attackPairs.ToArray())
		{
			Dequeue(pair._attackInitiator._cardView, pair);
			Dequeue(pair._attackTarget._cardView, pair);
		}
		_attackPairs.Clear();
		foreach (IBattleCardView view in views)
		{
			// Each drop plays at once here rather than being returned to the caller.
			ResetCardAfterAttack(view).Play();
		}
	}

	/// <summary>カードのビューの攻撃の組の列 (BattleCardView の部分に書く)</summary>
	static partial void Enqueue(IBattleCardView view, AttackPair pair);

	static partial void Dequeue(IBattleCardView view, AttackPair pair);

	static partial void ClearBeingSelected(IBattleCardView view);

	static partial void CreateFallToGroundVfx(IBattleCardView view, ref VfxBase vfx);
}

/*
 * Implements the card-view hooks that AttackSelectControl declares. Each one reaches
 * BattleCardView's attack-target selection info to add a pair, drop a pair or clear the selected
 * mark. Each does nothing for other view types or for a view without that info.
 */
using System.Linq;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// 攻撃の組をカードのビュー (BattleCardView の攻撃先選択の情報) に持たせる部分
/// </summary>
public partial class AttackSelectControl
{
	static partial void Enqueue(IBattleCardView view, AttackPair pair)
	{
		var cardView = view as BattleCardView;
		if (cardView != null && cardView._attackTargetSelectInfo != null)
		{
			cardView._attackTargetSelectInfo._attackPairsCardIsInvolvedIn.Enqueue(pair);
		}
	}

	static partial void Dequeue(IBattleCardView view, AttackPair pair)
	{
		var cardView = view as BattleCardView;
		if (cardView == null || cardView._attackTargetSelectInfo == null)
		{
			return;
		}
		var queue = cardView._attackTargetSelectInfo._attackPairsCardIsInvolvedIn;
		// Pairs are compared by reference, so every copy of this pair is left out, and the queue
		// is rebuilt with the rest in their old order.
		var rest = queue.Where(p => p != pair).ToList();
		queue.Clear();
		foreach (AttackPair p in rest)
		{
			queue.Enqueue(p);
		}
	}

	static partial void ClearBeingSelected(IBattleCardView view)
	{
		var cardView = view as BattleCardView;
		if (cardView != null && cardView._attackTargetSelectInfo != null)
		{
			cardView._attackTargetSelectInfo._isBeingSelectedInAttack = false;
		}
	}

	static partial void CreateFallToGroundVfx(IBattleCardView view, ref VfxBase vfx)
	{
		vfx = new FallToGroundVfx(view.CardWrapObject);
	}
}

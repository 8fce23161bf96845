using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The base of the skills that put cards into play. What a summon brought in is kept as a
/// SummonedCardsList: the cards that took a place on the board and the ones that found it full
/// (the overflow, shown beside the board and then removed), each with the summon effect to play.
/// </summary>
public abstract class SkillBaseSummon : SkillBase
{
    /// <summary>Where the summoned cards come from.</summary>
    public enum SUMMON_TYPE
    {
        CARD,
        TOKEN,
    }

    public class CardEffectPair
    {
        public BattleCardBase card;
        public VfxBase summonEffect;

        public CardEffectPair(BattleCardBase card, VfxBase summonEffect)
        {
            this.card = card;
            this.summonEffect = summonEffect;
        }
    }

    public class SummonedCardsList : IEnumerable<BattleCardBase>
    {
        public readonly List<CardEffectPair> summonedCardEffectPairList = new List<CardEffectPair>();
        public readonly List<CardEffectPair> overflowCardEffectPairList = new List<CardEffectPair>();

        public IEnumerable<BattleCardBase> summonedCards { get { return summonedCardEffectPairList.Select(p => p.card); } }

        public IEnumerable<BattleCardBase> overflowCards { get { return overflowCardEffectPairList.Select(p => p.card); } }

        public void AddCardToSummonedCards(BattleCardBase card, VfxBase summonEffect = null)
        {
            summonedCardEffectPairList.Add(new CardEffectPair(card, summonEffect));
        }

        /// <summary>The cards that found no room move from the summoned ones to the overflow.</summary>
        public void MoveToOverflow(IEnumerable<BattleCardBase> cards)
        {
            foreach (var pair in summonedCardEffectPairList.Where(p => cards.Contains(p.card)).ToList())
            {
                summonedCardEffectPairList.Remove(pair);
                overflowCardEffectPairList.Add(pair);
            }
        }

        public IEnumerator<BattleCardBase> GetEnumerator()
        {
            return summonedCards.Concat(overflowCards).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    protected SkillBaseSummon(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }
}

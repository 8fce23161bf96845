using System;
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// スキル対象の選択開始演出: OnStart runs when it starts playing (the caller shows the side
    /// log then). Candidates in the hand are brought to the middle of the screen to be picked;
    /// candidates in play keep their place and taps on them no longer cancel the selection.
    /// Nothing moves during recovery.
    /// </summary>
    public class StartSkillSelectVfx : SequentialVfxPlayer
    {
        public event Action OnStart;

        public BattleCardBase ActCard { get; private set; }
        public SkillBase Skill { get; private set; }
        public IList<BattleCardBase> SelectCards { get; private set; }
        public bool IsFromHand { get; private set; }
        public bool IsFusion { get; private set; }

        public StartSkillSelectVfx(BattleCardBase actCard, SkillBase skill, IEnumerable<BattleCardBase> selectCards, bool isFromHand, bool isFusion)
        {
            ActCard = actCard;
            Skill = skill;
            SelectCards = selectCards.ToList();
            IsFromHand = isFromHand;
            IsFusion = isFusion;

            if (BattleManagerBase.GetIns().IsRecovery || SelectCards.Count == 0)
            {
                return;
            }

            Register(InstantVfx.Create(() =>
            {
                foreach (var card in SelectCards)
                {
                    card.BattleCardView.SetNotCancelColliderEnable(true);
                }
            }));
            if (isFromHand)
            {
                Register(new SkillSelectHandCardsVfx(SelectCards, SkillSelectHandCardsVfx.Kind.Default));
            }
        }

        public override void Play()
        {
            if (OnStart != null)
            {
                OnStart();
            }
            base.Play();
        }
    }
}

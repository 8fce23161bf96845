global using ClassBattleCardBase = Wizard.Battle.Card.ClassBattleCardBase;
using System;
using System.Collections.Generic;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Card
{
    /// <summary>
    /// The class (leader) card of a player. Besides the card rules it knows its leader character,
    /// tells listeners when the vengeance (berserk) state may have changed and when it retires.
    /// </summary>
    public class ClassBattleCardBase : BattleCardBase
    {

        public ClassBattleCardBase(BuildInfo buildInfo) : base(buildInfo)
        {
        }

        /// <summary>The leader character shown for this class: the one the data keeps for its side.</summary>
        public int CharaId { get { var dataMgr = GameMgr.GetIns().GetDataMgr(); return IsPlayer ? dataMgr.GetPlayerCharaId() : dataMgr.GetEnemyCharaId(); } }

        public IClassBattleCardView ClassBattleCardView => BattleCardView as IClassBattleCardView;

        /// <summary>Raised when the vengeance state is checked; the argument is whether it is forced now.</summary>
        public event Func<bool, VfxBase> OnBerserkCheck;

        /// <summary>Raised when the class leaves the battle (its player lost or retired).</summary>
        public event Func<BattleCardBase, SkillProcessor, VfxBase> OnRetire;

        /// <summary>Shows the leader in play again (a recovered battle), with the life it has.</summary>
        public VfxBase RecoveryInPlay()
        {
            return BattleCardView != null ? SequentialVfxPlayer.Create(BattleCardView.RecoveryInPlay(), InstantVfx.Create(() => BattleCardView.UpdateLife(Life))) : NullVfx.GetInstance();
        }

        /// <summary>
        /// The leader is destroyed (its life is gone): it is marked dead and its listeners are told
        /// it leaves the battle. isForce: the destruction comes from the server's result, not a hit.
        /// </summary>
        public VfxBase DestroyInPlay(SkillProcessor skill, bool isForce)
        {
            if (!isForce && Life > 0)
                return NullVfx.GetInstance();
            int turn = SelfBattlePlayer != null ? SelfBattlePlayer.Turn : 0;
            MarkDead(turn, IsSelfTurn);
            return SequentialVfxPlayer.Create(CallOnDestroy(skill), Retire(skill));
        }

        /// <summary>
        /// Makes the leader's parameters again for the class the data keeps for its side (the
        /// opponent's may change once the match is made); life and damage stay.
        /// </summary>
        public void CreateParameter()
        {
            var dataMgr = GameMgr.GetIns().GetDataMgr();
            var clan = CardBasePrm.GetClanType(IsPlayer ? dataMgr.GetPlayerCharaId() : dataMgr.GetEnemyCharaId());
            if (clan == CardBasePrm.ClanType.NONE)
                return;
            BaseParameter = CardBasePrm.CreateClassCard(clan, BaseParameter.Life);
        }

        /// <summary>
        /// A special battle's start (DataMgr.SpecialBattleSetting): the leader's max life and life (0: as they are)
        /// and the skills attached to it ("," between them, each read as Skill_attach_skill reads its skill); the
        /// n-th skill's buff stands for the n-th special skill given (the boss rush's), which the side lists.
        /// </summary>
        public void SetupSpecialStart(int life, int maxLife, string attachSkills, IList<Wizard.BossRushSpecialSkill> specialSkills, SkillProcessor processor)
        {
            if (maxLife > 0)
                BaseParameter = CardBasePrm.CreateClassCard(BaseParameter.Clan, maxLife);
            if (life > 0 && life < Life)
                Damage(Life - life);
            var texts = (attachSkills ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < texts.Length; i++)
            {
                var info = new Skill_attach_skill.AttachOptionInfo(texts[i]);
                if (SkillCreator.FindSkillType(info.Skill) == null)
                    continue;
                var skill = CreateSkillCreator(SelfBattlePlayer, OpponentBattlePlayer, _buildInfo.ResourceMgr as Wizard.Battle.Resource.IBattleResourceMgr).Create(new CardBasePrm.SkillData(info.Skill, info.Timing, info.Condition, info.Target, info.Option));
                AddSkill(skill);
                var special = specialSkills != null && i < specialSkills.Count ? specialSkills[i] : null;
                AddBuffInfo(new BuffInfo(skill, this, this) { SpecialSkillInfo = special });
                if (special != null)
                    SelfBattlePlayer.BossRushSpecialSkillList.Add(special);
                if (info.Timing == "none")
                    skill.Start(new SkillBase.CallParameter(new[] { this }, processor));
            }
        }

        /// <summary>Tells every listener that the class retires; returns their vfx together.</summary>
        public VfxBase Retire(SkillProcessor skill)
        {
            var vfx = ParallelVfxPlayer.Create();
            if (OnRetire != null)
            {
                foreach (Func<BattleCardBase, SkillProcessor, VfxBase> handler in OnRetire.GetInvocationList())
                {
                    VfxBase result = handler(this, skill);
                    if (result != null)
                        vfx.Register(result);
                }
            }
            return vfx;
        }
    }
}

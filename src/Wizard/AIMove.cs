/*
 * Holds one AI decision of a given AIOperationType as a ready-to-run command. Each subclass stores
 * the acting card and its targets and, in RunOperation, asks the battle manager's OperateMgr for
 * the effect of that operation and registers it with VfxMgr.RegisterSequentialVfx. The isPlayer
 * flag is passed through unchanged to tell the operation which side acts.
 */
using System.Collections.Generic;

namespace Wizard
{
    public abstract class AIMove
    {
        /// <summary>
        /// Type is set once here, and each subclass passes its own constant: EVOLVE, PLAY or
        /// ATTACK.
        /// </summary>
        protected AIMove(AIOperationType type)
        {
            Type = type;
        }

        public AIOperationType Type { get; private set; }

        /// <summary>
        /// 実際の行動を実行する
        /// </summary>
        public abstract void RunOperation(BattleManagerBase mgr, bool isPlayer);
    }

    // 1回の進化
    internal class AIEvolMove : AIMove
    {
        public AIEvolMove(BattleCardBase src, List<BattleCardBase> targets)
            : base(AIOperationType.EVOLVE)
        {
            Src = src;
            Targets = targets;
        }

        public BattleCardBase Src { get; private set; }

        public List<BattleCardBase> Targets { get; private set; }

        public override void RunOperation(BattleManagerBase mgr, bool isPlayer)
        {
            // Targets is handed over as stored, so a caller that later changes the same list
            // changes what the evolution receives.
            mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.EvolutionCard(Src, isPlayer, Targets, null));
        }
    }

    // プレイ
    class AIPlayMove : AIMove
    {
        public AIPlayMove(BattleCardBase src, List<BattleCardBase> targets)
            : base(AIOperationType.PLAY)
        {
            Src = src;
            Targets = targets;
        }

        public BattleCardBase Src { get; private set; }
        public List<BattleCardBase> Targets { get; private set; }

        public override void RunOperation(BattleManagerBase mgr, bool isPlayer)
        {
            // Two steps are registered in order: the card is first set up with InitSetCard and
            // then played with its targets, the same flag pattern the tutorial AI uses for its own
            // play action.
            mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.InitSetCard(Src, isPlayer, false, false, false, false, true, false, false));
            mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.PlayCard(Src, isPlayer, Targets, false, null, false));
        }
    }

    class AIAttackMove : AIMove
    {
        public AIAttackMove(BattleCardBase src, BattleCardBase target)
            : base(AIOperationType.ATTACK)
        {
            Src = src;
            Target = target;
        }

        public BattleCardBase Src { get; private set; }

        public BattleCardBase Target { get; private set; }

        public override void RunOperation(BattleManagerBase mgr, bool isPlayer)
        {
            mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.Attack(Src, Target, isPlayer));
        }
    }
}

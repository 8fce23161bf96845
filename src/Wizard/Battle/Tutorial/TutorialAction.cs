using System;
using System.Linq;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Tutorial
{
    /// <summary>
    /// One scripted step of a tutorial turn: a popup to read, a card to play, an attack, an
    /// evolve, a target to pick, or a wait for the effects. A step becomes current when the steps
    /// before it succeeded; its handlers set up hints then and tidy them up on success.
    /// </summary>
    public class TutorialAction
    {
        public enum ActionType
        {
            POPUP,
            PLAY,
            ATTACK,
            EVOLVE,
            EVOLVE_DRAG,
            SELECT_SELF,
            SELECT_ENEMY,
            WAIT,
        }

        /// <summary>The target id of an attack on the opposing class (leader).</summary>
        public const int CLASS_TARGET_ID = 0;

        public readonly ActionType actionType;

        /// <summary>The card the step is done with (0: none), by base card id.</summary>
        public readonly int targetCardID1;

        /// <summary>The card an attack or a pick goes at (0: the opposing class), by base card id.</summary>
        public readonly int targetCardID2;

        public bool IsCurrent { get; private set; }

        public bool IsSucceeded { get; private set; }

        public Action OnBecomeCurrentAction;

        /// <summary>Handlers whose effects play when the step becomes current (popups).</summary>
        public Func<VfxBase> OnBecomeCurrentActionFunc;

        public Action OnActionSuccess;

        public TutorialAction(ActionType type, int cardId = 0, int targetCardId = CLASS_TARGET_ID)
        {
            actionType = type;
            targetCardID1 = cardId;
            targetCardID2 = targetCardId;
        }

        /// <summary>The step becomes the one the tutorial waits for; returns its effects.</summary>
        public VfxBase BecomeCurrent()
        {
            IsCurrent = true;
            if (OnBecomeCurrentAction != null)
                OnBecomeCurrentAction();
            if (OnBecomeCurrentActionFunc == null)
                return NullVfx.GetInstance();
            return VfxChain.Of(OnBecomeCurrentActionFunc.GetInvocationList().Cast<Func<VfxBase>>().Select(f => f()).ToList());
        }

        public void Succeed()
        {
            if (IsSucceeded)
                return;
            IsSucceeded = true;
            IsCurrent = false;
            if (OnActionSuccess != null)
                OnActionSuccess();
        }

        /// <summary>Whether the step is done with this card (any card when the step names none).</summary>
        public bool IsCard(BattleCardBase card)
        {
            return card != null && (targetCardID1 == 0 || card.BaseParameter.BaseCardId == targetCardID1);
        }

        /// <summary>Whether the card is the target the step names (the class when the id is 0).</summary>
        public bool IsTarget(BattleCardBase card)
        {
            if (card == null)
                return false;
            return targetCardID2 == CLASS_TARGET_ID ? card.IsClass : card.BaseParameter.BaseCardId == targetCardID2;
        }
    }
}

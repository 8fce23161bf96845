/*
 * Decides whether a card may currently be moved or played. The base class permits every move, and
 * the player subclass runs a fixed series of checks: first a null view, then the base rule, then a
 * shortcut while recording, then the live state of selection, movement, drawing and the play
 * queue.
 */
using Wizard.Battle.View;

namespace Wizard.Battle.Card.InnerOptions
{
    public class CardInnerOptionsBase
    {
        /// <summary>
        /// Always true; subclasses call this before their own checks, so a rule added here would
        /// apply to them too.
        /// </summary>
        public virtual bool CheckMovable(IBattlePlayerView selfPlayerBattleView, IBattleCardView selfBattleCardView,
            bool isOnDraw, bool isSkipSelecting, bool isRecording)
        {
            return true;
        }

        public virtual CardInnerOptionsBase VirtualClone()
        {
            return new CardInnerOptionsBase();
        }
    }

    public class PlayerCardInnerOptions : CardInnerOptionsBase
    {
        /// <summary>
        /// The first failing check returns false; true means every applicable check passed.
        /// </summary>
        public override bool CheckMovable(IBattlePlayerView selfPlayerBattleView, IBattleCardView selfBattleCardView,
            bool isOnDraw, bool isSkipSelecting, bool isRecording)
        {
            if (selfPlayerBattleView == null)
            {
                return false;
            }

            if (!base.CheckMovable(selfPlayerBattleView, selfBattleCardView, isOnDraw, isSkipSelecting, isRecording))
            {
                return false;
            }

            // Special processing during recording
            if (isRecording)
            {
                // While recording, the selection, movement, draw and queue checks are skipped, so
                // only the null check and the base rule apply.
                return true;
            }

            // Reached only when not recording; a view of another type throws InvalidCastException
            // here.
            BattlePlayerView battlePlayerView = (BattlePlayerView)selfPlayerBattleView;

            // Passing isSkipSelecting lets a caller ignore a selection that is already in
            // progress.
            if (battlePlayerView.IsSelecting && !isSkipSelecting)
            {
                // Cannot be played as other cards are selected
                return false;
            }

            if (battlePlayerView.IsMoving())
            {
                // Cannot be played while moving
                return false;
            }

            if (isOnDraw)
            {
                // Cannot be played until after drawn
                return false;
            }
            
            if (selfPlayerBattleView.PlayQueueView.IsCardInQueue(selfBattleCardView))
            {
                // No actions while moving to the queue
                return false;
            }

            return true;
        }
    }
}

using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.Tutorial
{
    /// <summary>
    /// The scripted steps of one turn of one side, done in order.
    /// </summary>
    public class TutorialSingleTurnActions
    {
        private readonly Queue<TutorialAction> _actions;

        public TutorialSingleTurnActions(Queue<TutorialAction> actions)
        {
            _actions = actions ?? new Queue<TutorialAction>();
        }

        /// <summary>The step waited for now (null when the turn's steps are done).</summary>
        public TutorialAction Current { get { return _actions.Count > 0 ? _actions.Peek() : null; } }

        /// <summary>The step after the current one (null when there is none).</summary>
        public TutorialAction Next { get { return _actions.Skip(1).FirstOrDefault(); } }

        /// <summary>Takes the next step out (null when the turn's steps are done).</summary>
        public TutorialAction GetNextAction()
        {
            return _actions.Count > 0 ? _actions.Dequeue() : null;
        }

        /// <summary>The current step succeeded: the next one becomes current (returned).</summary>
        public TutorialAction Advance()
        {
            if (_actions.Count > 0)
                _actions.Dequeue().Succeed();
            return Current;
        }
    }
}

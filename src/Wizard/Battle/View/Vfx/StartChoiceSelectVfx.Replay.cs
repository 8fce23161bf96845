using System;
using System.Collections.Generic;
using Wizard.Battle.Card;

namespace Wizard.Battle.View.Vfx
{
    public partial class StartChoiceSelectVfx
    {
        /// <summary>
        /// The replay's choice start: no accelerate card; onStarted, when given, runs once the
        /// selection is shown.
        /// </summary>
        public StartChoiceSelectVfx(BattleCardBase actCard, IList<BattleCardBase> targetCards, SkillBase skill, Action onStarted, bool isHandSelect, bool isEvolve, bool isChoiceBrave)
            : this(actCard, targetCards, skill, (BattleCardBase)null, isHandSelect, isEvolve, isChoiceBrave)
        {
            if (onStarted != null)
            {
                Register(InstantVfx.Create(onStarted));
            }
        }
    }
}

using static Wizard.Data;
using UnityEngine;
// using Modules;  (no such namespace; nothing here used it)

namespace Wizard.UI.Ranking {
    /// <summary>
    /// All of the setup is done by CreateCommon in the base class, given the maximum item count.
    /// </summary>
    public class NormalRanking : BaseRanking {
        public void Create(int itemMaxNum) {
            CreateCommon(itemMaxNum);
        }
    }
} // namespace Wizard.UI.Ranking

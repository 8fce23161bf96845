using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.Replay
{
    public partial class NetworkBattleReplayOperationRecorder
    {
        /// <summary>
        /// The my-rotation bonus list of a turn-start snapshot (RecordTurnStartInfo): every bonus of
        /// both sides is written, not only the changed ones.
        /// </summary>
        private LitJson.JsonData CreateMyRotationBonusInfoList(BattlePlayerBase player, BattlePlayerBase enemy)
        {
            return CreateMyRotationBonusInfoList(player, enemy, true);
        }

        /// <summary>The fusion data of the fused cards the battle log gives, in its order.</summary>
        private LitJson.JsonData CreateFusionCardData(IEnumerable<BattleCardBase> fusionCards)
        {
            return CreateFusionCardData(fusionCards.ToList());
        }

        /// <summary>The opponent's cards after its mulligan, recorded by their indices.</summary>
        public void RecordEnemyMulliganReplaceCards(List<BattleCardBase> completeCards)
        {
            RecordEnemyMulliganReplaceCards(completeCards.Select(c => c.Index).ToList());
        }

        /// <summary>An evolution about to happen (the card, the card it becomes, its targets): the record starts from the card.</summary>
        public void RecordEvolve(BattleCardBase card, BattleCardBase evolveCard, IEnumerable<BattleCardBase> targets)
        {
            RecordEvolve(card);
        }
    }
}

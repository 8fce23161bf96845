using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.Replay;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Gives each target card a random array: the indexes 0 to count-1 ("count=3") in a random
/// order, drawn from the battle's shared random, so both ends of a network battle draw the same.
/// The arrays are kept per card in SelectedIndex, the last one in the skill's preprocess
/// (SkillPreprocessRandomArrayIndex), and each goes into the battle log. Handlers of OnSkillStart
/// may fix a card's indexes beforehand; such a card draws none.
/// </summary>
public class Skill_random_array : SkillBase
{
    /// <summary>Called when the skill starts, before the arrays are drawn, with its targets.</summary>
    public event System.Action<SkillBase, List<BattleCardBase>, SkillConditionCheckerOption> OnSkillStart;

    /// <summary>The indexes each target card got, in their random order.</summary>
    public Dictionary<BattleCardBase, List<int>> SelectedIndex { get; private set; }

    public Skill_random_array(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
        SelectedIndex = new Dictionary<BattleCardBase, List<int>>();
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var targets = parameter.targetCards.ToList();
        SelectedIndex.Clear();
        if (OnSkillStart != null)
            OnSkillStart(this, targets, parameter.option);

        var mgr = SkillPrm.selfBattlePlayer.BattleMgr;
        int count = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.count, 0);
        var preprocess = PreprocessList.OfType<SkillPreprocessRandomArrayIndex>().FirstOrDefault();
        foreach (var card in targets)
        {
            if (!SelectedIndex.ContainsKey(card))
            {
                var pool = Enumerable.Range(0, count).ToList();
                var indexes = new List<int>();
                while (pool.Count > 0)
                {
                    int i = mgr.Random.Next(pool.Count);
                    indexes.Add(pool[i]);
                    pool.RemoveAt(i);
                }
                SelectedIndex[card] = indexes;
            }
            var randomIndexes = SelectedIndex[card].ToArray();
            if (preprocess != null)
                preprocess.RandomIndexes = randomIndexes;
            if (IsBattleLog)
            {
                var self = card.SelfBattlePlayer;
                mgr.OperateMgr.CallOnCreateBattleLog(new NetworkBattleReplayOperationRecorder.RecordBattleLogParameter(card, card.IsPlayer,
                    mgr.BattlePlayer.IsSelfTurn, self.IsSelfTurn ? self.Turn : card.OpponentBattlePlayer.Turn, LogType.RandomArray, string.Empty,
                    NewReplayBattleMgr.BattleLogItemType.SkillTarget,
                    card.IsEvolution ? BattleLogItem.CardTextureOption.ForceEvolution : BattleLogItem.CardTextureOption.ForceNormal,
                    randomArray: randomIndexes));
            }
        }
        return CreateSkillEffect(SkillPrm.resourceMgr, targets);
    }
}

/*
 * Makes the opponent's random-array choices follow the received network data so both sides pick
 * the same indexes. For an opponent's card outside admin watch, the constructor hooks
 * OnSkillStart. For each target, the hook finds the card in the received enemy list and splits its
 * AttachTarget into published skill counters. It matches each counter to a published skill and
 * merges that skill's random-array preprocess indexes into SelectedIndex through AddSelectedIndex.
 * When the hook exits early, the base random logic computes the values.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard;

public class NetworkSkill_random_array : Skill_random_array
{
	public NetworkSkill_random_array(NetworkBattleManagerBase battleManager, SkillParameter skillPrm, string option)
		:base(skillPrm, option)
	{
        // For admin watch or the player's own card, no handler is attached.
        if (GameMgr.GetIns().IsAdminWatch || this.SkillPrm.ownerCard.IsPlayer)
        {
            return;
        }

        this.OnSkillStart += (skill, targetsCard, checkeroption) =>
        {
            //指定したスキルが手札またはデッキに存在しない場合は、リプレイからランダム値の指定はせず、
            //Skill_random_arrayのロジック通りにランダムの配列の値を算出する処理に任せます
            if (targetsCard.Any(c => !c.IsInHand && !c.IsInDeck))
            {
                return;
            }

            //リプレイ情報から相手のカード情報を取得
            List<CardDataModel> enemyCardList = battleManager.networkBattleData.GetReceiveData().GetReceiveCardList();

            for (int i = 0; i < targetsCard.Count; i++)
            {
                //今回使用するカードの情報を取得
                var cardData = enemyCardList.SingleOrDefault(c => c.Index == targetsCard[i].Index);
                if (cardData == null || cardData.AttachTarget == string.Empty)
                {
					continue;
                }

                //アタッチしているスキルのIDを分割して保持
                string[] attachTargets = cardData.AttachTarget.Split(',');
                for (var j = 0; j < attachTargets.Length; j++)
                {
                    int targetSkillCount;
                    if (!int.TryParse(attachTargets[j], out targetSkillCount))
                    {
						continue;
                    }

                    // アタッチスキルのカウンターが一致するスキルを検索.
                    SkillBase attachSkill = battleManager.PublishedSkillList.SingleOrDefault(s => s.PublishedActiveSkillCount == targetSkillCount);
                    if (attachSkill == null)
                    {
                        continue;
                    }

                    // アタッチスキルにランダム配列のプロセスがあればそれを取得.
                    SkillPreprocessRandomArrayIndex preprocess = attachSkill.PreprocessList.SingleOrDefault(p => p is SkillPreprocessRandomArrayIndex) as SkillPreprocessRandomArrayIndex;
                    if (preprocess == null)
                    {
                        continue;
                    }

                    // ランダム配列を適用
                    this.AddSelectedIndex(targetsCard[i], preprocess.RandomIndexes.ToList());
                }
            }
        };
    }
    
    
    /// <summary>引き数がKeyとして存在しなければインスタンス生成して保持しておく.
    /// containsKeyの問題のため.
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="values">インデックス(index)を指定する.</param>
    private void AddSelectedIndex(BattleCardBase key, List<int> values)
    {
        // The list is created on first use for a card. Values are appended in order without
        // duplicates, so [1,3] merged with [3,4] becomes [1,3,4].
        if (!SelectedIndex.ContainsKey(key))
        {
			SelectedIndex[key] = new List<int>();
        }

        for (int i = 0; i < values.Count; i++)
        {
            if (!SelectedIndex[key].Contains(values[i]))
            {
				SelectedIndex[key].Add(values[i]);
            }
        }
    }
} 

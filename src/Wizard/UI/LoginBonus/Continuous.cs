/*
 * @file	UIにてアイテムの獲得式別の様式を決める
 * @data	2014/12/24(水)
 * @memo	ボーナスUIオブジェクトに対してコードで管理
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Wizard.Scripts.Network.Data.TaskData.Arena;

namespace Wizard.UI.LoginBonus
{
	using Wizard.Scripts.Network.Data.TaskData.Arena;
    /// <summary>
    /// Plain class rather than a MonoBehaviour, so it runs its coroutine on LoginBonusUI. Build
    /// must come before Execute, and the caller polls IsEnd to learn when every reward dialog has
    /// closed.
    /// </summary>
    public class Continuous
    {
        private LoginBonusUI _mainScript;
        private ContinuousData _data;

        private bool _isEnd;

        /// <summary>
        /// TIME_1 is the delay before the first dialog. TIME_2 is the pause after each dialog
        /// closes.
        /// </summary>
        private const float TIME_1 = 0.6f;
        private const float TIME_2 = 0.2f;

        public void Build(LoginBonusUI mainScript, ContinuousData data)
        {
            _mainScript = mainScript;
            _data = data;
        }

        public void Execute()
        {
            _mainScript.StartCoroutine(ExecuteInner());
        }

        private IEnumerator ExecuteInner()
        {
            // Reset at the start so IsEnd reports false for the whole run.
            _isEnd = false;

            yield return new WaitForSeconds(TIME_1);

            // Each reward gets its own dialog titled with its _name, and the next dialog opens
            // only after the previous one closes. n rewards take n closings plus 0.6 + 0.2n
            // seconds; an empty list ends after 0.6 s.
            List<Reward> rewardList = _data.RewardList;

            //--
            //-- 獲得演出
            //--
            for (int i = 0; i < rewardList.Count; i++)
            {
                Reward reward = rewardList[i];

                //獲得報酬を一つずつ出現させる
                List<Reward> oneRewardList = new List<Reward>();
                oneRewardList.Add(reward);   //一つだけ表示対象に入れる

                bool isClosedDialog = false;
                _mainScript.CreateRewardDialog(reward._name, oneRewardList,
                    delegate () { isClosedDialog = true; }
                );

                // Polled once per frame. The dialog's close callback sets the flag.
                while (!isClosedDialog)
                {
                    yield return null;
                }
                yield return new WaitForSeconds(TIME_2);
            }

            _isEnd = true;
        }

        public bool IsEnd()
        {
            return _isEnd;
        }
    }
}

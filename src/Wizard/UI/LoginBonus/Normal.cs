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
    /// <summary>
    /// The normal bonus uses only the shared Base build and shows no period, so ShowPeriod yields
    /// once and ends.
    /// </summary>
    public class Normal : Base
    {
        public override void Build(LoginBonusUI mainScript, IBaseData data)
        {
            BuildCommon(mainScript, data);
        }

        protected override IEnumerator ShowPeriod()
        {
            yield return null;
        }
    }
}

/*
 * Boots the game from the repository's resources in a throwaway data root and sets up a boss rush
 * battle with a "next damage is 0" shield on the player's leader. It then checks that the shield
 * stops the first damage and lets the second one through. Dispose puts back the data and resources
 * roots that the test replaces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using Wizard;
using Wizard.Battle.Card;
using Xunit;

namespace Game.Tests
{
    /// <summary>A boss rush ability on the leader works as its card tells: "the next damage is 0" stops one damage only.</summary>
    [Collection("PlayerPrefs")]
    public class BossRushAbilityTests : IDisposable
    {
        /// <summary>
        /// Captured at construction so Dispose can restore the roots the test overwrites.
        /// </summary>
        private readonly string _oldRoot = Application.DataRoot;
        private readonly string _resourcesRoot = Resources.ResourcesRoot;

        public void Dispose()
        {
            BattleManagerBase.GetIns()?.DisposeBattleGameObj();
            PlayerLoopRunner.Reset();
            GameMgr.Destroy();
            Application.DataRoot = _oldRoot;
            Resources.ResourcesRoot = _resourcesRoot;
        }

        [Fact]
        public void TheNextDamageShieldAbilityIsUsedUpByTheLeadersFirstDamage()
        {
            Application.DataRoot = Path.Combine(Path.GetTempPath(), "brability-" + Guid.NewGuid().ToString("N"));
            PlayerLoopRunner.Reset();
            GameMgr.Destroy();
            var dir = AppContext.BaseDirectory;
            // Walks up from the test's output directory to the first ancestor that holds the
            // master data.
            while (dir != null && !Directory.Exists(Path.Combine(dir, "src", "Resources", "Master")))
                dir = Path.GetDirectoryName(dir);
            Resources.ResourcesRoot = Path.Combine(dir, "src", "Resources");
            var boot = new GameObject("Boot").AddComponent<Cute.BootSystem>();
            // The boot must finish before the card master loads and before GameMgr's data manager
            // is read.
            Assert.True(PlayerLoopRunner.RunUntil(() => boot.IsBootFinished, 600));
            CardBasePrm.LoadMaster();

            // As BossRushStartTask leaves it with the Barrier Sprite ability picked.
            DataMgr data = GameMgr.GetIns().GetDataMgr();
            data.m_BattleType = DataMgr.BattleType.BossRushQuest;
            string skill = "(skill:shield)(condition:none)(option:type=next)";
            data.SetBossRushBattleData(new BossRushBattleData(new QuestBossData(JsonMapper.ToObject("{\"chara_id\":2,\"quest_stage_id\":1}")),
                new List<BossRushSpecialSkill> { new BossRushSpecialSkill(100111090, "Barrier Sprite", skill, "The next damage to this follower is 0.", false) },
                new BossRushSpecialSkill(-1, "Boss", "quick", "Storm", false)));
            // Leader life 20 of max 20 and enemy life 20, the same positions as the run's 18, 25
            // and 30 in the battle test.
            data.SetSpecialBattleSetting(null, skill, "quick", 0, 0, 20, 20, 20, "", "", "", "", "", 0, false, 0);
            var deck = Enumerable.Repeat(100011010, 30).ToList();
            data.SetCurrentDeckData(deck);
            data.SetCurrentEnemyDeckData(deck);
            var mgr = new SingleBattleMgr(5);
            mgr.SetupBattleFromData(data);

            // The shield absorbs this first hit, so life stays at 20.
            mgr.BattlePlayer.Class.Damage(3);
            Assert.Equal(20, mgr.BattlePlayer.Class.Life);
            // The shield is now spent, so life drops from 20 to 17.
            mgr.BattlePlayer.Class.Damage(3);
            Assert.Equal(17, mgr.BattlePlayer.Class.Life);
        }
    }
}

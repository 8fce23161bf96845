using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using Wizard;
using Wizard.Battle.Card;
using Wizard.Battle.Recovery;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A boss rush battle starts as its run stands: the special battle setting the start task gives
    /// reaches the battle's set-up, and a resumed battle sets it up again from its recovery file.
    /// </summary>
    [Collection("PlayerPrefs")]
    public class BossRushBattleTests : IDisposable
    {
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
        public void TheRunsLifeAbilityAndBossSkillReachTheBattleAndItsRecovery()
        {
            Application.DataRoot = Path.Combine(Path.GetTempPath(), "brlife-" + Guid.NewGuid().ToString("N"));
            PlayerLoopRunner.Reset();
            GameMgr.Destroy();
            var dir = AppContext.BaseDirectory;
            while (dir != null && !Directory.Exists(Path.Combine(dir, "src", "Resources", "Master")))
                dir = Path.GetDirectoryName(dir);
            Resources.ResourcesRoot = Path.Combine(dir, "src", "Resources");
            var boot = new GameObject("Boot").AddComponent<Cute.BootSystem>();
            Assert.True(PlayerLoopRunner.RunUntil(() => boot.IsBootFinished, 600));
            CardBasePrm.LoadMaster();

            // As the lobby and BossRushStartTask leave it: the run at 18 of 25, a shield ability, the boss's quick at 30.
            DataMgr data = GameMgr.GetIns().GetDataMgr();
            data.m_BattleType = DataMgr.BattleType.BossRushQuest;
            var ability = new BossRushSpecialSkill(100111090, "Barrier Sprite", "shield", "Barrier", false);
            var bossSkill = new BossRushSpecialSkill(-1, "Boss", "quick", "Storm", false);
            data.SetBossRushBattleData(new BossRushBattleData(new QuestBossData(JsonMapper.ToObject("{\"chara_id\":2,\"quest_stage_id\":1}")),
                new List<BossRushSpecialSkill> { ability }, bossSkill));
            data.SetSpecialBattleSetting(null, "shield", "quick", 0, 0, 18, 25, 30, "", "", "", "", "", 0, false, 0);
            var deck = Enumerable.Repeat(100011010, 30).ToList();
            data.SetCurrentDeckData(deck);
            data.SetCurrentEnemyDeckData(deck);

            var mgr = new SingleBattleMgr(5) { RecoveryRecordManager = new SingleBattleRecoveryRecordManager() };
            mgr.SetupBattleFromData(data);
            Action<BattleManagerBase> startsAsTheRun = battle =>
            {
                Assert.Equal(18, battle.BattlePlayer.Class.Life);
                Assert.Equal(25, battle.BattlePlayer.Class.MaxLife);
                Assert.Equal(30, battle.BattleEnemy.Class.Life);
                Assert.True(Skill_shield.ModifyReceivedDamage(battle.BattlePlayer.Class, 3, null) < 3);
                // The leaders' details list the ability and the boss's skill as the run's special skills.
                Assert.Equal(ability.OriginalCardId, battle.BattlePlayer.Class.BuffInfoList.First().SpecialSkillInfo.OriginalCardId);
                Assert.Equal(bossSkill.SkillDescText, battle.BattleEnemy.BossRushSpecialSkillList.Single().SkillDescText);
            };
            startsAsTheRun(mgr);

            // Resumed after a quit (a new start knows no lobby): the recovery file's setting and boss rush data set the battle up again.
            mgr.DisposeBattleGameObj();
            data.ClearSpecialBattleSettingInfo();
            data.SetBossRushBattleData(null);
            var recovery = new Wizard.BattleMgr.RecoverySingleBattleMgrContentsCreator();
            recovery.RecoveryManager.Setup();
            var resumed = new SingleBattleMgr(recovery.RecoveryManager.RandomSeed);
            resumed.SetupBattleFromData(data);
            startsAsTheRun(resumed);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Card;
using Wizard.Battle.UI;
using Xunit;

namespace Game.Tests
{
    public class BattleLogTests : IDisposable
    {
        private readonly string _resourcesRoot = Resources.ResourcesRoot;
        private readonly string _dataRoot = Application.DataRoot;

        public void Dispose()
        {
            BattleManagerBase.GetIns()?.DisposeBattleGameObj();
            BattleLogManager.GetInstance().Clear();
            PlayerLoopRunner.Reset();
            GameMgr.Destroy();
            Wizard.Data.SystemText = new Wizard.SystemText();
            Resources.ResourcesRoot = _resourcesRoot;
            Application.DataRoot = _dataRoot;
        }

        private static string SrcDir()
        {
            var dir = AppContext.BaseDirectory;
            while (dir != null && !Directory.Exists(Path.Combine(dir, "src", "Resources", "Master")))
                dir = Path.GetDirectoryName(dir);
            Assert.NotNull(dir);
            return Path.Combine(dir, "src");
        }

        private Dictionary<int, CardBasePrm> _cards;

        /// <summary>
        /// A bare battle with the game's masters and texts: the player's turn, 5 play points.
        /// </summary>
        private SingleBattleMgr NewBattle()
        {
            Application.DataRoot = SrcDir();
            Resources.ResourcesRoot = Path.Combine(SrcDir(), "Resources");
            Wizard.Data.SystemText.Initialize();
            _cards = CardBasePrm.LoadMaster();
            var mgr = new SingleBattleMgr(1);
            var filler = Enumerable.Repeat(_cards[100011010], 20).ToList();
            mgr.SetupBattle(CardBasePrm.ClanType.ROYAL, filler, CardBasePrm.ClanType.FOREST, filler, true);
            mgr.StartBattle();
            while (mgr.BattlePlayer.PpTotal < 5) { mgr.TurnEnd(); mgr.TurnEnd(); }
            return mgr;
        }

        private BattleCardBase Play(SingleBattleMgr mgr, int cardId)
        {
            var card = mgr.BattlePlayer.CreateNextIndexCard(_cards[cardId]);
            mgr.BattlePlayer.MoveToHand(card);
            mgr.OperateMgr.PlayCard(card, true);
            return card;
        }

        /// <summary>
        /// After the program's boot (its managers), on the battle screen, a fanfare that attaches a
        /// shield to the other followers: the screen's log button opens the log, whose battle tab
        /// shows the shielded follower's line with the shield builder's text.
        /// </summary>
        [Fact]
        public void TheLogShowsTheShieldAFanfareAttached()
        {
            PlayerLoopRunner.Reset();
            Resources.ResourcesRoot = Path.Combine(SrcDir(), "Resources");
            var boot = new GameObject("Boot").AddComponent<Cute.BootSystem>();
            Assert.True(PlayerLoopRunner.RunUntil(() => boot.IsBootFinished, 600));
            var mgr = NewBattle();
            var fighter = Play(mgr, 100011020);
            Play(mgr, 100211130);
            Assert.Equal(0, Skill_shield.ModifyReceivedDamage(fighter, 3, null));

            // The battle screen (its sub UI with the log window and button); its log button opens
            // the log on its battle tab.
            var battleLoad = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("BattleLoad")).AddComponent<SBattleLoad>();
            Assert.True(PlayerLoopRunner.RunUntil(() => battleLoad.isLoadEnd, 10));
            UnityEngine.Object.FindObjectOfType<BattleLogButton>().transform.Find("_button").gameObject.SendMessage("OnClick");
            Assert.True(BattleLogManager.GetInstance().IsOpen);
            var tab = BattleLogManager.GetInstance()._logWindow.LogBattle;
            Assert.Equal(1f, tab.GetComponent<UIPanel>().alpha);
            var rows = tab.GetComponentsInChildren<BattleLogItem>(true);
            var texts = rows.SelectMany(r => r.GetComponentsInChildren<UILabel>(true)).Select(l => l.text.Replace("\n", "")).ToList();
            // The label wraps the text to its width.
            Assert.Contains("Shield: all damage", texts);
        }

        /// <summary>
        /// An attached skill lasts while the card whose skill attached it is in play: the period
        /// names it; once that card has left play, or for a card's own skill, there is none.
        /// </summary>
        [Fact]
        public void ThePeriodNamesTheGiverWhileItIsInPlay()
        {
            var mgr = NewBattle();
            var fighter = Play(mgr, 100011020);
            var maiden = Play(mgr, 100211130);
            var shield = fighter.Skills.OfType<Skill_shield>().Single();
            var cantPlay = new BattleLogTextBuilderAttachCantPlay();

            Assert.Equal("Can't be played while Shield Maiden is in play", cantPlay.BuildTextAttachSkill(shield, false, true));
            Assert.Equal("Can't be played", cantPlay.BuildTextAttachSkill(maiden.Skills.First(), false, true));
            mgr.BattlePlayer.Destroy(maiden, mgr.SkillProcessor);
            Assert.Equal("Can't be played", cantPlay.BuildTextAttachSkill(shield, false, true));
        }
    }
}

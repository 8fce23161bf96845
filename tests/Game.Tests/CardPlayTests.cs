using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Card;
using Wizard.Battle.View.Vfx;
using Xunit;

namespace Game.Tests
{
    /// <summary>Hand cards played by the player's touches on the battle screen of a solo battle.</summary>
    public class CardPlayTests : IDisposable
    {
        private readonly string _resourcesRoot = Resources.ResourcesRoot;

        public void Dispose()
        {
            Input.SetMouseButton(0, false);
            BattleManagerBase.GetIns()?.DisposeBattleGameObj();
            PlayerLoopRunner.Reset();
            GameMgr.Destroy();
            Resources.ResourcesRoot = _resourcesRoot;
        }

        /// <summary>
        /// A solo battle against the Royal AI on the battle scene; the AI plays both sides until the
        /// player's turn toTurn, which the player plays by touches, having drawn the card topCardId.
        /// </summary>
        private static SingleBattleMgr StartBattle(string playerDeck, int toTurn, int topCardId = 0)
        {
            PlayerLoopRunner.Reset();
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Game.sln")))
                dir = Path.GetDirectoryName(dir);
            Resources.ResourcesRoot = Path.Combine(dir, "src", "Resources");
            var boot = new GameObject("Boot").AddComponent<Cute.BootSystem>();
            Assert.True(PlayerLoopRunner.RunUntil(() => boot.IsBootFinished, 600));
            var decks = CardBasePrm.LoadDeckMaster(CardBasePrm.LoadMaster());
            var mgr = new SingleBattleMgr(7);
            mgr.SetupEnemyAI();
            mgr.SetupBattle(decks[playerDeck].Clan, decks[playerDeck].Cards,
                decks["practice_enemy_royal"].Clan, decks["practice_enemy_royal"].Cards, true);
            mgr.AutoDecidePlayerMulligan = true;
            mgr.SetAutoPlay(toTurn > 1);
            GameMgr.GetIns().Init();
            var data = GameMgr.GetIns().GetDataMgr();
            data.SetPlayerCharaIdByClassId((int)decks[playerDeck].Clan, false);
            data.SetEnemyCharaId(data.GetCharaPrmByClassId((int)decks["practice_enemy_royal"].Clan, false).chara_id);
            var battleLoad = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("BattleLoad")).AddComponent<SBattleLoad>();
            Assert.True(PlayerLoopRunner.RunUntil(() => battleLoad.isLoadEnd, 10));
            battleLoad.StartBattleScene();
            var player = mgr.BattlePlayer;
            Assert.True(PlayerLoopRunner.RunUntil(() => player.Turn == toTurn - 1 && !player.IsSelfTurn || toTurn == 1, 20000));
            mgr.SetAutoPlay(false);
            var top = player.DeckCardList.FirstOrDefault(c => c.BaseParameter.CardId == topCardId);
            if (top != null && player.DeckCardList.Remove(top))
                player.DeckCardList.Insert(0, top);
            Assert.True(PlayerLoopRunner.RunUntil(() => Idle(mgr), 3000));
            Assert.Equal(toTurn, player.Turn);
            return mgr;
        }

        private static bool Idle(BattleManagerBase mgr) => mgr.BattlePlayer.IsSelfTurn && mgr.VfxMgr.IsEnd && !mgr.TouchControl.HasTouchProcessor;

        private static Vector3 At(BattleManagerBase mgr, BattleCardBase card) => mgr.Camera.Camera.WorldToScreenPoint(card.BattleCardView.Transform.position);

        /// <summary>A finger on the card: down at its point on the screen, moved by the offset (none: a tap) and up, then the battle settles.</summary>
        private static void Touch(BattleManagerBase mgr, BattleCardBase card, Vector3 offset)
        {
            Action<int> frames = n => { for (int i = 0; i < n; i++) { PlayerLoopRunner.Step(); Input.ClearFrame(); } };
            var from = At(mgr, card);
            Input.mousePosition = from;
            Input.SetMouseButton(0, true);
            frames(offset == Vector3.zero ? 2 : 3);
            for (int i = 1; i <= 5 && offset != Vector3.zero; i++)
            {
                Input.mousePosition = from + offset * i / 5;
                frames(i == 5 ? 4 : 1);
            }
            Input.SetMouseButton(0, false);
            frames(2);
            PlayerLoopRunner.RunUntil(() => Idle(mgr), 100);
            frames(30);
        }

        private static readonly Vector3 Up = new Vector3(0, 250, 0);

        /// <summary>The opening's versus screen of a solo battle shows the user's name on the user's panel.</summary>
        [Fact]
        public void TheOpeningShowsTheUsersName()
        {
            Wizard.PlayerStaticData.UserName = "Hana";
            try
            {
                var mgr = StartBattle("starter_royal", 1);
                Assert.Contains(mgr.BattleStartControl.GetComponentsInChildren<UILabel>(true), l => l.text == "Hana");
            }
            finally
            {
                Wizard.PlayerStaticData.UserName = "";
            }
        }

        /// <summary>
        /// Field Marshal (cost 4; it evolves for no evolution point) dragged up at PP 6 is played for
        /// its cost; evolved from its detail, it leaves the evolution points as they were.
        /// </summary>
        [Fact]
        public void FieldMarshalPlaysForItsCostAndEvolvesForNoEvolutionPoint()
        {
            var mgr = StartBattle("starter_royal", 6, 100211110);
            var player = mgr.BattlePlayer;
            var marshal = player.HandCardList.Single(c => c.BaseParameter.CardId == 100211110);
            Touch(mgr, marshal, Up);
            Assert.True(marshal.IsInplay);
            Assert.Equal(6 - 4, player.Pp);

            int ep = player.Ep;
            Touch(mgr, marshal, Vector3.zero);
            var detail = mgr.DetailMgr.DetailPanelControl;
            Assert.True(detail.IsShow && detail._card == marshal && detail.EvolveButton.gameObject.activeSelf);
            detail.EvolveButton.SendMessage("OnClick");
            PlayerLoopRunner.RunFrames(3);
            detail._evolutionConfirmation.ConfirmationButton.transform.parent.SendMessage("OnClick");
            Assert.True(PlayerLoopRunner.RunUntil(() => marshal.IsEvolution && Idle(mgr), 300));
            Assert.Equal(ep, player.Ep);
        }

        /// <summary>A follower's own Ward lists no buff in its battle detail: Royal Guard played and tapped shows no buff row.</summary>
        [Fact]
        public void AFollowersOwnWardListsNoBuffInItsBattleDetail()
        {
            var mgr = StartBattle("starter_royal", 2, 100211010);
            var guard = mgr.BattlePlayer.HandCardList.First(c => c.BaseParameter.CardId == 100211010);
            Touch(mgr, guard, Up);
            Assert.True(guard.IsInplay && guard.SkillApplyInformation.IsGuard);
            Touch(mgr, guard, Vector3.zero);
            var detail = mgr.DetailMgr.DetailPanelControl;
            Assert.True(detail.IsShow && detail._card == guard);
            Assert.Empty(detail.GetComponentsInChildren<Wizard.Battle.UI.BattleLogItem>());
        }

        /// <summary>
        /// A hand card that costs more than the PP, dragged up, goes back to its place in the hand;
        /// another hand card the PP allows then plays.
        /// </summary>
        [Fact]
        public void ACardRefusedForWantOfPpGoesBackToTheHandAndAnotherPlays()
        {
            var mgr = StartBattle("starter_royal", 2);
            var player = mgr.BattlePlayer;
            var refused = player.HandCardList.First(c => c.Cost > player.Pp);
            var playable = player.HandCardList.First(c => player.CanPlay(c) && !c.GetSelectTypeSkill(false).Any());
            Touch(mgr, refused, Up);
            Assert.True(refused.IsInHand);
            Assert.Equal(player.HandControl.GetHandCardPos(player.HandCardList.IndexOf(refused)), refused.BattleCardView.Transform.localPosition);
            Assert.Equal(2, player.Pp);

            Touch(mgr, playable, Up);
            Assert.True(playable.IsInplay);
            Assert.Equal(2 - playable.Cost, player.Pp);
        }

        /// <summary>
        /// Blood Sting waits for its target; a touch on another hand card cancels the pick and the
        /// spell goes back to its place in the hand, from where it plays onto its target afterwards.
        /// </summary>
        [Fact]
        public void ASpellWhosePickAnotherDragCancelledPlaysOntoItsTargetAfterwards()
        {
            var mgr = StartBattle("starter_vampire", 4, 100614110);
            var player = mgr.BattlePlayer;
            var sting = player.HandCardList.Single(c => c.BaseParameter.CardId == 100614110);
            var other = player.HandCardList.First(c => c != sting);
            var target = mgr.BattleEnemy.InPlayCards.First(c => c.IsUnit);
            int pp = player.Pp, life = target.Life;
            Touch(mgr, sting, Up);
            Assert.True(mgr.TouchControl.HasTouchProcessor);
            Touch(mgr, other, Up);
            Assert.False(mgr.TouchControl.HasTouchProcessor);
            Assert.Equal(player.HandControl.GetHandCardPos(player.HandCardList.IndexOf(sting)), sting.BattleCardView.Transform.localPosition);

            Touch(mgr, sting, Up);
            Touch(mgr, target, Vector3.zero);
            Assert.False(sting.IsInHand);
            Assert.Equal(pp - sting.Cost, player.Pp);
            Assert.True(target.Life < life);
        }

        /// <summary>
        /// With the sound muted, a hand card dragged up plays, and an effect with its sound plays
        /// its object (a mute silences the sounds, it drops none) and ends; one that gets no object
        /// (the app out of focus takes no new sound) ends too, and the battle's effects go on.
        /// </summary>
        [Fact]
        public void WithTheSoundMutedCardsPlayAndEffectsPlayAndEnd()
        {
            var mgr = StartBattle("starter_royal", 2);
            var player = mgr.BattlePlayer;
            GameMgr.GetIns().GetSoundMgr().AllMute(true);
            var playable = player.HandCardList.First(c => player.CanPlay(c) && !c.GetSelectTypeSkill(false).Any());
            Touch(mgr, playable, Up);
            Assert.True(playable.IsInplay);

            var muted = new LoadAndPlayEffectVfx("stt_act_chant_1", "se_stt_act_chant_1", playable.BattleCardView.Transform, 0f);
            mgr.VfxMgr.RegisterSequentialVfx(muted);
            Assert.True(PlayerLoopRunner.RunUntil(() => muted.PlayEffectAndSeVfxData.IsEffectEnd, 300));
            Assert.Equal(2, muted.PlayEffectAndSeVfxData.NowStep);

            UIManager.GetInstance().gameObject.SendMessage("OnApplicationFocus", false);
            var unfocused = new LoadAndPlayEffectVfx("stt_act_chant_1", "se_stt_act_chant_1", playable.BattleCardView.Transform, 0f);
            mgr.VfxMgr.RegisterSequentialVfx(unfocused);
            Assert.True(PlayerLoopRunner.RunUntil(() => mgr.VfxMgr.IsEnd, 300));
            mgr.VfxMgr.Update(0f);
            Assert.True(unfocused.PlayEffectAndSeVfxData.IsEffectEnd && unfocused.PlayEffectAndSeVfxData.NowStep == 0);
        }
    }
}

/*
 * Watch mulligan phase for replays whose teardown also removes the replay controls. The base
 * teardown effect runs in parallel with a timed sequence. That sequence waits 1.5 s, slides the
 * stop and forward buttons off, and waits out the slide. It then enables the move-turn button,
 * deactivates both buttons and clears the replay pause flag.
 */
using Wizard.Battle.View.Vfx;
using UnityEngine;

namespace Wizard.Battle.Phase
{
    public class NewReplayMulliganPhase : WatchMulliganPhase
    {
        /// <summary>
        /// Used both as the tween time and as the wait that follows it, so both stay equal when
        /// this value changes.
        /// </summary>
        private const float HIDE_REPLAY_BUTTON_DURATION = 0.3f;
        private const float WAIT_MULLIGAN_END = 1.5f;

        public NewReplayMulliganPhase(NetworkWatchBattleMgr battleManager) : base(battleManager)
        {
        }

        public override VfxBase Teardown()
        {
            // The manager given at construction must be a NewReplayBattleMgr; for any other type
            // this as-cast yields null.
            var networkWatchBattleManager = _networkBattleMgr as NewReplayBattleMgr;

            return ParallelVfxPlayer.Create(base.Teardown(),
                SequentialVfxPlayer.Create(
                    WaitVfx.Create(WAIT_MULLIGAN_END),
                    InstantVfx.Create(() =>
                    {
                        // Each button moves to local x 700 over 0.3 s with ease-in-out quad, and
                        // only x is given. The forward button gets the same motion below.
                        iTween.MoveTo(networkWatchBattleManager.StopReplayBtn.gameObject, iTween.Hash(
                            "x", 700f,
                            "time", HIDE_REPLAY_BUTTON_DURATION,
                            "islocal", true,
                            "easetype", iTween.EaseType.easeInOutQuad
                        ));

                        iTween.MoveTo(networkWatchBattleManager.ReplayForwardBtn.gameObject, iTween.Hash(
                            "x", 700f,
                            "time", HIDE_REPLAY_BUTTON_DURATION,
                            "islocal", true,
                            "easetype", iTween.EaseType.easeInOutQuad
                        ));
                    }),
                    WaitVfx.Create(HIDE_REPLAY_BUTTON_DURATION),
                    InstantVfx.Create(() =>
                    {
                        // This step follows a wait equal to the tween time, so the buttons are
                        // switched off once their slide has ended rather than mid-move.
                        networkWatchBattleManager.SetActiveMoveTurnButton(true);
                        networkWatchBattleManager.StopReplayBtn.gameObject.SetActive(false);
                        networkWatchBattleManager.ReplayForwardBtn.gameObject.SetActive(false);
                        // With Stop and Forward gone a pause would never end: the replay plays on.
                        networkWatchBattleManager.isStopReplay = false;
                    })
                )
            );
        }
    }
}

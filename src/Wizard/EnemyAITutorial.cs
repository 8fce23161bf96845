/*
 * Drives a scripted opponent for the new-user tutorial from a queue of per-turn action scripts.
 * Each ExecuteEnemyAI starts a coroutine on the EnemyAICoroutine instance that takes one turn's
 * script from the queue. Every 0.5 s, once the battle is not over, effects have finished and no
 * popup is open, it runs the script's next action (play, attack, evolve or popup), finding cards
 * by base card ID. When no action is left it waits 2.5 s and ends the turn. Most IEnemyAI members
 * do nothing or return fixed values.
 */
using System.Linq;
using UnityEngine;
using Cute;
using Wizard.Battle.Tutorial;
using Wizard.Battle.View.Vfx;
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// 新規ユーザーチュートリアル用のAIクラス
    /// </summary>
    public class EnemyAITutorial : IEnemyAI
    {
        /// <summary>
        /// The AI reports no stacked actions, no network connection and no AI execution.
        /// </summary>
        public bool IsStackAction => false;

        public bool IsConnectNetwork => false;

        public bool IsAIExecution => false;

        /// <summary>
        /// Accepts any setup and reports success without storing any of it.
        /// </summary>
        public bool SetUpBattleState(int classId, AI_LOGIC_LV logicLv, string deckName, string styleName, string emoteName, int enemyAiID = -1) { return true; }

        /// <summary>
        /// Fetched once in the constructor, and every card lookup and operation goes through it.
        /// </summary>
        private BattleManagerBase m_BtlMgrIns;

        /// <summary>
        /// The caller's queue object is stored, and one entry is dequeued from it per
        /// ExecuteEnemyAI call.
        /// </summary>
        private Queue<TutorialSingleTurnActions> actionQueue;

        /// <summary>
        /// Set by ExecuteSingleTutorialAction and later read by SelectSkillTarget, so a skill
        /// target always comes from the most recently started action.
        /// </summary>
        private TutorialAction currentAction;

        /// <summary>
        /// While true, the coroutine loop only waits; the popup action's success callback clears
        /// it.
        /// </summary>
        private bool isShowingPopup = false;

        /// <summary>
        /// Kept so StopEnemyAI can stop this exact coroutine; each ExecuteEnemyAI call overwrites
        /// it.
        /// </summary>
        private System.Collections.IEnumerator aiCoroutine;

        public EnemyAITutorial(Queue<TutorialSingleTurnActions> actionQueue)
        {
            this.m_BtlMgrIns = BattleManagerBase.GetIns();
            this.actionQueue = actionQueue;
        }

        public IAIEmoteCtrl EmoteCtrl() => new AIEmoteCtrlNull(); //AIは表示しないのでnull敵AIを返す

        public void ExecuteEnemyAI(bool useWait)
        {
            // EnemyAICoroutine経由で起動
            aiCoroutine = ExecuteCurrentTurnActions();
            // The coroutine runs on the EnemyAICoroutine instance, so it must also be stopped
            // there.
            EnemyAICoroutine.GetInstance().StartCoroutine(aiCoroutine);
        }

        public void StopEnemyAI()
        {
            // If ExecuteEnemyAI was never called there is nothing to stop.
            if (aiCoroutine != null)
                EnemyAICoroutine.GetInstance().StopCoroutine(aiCoroutine);
        }

        /// <summary>
        /// チュートリアル用AIにエモートはないので何もしない
        /// </summary>
        public VfxBase GetEmote(AIEmoteCmdType cmdType,
                                AISituationInfo situation = null,
                                ClassCharaPrm.EmotionType receivedEmoteType = ClassCharaPrm.EmotionType.NULL,
                                int emoteInput = -1) => NullVfx.GetInstance();

        public void TurnEnd() { }

        public void Retire() { }

        public void Disconnect() { }

        public void Reconnect() { }

        public void CleanupStackedAction() { }

        public void InitOnGame(
            BattlePlayerBase selfBattlePlayer,
            BattlePlayerBase opponentBattlePlayer
        ) { }

        public void Mulligan(
            List<BattleCardBase> dstList,
            BattlePlayerBase selfBattlePlayer,
            BattlePlayerBase opponentBattlePlayer
        ) { }

        public void SelectSkillTarget(
            AIVirtualCard actCard,
            AIOperationType operationType,
            AISinglePlayptnRecord playptnRecord
        )
        {
            // Player cards come first in the search, so if both sides hold a card with
            // targetCardID2, FirstOrDefault picks the player's.
            var allCardList = m_BtlMgrIns.BattlePlayer.ClassAndInPlayCardList
                                        .Concat(m_BtlMgrIns.BattleEnemy.ClassAndInPlayCardList);
            var selectCard = allCardList
                            .FirstOrDefault(c => c.BaseParameter.BaseCardId == currentAction.targetCardID2);
            // If no card matches, nothing is registered and no target is chosen.
            if (selectCard != null)
            {
                // The choice is delayed: after a 0.2 s wait, the callback builds the selection and
                // only then queues it on VfxMgr.
                ImmediateVfxMgr.GetInstance().Register(SequentialVfxPlayer.Create(
                    WaitVfx.Create(0.2f),
                    InstantVfx.Create(() =>
                    {
                        var vfx = this.m_BtlMgrIns.OperateMgr.BattleCardSelect(
                            actCard.BaseCard,
                            selectCard,
                            false,
                            true,
                            false,
                            false,
                            true
                        );
                        m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(vfx);
                    })
                ));
            }
        }

        /// <summary>
        /// All evaluations return 0 because the script, not scoring, decides every move.
        /// </summary>
        public float CalcFieldAdvantage() => 0;

        public float Atk_EvaluateBattleCardOnErase(BattleCardBase card,
            List<int> playPtn, bool useStyle) => 0;

        public float Atk_EvaluateBattleCardOnReturn(BattleCardBase card,
                                    List<int> playPtn, int restPp, bool useStyle) => 0;

        private System.Collections.IEnumerator ExecuteCurrentTurnActions()
        {
            // Taken from the queue once per coroutine run; null when the queue is empty, which
            // leads straight to the turn end.
            var currentTurnActions = GetCurrentTurnActions();
            // The wait objects are created once and reused on every pass of the loop.
            var shortWait = new WaitForSeconds(0.5f);
            var longWait = new WaitForSeconds(2.5f);
            while (true)
            {
                yield return shortWait;
                // Each guard goes back to the short wait and checks again, so an action starts
                // only after earlier effects end.
                if (m_BtlMgrIns.IsBattleEnd) continue;
                if (!m_BtlMgrIns.VfxMgr.IsEnd) continue;
                if (isShowingPopup) continue;
                // True means an action was started, even one whose card was not found. Example: a
                // script with two actions runs them on two passes, the third pass gets false, and
                // the turn ends after 2.5 s.
                if (ExecuteSingleTutorialAction(currentTurnActions)) continue;
                yield return longWait; // ターン終了を即座にやると不自然なのでターン終了専用のdelayを持つ
                var vfx = this.m_BtlMgrIns.OperateMgr.TurnEndOperation(false);
                m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(vfx);
                // The coroutine ends here, so the next turn needs another ExecuteEnemyAI call.
                break;
            }
        }

        /// <summary>
        /// 現在のターンのアクション群をキューから取り出す。無い場合は null を返す。
        /// </summary>
        private TutorialSingleTurnActions GetCurrentTurnActions()
        {
            if (actionQueue.Count > 0)
            {
                return actionQueue.Dequeue();
            }
            return null;
        }

        /// <summary>
        /// チュートリアルのシングルアクションを実行し、実行できた場合は true を返す。
        /// </summary>
        private bool ExecuteSingleTutorialAction(TutorialSingleTurnActions currentTurnActions)
        {
            if (currentTurnActions == null) return false;
            currentAction = currentTurnActions.GetNextAction();
            if (currentAction == null) return false;
            // Action types other than these four are skipped but still return true, so they count
            // as used.
            switch (currentAction.actionType)
            {
                case TutorialAction.ActionType.ATTACK:
                    ExecuteAction_Attack(currentAction);
                    break;
                case TutorialAction.ActionType.PLAY:
                    ExecuteAction_Play(currentAction);
                    break;
                case TutorialAction.ActionType.EVOLVE:
                    ExecuteAction_Evolve(currentAction);
                    break;
                case TutorialAction.ActionType.POPUP:
                    ExecuteAction_Popup(currentAction);
                    break;
            }
            return true;
        }

        private void ExecuteAction_Play(TutorialAction currentAction)
        {
            // Only the enemy hand is searched, and the first card matching targetCardID1 is taken.
            var handCard = m_BtlMgrIns.BattleEnemy.HandCardList
                        .FirstOrDefault(c => c.BaseParameter.BaseCardId == currentAction.targetCardID1);
            if (handCard == null) return;
            // Same set-up-then-play order as AIPlayMove, on the enemy side and with no targets.
            var actionVfx = this.m_BtlMgrIns.OperateMgr.InitSetCard(handCard, false, false, false, false, false, true, false, false);
            m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(actionVfx);
            var cardVfxGroup = this.m_BtlMgrIns.OperateMgr.PlayCard(handCard, false, null, false, null, false);
            m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(cardVfxGroup);
        }

        private void ExecuteAction_Attack(TutorialAction currentAction)
        {
            // The attacker must be on the enemy field. The defender comes from the player's
            // class-and-in-play list, so the leader can be hit. If either is missing, the action
            // is skipped silently.
            var attacker = m_BtlMgrIns.BattleEnemy.InPlayCards
                        .FirstOrDefault(c => c.BaseParameter.BaseCardId == currentAction.targetCardID1);
            if (attacker == null) return;
            var defender = m_BtlMgrIns.BattlePlayer.ClassAndInPlayCardList
                        .FirstOrDefault(c => c.BaseParameter.BaseCardId == currentAction.targetCardID2);
            if (defender == null) return;
            var vfx = this.m_BtlMgrIns.OperateMgr.Attack(attacker, defender, false);
            m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(vfx);
        }

        private void ExecuteAction_Evolve(TutorialAction currentAction)
        {
            var src = m_BtlMgrIns.BattleEnemy.InPlayCards
                        .FirstOrDefault(c => c.BaseParameter.BaseCardId == currentAction.targetCardID1);
            if (src == null) return;
            // Evolves with an empty target list.
            var vfx = this.m_BtlMgrIns.OperateMgr.EvolutionCard(src, false, new List<BattleCardBase>(), null);
            m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(vfx);
        }

        private void ExecuteAction_Popup(TutorialAction currentAction)
        {
            // The flag is set before the callbacks run, so the loop pauses until the action
            // succeeds.
            isShowingPopup = true;
            currentAction.OnActionSuccess += () => isShowingPopup = false;
            // ActionがタップなどでSuccessになったらTutorialを止めずにpopupを消す
            currentAction.OnBecomeCurrentAction.Call();
            // Results from OnBecomeCurrentActionFunc are merged into one effect and queued after
            // the current ones.
            var vfx = VfxResultEventExtension
                        .GetAllFuncVfxResults(currentAction.OnBecomeCurrentActionFunc);
            m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(vfx);
        }
    }
}

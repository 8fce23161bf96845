/*
 * Ranked-match enemy AI built on EnemyAI: it shows no emotes, times each turn with a stopwatch and
 * forces weak logic when thinking runs too long. The timer coroutine advances thinking time and
 * counts down the thinking interval only while the VFX manager is idle. It switches to weak logic
 * once more than 7 seconds pass without weak logic, VFX idle and the operation queue empty. Each
 * queue add or execute, and the end of each attack or target-select operation, refreshes the
 * stacked-action flag from the queue count. Retire stops all AI coroutines, blocks card touches
 * and, unless the side passed as true is already dead, queues the retire death and the game-end
 * sequence.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Wizard.Battle;
// using Wizard.Battle.Datas;  (no such namespace; nothing here used it)
using Wizard.Battle.View.Vfx;
// using Wizard.Const;  (no such namespace; nothing here used it)
// using Wizard.Scene;  (no such namespace; nothing here used it)
// using Wizard.Scene.Battle;  (no such namespace; nothing here used it)
// using Wizard.Sound;  (no such namespace; nothing here used it)


namespace Wizard
{
    public class RankMatchEnemyAI : EnemyAI
    {
        /// <summary>
        /// Backed by _isStackAction, which CheckIsStackAction sets to whether AIOperationQueue
        /// holds any entries.
        /// </summary>
        public override bool IsStackAction { get { return _isStackAction; } }
        public override bool IsConnectNetwork { get { return _isConnectNetwork; } }

        //自身のターンスタートから開始された時間計測
        private Stopwatch _turnTimeStopWatch = new Stopwatch();

        public RankMatchEnemyAI()
        {
            // Sets the inherited IsRankMatchAI flag when each instance is built.
            IsRankMatchAI = true;
        }

        /// <summary>
        /// AI専用 エモート生成
        /// </summary>
        /// <param name="cmdType">エモート処理のフェーズ</param>
        /// <param name="situation">状況判断情報</param>
        /// <param name="receivedEmoteType">手札のカードに対する自身のエモーション 受信する場合使用</param>
        /// <param name="emoteInput">
        /// エモートに用途に合わせた値ユーザーが入力する 利用する際は値の用途カテゴリを記載
        /// 行動失敗・撃破後の判断 : BattleCardRangeType({-1以下:none, 0:NormalAttacK, 1:RecoverHp, 2:Buff, 3:Debuff, 4:Support})
        /// </param>
        /// <returns>エモートVFXクラス</returns>
        public override VfxBase GetEmote(AIEmoteCmdType cmdType, AISituationInfo situation = null, ClassCharaPrm.EmotionType receivedEmoteType = ClassCharaPrm.EmotionType.NULL, int emoteInput = -1)
        {
            //ランクマの場合は、なにもせず遅延防止VFX返す。
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// 基礎AI求値計算処理時間 内で更新 InstantVfx処理中・熟考中 : 0以下の時思案範囲を抜ける
        /// </summary>
        /// <returns>コルーチン</returns>
        protected override IEnumerator WeakLogicTimerCoroutine()
        {
            // deltaTime is the stopwatch difference since the previous frame, so the counters
            // below advance in real time rather than per frame.
            var deltaTime = 0f; // 前回からの経過時間(秒)
            var currentMilliSec = 0f;     // 現在の経過時間(millisec)

            // Sums seconds spent outside weak logic; it resets only after a switch to weak logic.
            var currentTimeOverLogicSec = 0f;
            _elapsedThinkingTime = 0f;
            _currentThinkingIntervalTime = 0f;
            _isRunTurnEndLimitTimer = false;
            _turnStartVfxFinishTime = 0f;
            _elapsedTurnTimeAfterTurnStartVfx = 0f;

            // Reset and Start make each run of this coroutine measure from zero, matching
            // currentMilliSec starting at 0.
            _turnTimeStopWatch.Reset();
            _turnTimeStopWatch.Start();

            while (true)
            {
                // Waiting one frame before each pass makes the first deltaTime cover the time up
                // to the first frame.
                yield return null;

                if (IsBattleEnd)
                {
                    yield break;
                }

                //差分時間計算
                deltaTime = (float)(_turnTimeStopWatch.Elapsed.TotalMilliseconds - currentMilliSec) / 1000f;
                // The reading is stored for the next delta: for example 1480 ms then 1500 ms gives
                // deltaTime 0.02 s.
                currentMilliSec = (float)_turnTimeStopWatch.Elapsed.TotalMilliseconds;
                var crrentSec = (float)currentMilliSec / 1000f;
                if (_isRunTurnEndLimitTimer)
                {
                    // Seconds of turn time since the VFX manager was first seen idle in this run.
                    _elapsedTurnTimeAfterTurnStartVfx = crrentSec - _turnStartVfxFinishTime;
                }

                //基本処理 : 演出が終わっていたら計算経過時間を加算して数値を求める - 弱ロジック実行中は思考時間も思考間隔減らす
                if (battleMgr.VfxMgr.IsEnd)
                {
                    // The thinking counter can be switched off by SetupThinkingInterval, so
                    // thinking time then stops growing even when VFX are idle.
                    if (_enabledThinkingCounter)
                    {
                        _elapsedThinkingTime += deltaTime;
                    }

                    if (IsThinkingInterval)
                    {
                        // Counts down by real seconds and can drop below zero on the last frame.
                        _currentThinkingIntervalTime -= deltaTime;
                    }

                    // Records the first idle-VFX moment only once per coroutine run.
                    if (!_isRunTurnEndLimitTimer)
                    {
                        _turnStartVfxFinishTime = crrentSec;
                        _isRunTurnEndLimitTimer = true;
                    }
                }

                //上の処理中一回もIsRunWeakLogicがTrueにならなかった場合
                if (!IsRunWeakLogic)
                {
                    // Unlike the thinking counters, this adds time whether or not VFX are playing.
                    currentTimeOverLogicSec += deltaTime;
                    _timeOverLogicSec = (int)currentTimeOverLogicSec;
                    // Truncation to int means 7.9 s gives 7, which does not pass, so the switch
                    // first happens at 8 s.
                    if (_timeOverLogicSec > 7)
                    {
                        if (battleMgr.VfxMgr.IsEnd)
                        {
                            //アクションオペレーションが終わっていなかったら終わるのを待つ
                            if (AIOperationQueue.Count <= 0)
                            {
                                // Runs only when VFX are idle and no queued operation is pending;
                                // the sum then restarts so another 8 s must pass.
                                ChangeWeakLogic();
                                currentTimeOverLogicSec = 0f;
                            }
                        }
                    }
                }
            }
        }

        public override void Retire()
        {
            // AI coroutines are stopped before the weak logic timer so no further operations are
            // queued during retirement.
            EnemyAICoroutine.GetInstance().StopAllCoroutines();
            BattleCoroutine battleCoroutine = BattleCoroutine.GetInstance();
            if (weakLogicCoroutine != null)
            {
                battleCoroutine.StopCoroutine(weakLogicCoroutine);
                weakLogicCoroutine = null;
            }

            //AI回収
            battleMgr.VfxMgr.RegisterImmediateVfx<CanNotTouchCardVfx>(new CanNotTouchCardVfx(true, false));

            // Card touches are already blocked at this point; when that side's class is dead, no
            // death or game end is queued.
            if (battleMgr.GetBattlePlayer(true).Class.IsDead)
            {
                return;
            }

            // Sequential registration plays the retire death first, then starts the game-end
            // sequence.
            battleMgr.VfxMgr.RegisterSequentialVfx<VfxBase>(battleMgr.DeadClass(false, BattleManagerBase.FINISH_TYPE.RETIRE));
            battleMgr.VfxMgr.RegisterSequentialVfx<InstantVfx>(InstantVfx.Create(() => { battleMgr.InitiateGameEndSequence(true); }));
        }

        public override void Disconnect()
        {
            _isConnectNetwork = false;
        }

        public override void Reconnect()
        {
            _isConnectNetwork = true;
        }

        //積んでいるすべてのアクションのスキップを許可する
        public override void CleanupStackedAction()
        {
            // The stop flag is set before the queue runs, so queued actions execute with thinking
            // halted.
            IsStopThinkingLogic = true;
            ExecuteActionOperationQueue();
        }

        //操作キューの追加
        public override void RegistActionOperationQueue(Action action)
        {
            base.RegistActionOperationQueue(action);
            CheckIsStackAction();
        }

        //操作キューの実行
        public override void ExecuteActionOperationQueue()
        {
            base.ExecuteActionOperationQueue();
            CheckIsStackAction();
        }

        #region AI Operation

        /// <summary>
        /// ターンエンド前処理
        /// </summary>
        protected override void OnBeforeTurnEnd()
        {
            // Stops the weak logic timer before the turn ends; Retire does the same.
            if (weakLogicCoroutine != null)
            {
                BattleCoroutine battleCoroutine = BattleCoroutine.GetInstance();
                battleCoroutine.StopCoroutine(weakLogicCoroutine);
                weakLogicCoroutine = null;
            }
        }

        /// <summary>
        /// Attackステートオペレーション終了処理
        /// </summary>
        protected override void OnFinishOprAttack()
        {
            CheckIsStackAction();
        }

        /// <summary>
        /// TargetSelectステートオペレーション終了処理
        /// </summary>
        protected override void OnFinishOprTargetSelect()
        {
            // The interval is set before the flag refresh, which turns off the thinking counter.
            SetupThinkingInterval();
            CheckIsStackAction();
        }

        #endregion

        #region Processing

        /// <summary>
        /// 操作キューの有無チェック
        /// </summary>
        protected override void CheckIsStackAction()
        {
            _isStackAction = AIOperationQueue.Count > 0;
        }

        /// <summary>
        /// 弱思考間隔時間設定
        /// </summary>
        protected override void SetupThinkingInterval()
        {
            //弱思考中はインターバル停止
            _enabledThinkingCounter = false;

            //0～3の秒内でランダム生成
            var random = UnityEngine.Random.Range(0f, 3f);

            //もしランダム生成時間が弱思考よりも短かったら、弱思考完了で思考完了だから、ここからは0秒で設定
            random = (random <= _elapsedThinkingTime) ? 0f : random;
            // For example, a random 1.2 s with 2.0 s already thought gives 0, while 2.5 s with 2.0
            // s thought stays 2.5 s.
            _currentThinkingIntervalTime = random;
        }

        #endregion

    }
}

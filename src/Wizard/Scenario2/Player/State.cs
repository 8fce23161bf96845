/*
 * Holds one state of a trigger driven state machine: its type, the enter and exit callbacks, and a
 * table from trigger to next state fixed at construction. Triggers are keyed by their value
 * converted with Convert.ToInt32. A state built with no transition has an empty table and so
 * returns null for every trigger, as the Stop and AllEnd states do. ToDictionary throws
 * ArgumentException if two transitions share a trigger.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// 状態クラス
    /// </summary>
    public class State<TState,TTrigger> where TState : struct,Enum where TTrigger : struct,Enum
    {
        /// <summary>
        /// Keys are trigger values converted to int; the table is filled only in the constructors
        /// and never changed afterwards.
        /// </summary>
        private readonly IReadOnlyDictionary<int, TState> _nextStateTypeDict = default;

        /// <summary>
        /// ステートのタイプ
        /// </summary>
        public TState StateType { get; } = default;

        /// <summary>
        /// ステートに入った時に呼ばれるコールバック
        /// </summary>
        public Action OnEnter { get; set; }

        /// <summary>
        /// ステートから抜ける時に呼ばれるコールバック
        /// </summary>
        public Action OnExit { get; set; }

        /// <summary>
        /// ステートの作成
        /// </summary>
        /// <param name="stateType">ステートのタイプ</param>
        public State(TState stateType)
        {
            StateType = stateType;
            _nextStateTypeDict = new Dictionary<int, TState>();
        }

        /// <summary>
        /// ステートの作成
        /// </summary>
        /// <param name="stateType">ステートのタイプ</param>
        /// <param name="transition">
        /// 遷移情報。このステートから取り得る唯一の遷移ルートを登録する
        /// </param>
        public State(TState stateType, Transition<TState,TTrigger> transition)
        {
            StateType = stateType;
            _nextStateTypeDict = new Dictionary<int, TState>()
            {
                { Convert.ToInt32(transition.TriggerType), transition.NextStateType }
            };
        }

        /// <summary>
        /// ステートの作成
        /// </summary>
        /// <param name="stateType">ステートのタイプ</param>
        /// <param name="transitions">
        /// 遷移情報。このステートから取り得るすべての遷移ルートをこの時点で登録する
        /// </param>
        public State(TState stateType, IReadOnlyList<Transition<TState,TTrigger>> transitions)
        {
            StateType = stateType;
            _nextStateTypeDict = transitions.ToDictionary(x => Convert.ToInt32(x.TriggerType), x => x.NextStateType);
        }

        /// <summary>
        /// 次のステートを返す
        /// </summary>
        /// <param name="triggerType">トリガー種別</param>
        /// <returns>
        /// 指定されたトリガーから遷移を行うステートを返す。
        /// 指定されたトリガーからの遷移ルートが登録されていない場合、nullを返す。
        /// </returns>
        public TState? FindNextStateType(TTrigger triggerType)
        {
            // An unregistered trigger yields null rather than throwing, which leaves the choice of
            // ignoring it to the caller.
            if (_nextStateTypeDict.TryGetValue(Convert.ToInt32(triggerType), out var nextStateType) == false)
            {
                return null;
            }

            return nextStateType;
        }
    }
}

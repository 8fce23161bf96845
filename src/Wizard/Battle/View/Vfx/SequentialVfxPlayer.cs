/*
 * Plays a queue of effects one after another, driven by Update. When no effect is current, Update
 * dequeues the next one, calls Play, records its start time, and then updates it every frame until
 * it reports IsEnd. The finished effect is passed to VfxMgr.CheckAndAddEffectVfxList and the slot
 * is cleared. The player counts as ended only when the queue and the current slot are both empty,
 * so anything registered while it runs extends the sequence. The name and queue helpers flatten
 * nested sequential and parallel players for inspection.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.View.Vfx
{
    public class SequentialVfxPlayer : VfxBase
    {
        public override bool IsEnd
        {
            get { return _vfxQueue.Count == 0 && _currentVfx == null; }
        }

        public override string CurrentVfxName
        {
            get
            {
                if (_currentVfx == null) return "";
                return _currentVfx.CurrentVfxName;
            }
        }
        /// <summary>
        /// Seconds the current step has been running. It recurses into a nested sequential player
        /// so the deepest running step is timed, and returns 0 when idle.
        /// </summary>
        public int CurrentVfxTime
        {
            get
            {
                if (_currentVfx == null) return 0;
                var sequencer = _currentVfx as SequentialVfxPlayer;
                if (sequencer != null) return sequencer.CurrentVfxTime;
                return NetworkUtility.GetTimeSpanSecond(_currentVfxStartTime);
            }
        }

        protected SequentialVfxPlayer() { }

        protected SequentialVfxPlayer(IEnumerable<VfxBase> vfxCollection)
        {
            foreach (var vfx in vfxCollection)
            {
                Register(vfx);
            }
        }
        protected SequentialVfxPlayer(params VfxBase[] vfxCollection)
        {
            foreach (var vfx in vfxCollection)
            {
                Register(vfx);
            }
        }

        public override void Update(float dt, List<IEffectVfx> effectVfxList)
        {
            base.Update(dt, effectVfxList);
            // This check also guarantees that Dequeue below never runs on an empty queue.
            if (IsEnd) return;
            try
            {
                if (_currentVfx == null)
                {
                    // The effect is dequeued before Play. If Play throws, the catch clears the
                    // slot and that effect is dropped, not retried.
                    var nextVfx = _vfxQueue.Dequeue();
                    nextVfx.Play();
                    _currentVfxStartTime = Cute.TimeUtil.GetAbsoluteTime().Ticks;
                    _currentVfx = nextVfx;
                }
                // A newly started effect gets its first Update in the same frame it is played, so
                // an instant effect can finish without taking an extra frame.
                _currentVfx.Update(dt, effectVfxList);
                if (_currentVfx.IsEnd)
                {
                    VfxMgr.CheckAndAddEffectVfxList(_currentVfx, effectVfxList);
                    _currentVfx = null;
                }
            }
            catch (System.Exception e)
            {
                // Any exception is logged and the current effect is discarded, so the sequence
                // moves on to the next queued effect on the following Update.
                UnityEngine.Debug.LogException(e);
                _currentVfx = null;
            }
        }

        /// <summary>
        /// Vfxキューに、指定されたVfxを追加します。
        /// 
        /// 次のような場合は追加されません
        /// _ null
        /// _ 終了済み
        /// </summary>
        /// <typeparam name="T">Vfx</typeparam>
        /// <param name="vfx">Vfx</param>
        public void Register<T>(T vfx) where T : VfxBase
        {
            //無効なVfxだった場合は追加しない
            if (vfx == null || !vfx.IsVfxNonEmpty()) return;
            // The filter is IsVfxNonEmpty, so a nested sequential player whose queue holds only
            // empty effects is dropped too.
            _vfxQueue.Enqueue(vfx);
        }

        /// <summary>
        /// Vfxキューに、指定されたVfxを追加します。
        /// 
        /// vfx_nullの場合は追加されません
        /// </summary>
        /// <typeparam name="T">Vfx</typeparam>
        /// <param name="vfx">Vfx</param>
        public void Register<T>(IEnumerable<T> vfxCollection) where T : VfxBase
        {
            // Each item goes through the single Register, so null and empty items are skipped one
            // by one.
            foreach (var vfx in vfxCollection)
            {
                Register(vfx);
            }
        }

        /// <summary>
        /// Vfxの再生を中止する
        /// </summary>
        /// <returns>flashされたVFX</returns>
        public override VfxBase Cancel()
        {
            // Each queued effect is replaced by its own Cancel result, in the same order, and the
            // results are not filtered again. The current effect is left running.
            var flashQueue = new Queue<VfxBase>(_vfxQueue.Count);
            while (_vfxQueue.Any())
            {
                flashQueue.Enqueue(_vfxQueue.Dequeue().Cancel());
            }
            _vfxQueue = flashQueue;
            return this;
        }

        /// <summary>
        /// 有効なVFXを含んでいるか確認
        /// </summary>
        public override bool IsVfxNonEmpty()
        {
            // Only queued effects are checked. A player whose one remaining effect is already
            // running reports itself as empty.
            return _vfxQueue.Any(v => v.IsVfxNonEmpty());
        }

        /// <summary>
        /// vfxの削除
        /// </summary>
        /// <param name="vfx"></param>
        public void Remove(VfxBase vfx)
        {
            // Removes every queued occurrence of that exact reference by rebuilding the queue. The
            // current effect is not affected.
            _vfxQueue = new Queue<VfxBase>(_vfxQueue.Where(s => s != vfx));
        }

        /// <summary>
        /// Nested names are listed before their container's own type name, and queued effects that
        /// already report IsEnd are skipped. Matching is done on the type name string, so a
        /// subclass such as ReturnCardVfx, whose name lacks SequentialVfxPlayer, is listed without
        /// its inner steps.
        /// </summary>
        public override List<string> GetVfxNames()
        {
            var vfxNames = new List<string>();
            if (_currentVfx != null)
            {
                VfxBase vfx = _currentVfx;
                if ((vfx.GetType().ToString()).Contains("ParallelVfxPlayer"))
                {
                    vfxNames.AddRange(((ParallelVfxPlayer)vfx).GetVfxNames());

                }
                else if ((vfx.GetType().ToString()).Contains("SequentialVfxPlayer"))
                {
                    vfxNames.AddRange(((SequentialVfxPlayer)vfx).GetVfxNames());
                }

                vfxNames.Add(vfx.GetType().ToString());
            }

            foreach (var val in _vfxQueue)
            {
                if (val.IsEnd)
                {
                    continue;
                }
                else
                {
                    if ((val.GetType().ToString()).Contains("ParallelVfxPlayer"))
                    {
                        vfxNames.AddRange(((ParallelVfxPlayer)val).GetVfxNames());

                    }
                    else if ((val.GetType().ToString()).Contains("SequentialVfxPlayer"))
                    {
                        vfxNames.AddRange(((SequentialVfxPlayer)val).GetVfxNames());
                    }

                    vfxNames.Add(val.GetType().ToString());
                }
            }
            return vfxNames;
        }

        /// <summary>
        /// Same order as GetVfxNames, but it uses type checks, so subclasses of the two players are
        /// expanded as well.
        /// </summary>
        public Queue<VfxBase> GetVfxQueue()
        {
            var vfxQueue = new Queue<VfxBase>();
            if (_currentVfx != null)
            {
                if (_currentVfx is ParallelVfxPlayer)
                {
                    foreach (var innerVfx in ((ParallelVfxPlayer)_currentVfx).GetVfxQueue())
                    {
                        vfxQueue.Enqueue(innerVfx);
                    }
                }
                else if (_currentVfx is SequentialVfxPlayer)
                {
                    foreach (var innerVfx in ((SequentialVfxPlayer)_currentVfx).GetVfxQueue())
                    {
                        vfxQueue.Enqueue(innerVfx);
                    }
                }
                vfxQueue.Enqueue(_currentVfx);
            }

            foreach (var val in _vfxQueue)
            {
                if (val.IsEnd)
                {
                    continue;
                }
                else
                {
                    if (val is ParallelVfxPlayer)
                    {
                        foreach (var innerVfx in ((ParallelVfxPlayer)val).GetVfxQueue())
                        {
                            vfxQueue.Enqueue(innerVfx);
                        }
                    }
                    else if (val is SequentialVfxPlayer)
                    {
                        foreach (var innerVfx in ((SequentialVfxPlayer)val).GetVfxQueue())
                        {
                            vfxQueue.Enqueue(innerVfx);
                        }
                    }

                    vfxQueue.Enqueue(val);
                }
            }

            return vfxQueue;
        }

        public static SequentialVfxPlayer Create(IEnumerable<VfxBase> vfxCollection)
        {
            return new SequentialVfxPlayer(vfxCollection);
        }
        public static SequentialVfxPlayer Create(params VfxBase[] vfxCollection)
        {
            return new SequentialVfxPlayer(vfxCollection);
        }

        /// <summary>
        /// Shallow list with the current effect first, then the queue as it stands, including
        /// queued effects that have already ended.
        /// </summary>
        public List<VfxBase> GetAllVfxAsList()
        {
            var retList = new List<VfxBase>();
            if (_currentVfx != null) retList.Add(_currentVfx);
            retList.AddRange(_vfxQueue);
            return retList;
        }

        public List<VfxBase> GetCurrentVfxAsList()
        {
            var retList = new List<VfxBase>();
            if (_currentVfx != null) retList.Add(_currentVfx);
            return retList;
        }

        /// <summary>
        /// Drops everything without calling Cancel, which makes IsEnd true at once.
        /// </summary>
        public void Clear()
        {
            _currentVfx = null;
            _vfxQueue.Clear();
        }

        private Queue<VfxBase> _vfxQueue = new Queue<VfxBase>();
        private VfxBase _currentVfx;
        /// <summary>
        /// Absolute-time ticks taken when the current effect started; CurrentVfxTime measures from
        /// this value.
        /// </summary>
        private long _currentVfxStartTime;
    }
}

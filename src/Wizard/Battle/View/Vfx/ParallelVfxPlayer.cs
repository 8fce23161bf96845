/*
 * Runs any number of child VFX at once and counts as ended only when every child has ended. Play
 * starts every child. Update advances only unfinished children and passes finished ones to
 * VfxMgr.CheckAndAddEffectVfxList. Cancel swaps each child for whatever its own Cancel returns.
 * The name and queue helpers walk nested parallel and sequential players. Constructors are
 * protected, so instances come from the Create factories or subclasses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cute;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// VFXを並行して再生するクラス
    /// 全てのVFXが終了するとこのクラスのVFXも終了する
    /// </summary>
    public class ParallelVfxPlayer : VfxBase
    {
        public override bool IsEnd
        {
            get
            {
                // All is true for an empty list, so a player with no children ends at once.
                return _vfxList.All(v => v.IsEnd);
            }
        }

        public override string CurrentVfxName
        {
            get
            {
                // This joins the names of unfinished children, each followed by ", ", so it is an
                // empty string once every child has ended.
                var strEnd = "";
                for (var i = 0; i < _vfxList.Count; i++)
                {
                    if (!_vfxList[i].IsEnd)
                    {
                        strEnd += _vfxList[i].CurrentVfxName + ", ";
                    }
                }
                return strEnd;
            }
        }

        private readonly List<VfxBase> _vfxList = new List<VfxBase>();

        protected ParallelVfxPlayer() {}
        protected ParallelVfxPlayer(IEnumerable<VfxBase> vfxCollection)
        {
            foreach (var vfx in vfxCollection)
            {
                this.Register(vfx);
            }
        }

        protected ParallelVfxPlayer(params VfxBase[] vfxCollection)
        {
            foreach (var vfx in vfxCollection)
            {
                this.Register(vfx);
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="effectVfxList">衝突判定用のパーティクルを生成する</param>
        public override void Update(float dt, List<IEffectVfx> effectVfxList)
        {
            base.Update(dt, effectVfxList);
            foreach (var vfx in _vfxList)
            {
                if (vfx.IsEnd)
                {
                    // Finished children stay in the list and are handed to
                    // CheckAndAddEffectVfxList on every Update, not just once.
                    VfxMgr.CheckAndAddEffectVfxList(vfx, effectVfxList);
                    continue;
                }
                vfx.Update(dt, effectVfxList);
            }
        }

        public override void Play()
        {
            base.Play();
            foreach (var vfx in _vfxList)
            {
                vfx.Play();
            }
        }

        /// <summary>
        /// This flag makes a null registration log only once per instance.
        /// </summary>
        private bool isVfxNullError;
        public void Register<T>(T vfx) where T : VfxBase
        {
            // このガードがしたいのでテンプレートの制約は最低限基底クラスにしておく
            if (vfx == null)
            {
                if (!isVfxNullError)
                {
                    isVfxNullError = true;
                    LocalLog.AccumulateTraceLog("CAUTION! ParallelVfxPlayer registered null object.");
                }

                // A null is dropped rather than added, so it never reaches Update or All.
                return;
            }

            _vfxList.Add(vfx);
        }

        public override VfxBase Cancel()
        {
            for (var i = 0; i < _vfxList.Count; i++)
            {
                // The slot takes Cancel's return value, which may be a different object than the
                // child that was cancelled.
                _vfxList[i] = _vfxList[i].Cancel();
            }
            return this;
        }

        /// <summary>
        /// This returns true as soon as any child reports content; an empty list gives false.
        /// </summary>
        public override bool IsVfxNonEmpty()
        {
            foreach (var vfx in _vfxList)
            {
                if (vfx.IsVfxNonEmpty())
                {
                    return true;
                }
            }

            return false;
        }

        public override List<string> GetVfxNames()
        {
            var vfxNames = new List<string>();
            foreach (var vfx in _vfxList)
            {
                // Queueに入れる(ネストに対応)
                if (vfx.GetType().ToString().Contains("ParallelVfxPlayer"))
                {
                    vfxNames.AddRange(((ParallelVfxPlayer) vfx).GetVfxNames());
                }
                else if (vfx.GetType().ToString().Contains("SequentialVfxPlayer"))
                {
                    vfxNames.AddRange(((SequentialVfxPlayer) vfx).GetVfxNames());
                }
                vfxNames.Add(vfx.GetType().ToString());
            }
            return vfxNames;
        }

        public Queue<VfxBase> GetVfxQueue()
        {
            var queue = new Queue<VfxBase>();
            if (this == null)
            {
                return queue;
            }
            foreach (var vfx in _vfxList)
            {
                // Only nested players add to the queue, and their leaves are enqueued; a direct
                // leaf child of this player is not enqueued. The is checks here, unlike
                // GetVfxNames, also cover subclasses.
                if (vfx is ParallelVfxPlayer)
                {
                    foreach (var parallelVfx in ((ParallelVfxPlayer) vfx).GetVfxQueue())
                    {
                        queue.Enqueue(parallelVfx);
                    }
                }
                else if (vfx is SequentialVfxPlayer)
                {
                    foreach (var sequentialVfx in ((SequentialVfxPlayer)vfx).GetVfxQueue())
                    {
                        queue.Enqueue(sequentialVfx);
                    }
                }
            }

            return queue;
        }


        public static ParallelVfxPlayer Create(IEnumerable<VfxBase> vfxCollection)
        {
            return new ParallelVfxPlayer(vfxCollection);
        }

        public static ParallelVfxPlayer Create(params VfxBase[] vfxCollection)
        {
            return new ParallelVfxPlayer(vfxCollection);
        }

        public List<VfxBase> GetVfxList()
        {
            // This returns the live list, so adding or removing entries changes what this player
            // plays.
            return _vfxList;
        }
    }
}

using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// Plays the battle's effects. Sequential effects play one after another, each starting when
    /// the one before it ends; immediate effects play at once beside them. The rules register the
    /// effect of each action here and wait for IsEnd before taking the next input. A touch lock
    /// (CanNotTouchCardVfx) is no effect being played: a resume holds one while it waits for IsEnd.
    /// </summary>
    public class VfxMgr
    {
        private readonly Queue<VfxBase> _sequentialQueue = new Queue<VfxBase>();
        private readonly List<VfxBase> _immediateList = new List<VfxBase>();
        private readonly List<IEffectVfx> _effectVfxList = new List<IEffectVfx>();
        private VfxBase _currentVfx;
        private float _currentVfxTime;

        public virtual bool IsEnd
        {
            get { return _currentVfx == null && _sequentialQueue.Count == 0 && _immediateList.All(v => v is CanNotTouchCardVfx); }
        }

        public string CurrentVfxName
        {
            get { return _currentVfx != null ? _currentVfx.CurrentVfxName : ""; }
        }

        public float CurrentVfxTime
        {
            get { return _currentVfxTime; }
        }

        /// <summary>
        /// Queues an effect after the ones already queued.
        /// </summary>
        public virtual void RegisterSequentialVfx<T>(T vfx) where T : VfxBase
        {
            if (vfx == null || !vfx.IsVfxNonEmpty())
                return;
            _sequentialQueue.Enqueue(vfx);
        }

        /// <summary>
        /// Starts an effect at once, beside the sequential ones.
        /// </summary>
        public virtual void RegisterImmediateVfx<T>(T vfx) where T : VfxBase
        {
            if (vfx == null || !vfx.IsVfxNonEmpty())
                return;
            vfx.Play();
            _immediateList.Add(vfx);
        }

        public void RemoveImmediateVfx(VfxBase vfx)
        {
            _immediateList.Remove(vfx);
        }

        public virtual void Update(float dt)
        {
            for (int i = _immediateList.Count - 1; i >= 0; i--)
            {
                var vfx = _immediateList[i];
                if (!vfx.IsEnd)
                    vfx.Update(dt, _effectVfxList);
                if (vfx.IsEnd)
                {
                    CheckAndAddEffectVfxList(vfx, _effectVfxList);
                    _immediateList.RemoveAt(i);
                }
            }

            // An effect that ends as soon as it is played lets the next one start in the same
            // frame, so instant effects don't cost a frame each.
            while (true)
            {
                if (_currentVfx == null)
                {
                    if (_sequentialQueue.Count == 0)
                        break;
                    _currentVfx = _sequentialQueue.Dequeue();
                    _currentVfxTime = 0f;
                    _currentVfx.Play();
                }
                else
                {
                    _currentVfxTime += dt;
                    _currentVfx.Update(dt, _effectVfxList);
                }
                if (!_currentVfx.IsEnd)
                    break;
                CheckAndAddEffectVfxList(_currentVfx, _effectVfxList);
                _currentVfx = null;
            }

            for (int i = _effectVfxList.Count - 1; i >= 0; i--)
            {
                var effect = _effectVfxList[i];
                // UpdateEffect checks the effect's object and removes it once it has played.
                effect.UpdateEffect();
                if (effect.IsEffectEnd)
                    _effectVfxList.RemoveAt(i);
            }
        }

        /// <summary>
        /// Drops every queued and running effect.
        /// </summary>
        public virtual void Cancel()
        {
            _sequentialQueue.Clear();
            _immediateList.Clear();
            _currentVfx = null;
        }

        public void Clear()
        {
            Cancel();
            foreach (var effect in _effectVfxList)
                effect.DestroyEffect();
            _effectVfxList.Clear();
        }

        /// <summary>
        /// The queued and running effects of a type.
        /// </summary>
        public List<T> GetVfxList<T>() where T : VfxBase
        {
            var all = new List<VfxBase>();
            if (_currentVfx != null)
                all.Add(_currentVfx);
            all.AddRange(_sequentialQueue);
            all.AddRange(_immediateList);
            return all.OfType<T>().ToList();
        }

        public void ResetCanNotTouchCardVfx()
        {
            _immediateList.RemoveAll(v => v.GetType().Name == "CanNotTouchCardVfx");
        }

        /// <summary>
        /// An ended effect that left a particle effect behind hands it over, so the effect is
        /// destroyed when it has finished playing.
        /// </summary>
        public static void CheckAndAddEffectVfxList(VfxBase vfx, List<IEffectVfx> effectVfxList)
        {
            var effect = vfx as IEffectVfx;
            if (effect != null && effectVfxList != null && !effectVfxList.Contains(effect))
                effectVfxList.Add(effect);
        }
    }
}

/*
 * Runs a loading vfx and then a main vfx as one vfx, which ends only when both have ended. Play
 * starts the loading vfx, or starts main at once if loading is empty. Update drives loading until
 * it ends, starts main on the next Update, and drives main from then on. HasMainVfxStartedPlaying
 * keeps main from being played twice.
 */
using System.Collections.Generic;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// メイン演出が始まる前にローディングを行うタイプのエフェクト
    /// ローディングが完了した時点で MainVfx の再生を開始する
    /// </summary>
    public class VfxWithLoading : VfxBase
    {
        public virtual VfxBase LoadingVfx { get; private set; }
        public virtual VfxBase MainVfx { get; private set; }

        protected virtual bool HasMainVfxStartedPlaying { get; private set; }

        public override bool IsEnd
        {
            // An empty NullVfx counts as ended, so with no loading only the main vfx decides the
            // end.
            get { return LoadingVfx.IsEnd && MainVfx.IsEnd; }
        }

        protected VfxWithLoading() { }

        protected VfxWithLoading(VfxBase loadingVfx, VfxBase mainVfx)
        {
            LoadingVfx = loadingVfx;
            MainVfx = mainVfx;
        }

        public override void Play()
        {
            base.Play();

            if (LoadingVfx.IsVfxNonEmpty())
            {
                LoadingVfx.Play();
            }
            else
            {
                StartPlayingMainVfx();
            }
        }

        public override void Update(float dt, List<IEffectVfx> effectVfxList)
        {
            base.Update(dt, effectVfxList);

            if (!LoadingVfx.IsEnd)
            {
                LoadingVfx.Update(dt, effectVfxList);
            }
            else
            {
                if (HasMainVfxStartedPlaying)
                {
                    MainVfx.Update(dt, effectVfxList);
                }
                else
                {
                    // Main is started here on the first Update after loading ends, and it gets no
                    // Update of its own until the following call.
                    StartPlayingMainVfx();
                }
            }
        }

        private void StartPlayingMainVfx()
        {
            HasMainVfxStartedPlaying = true;
            MainVfx.Play();
        }

        public static VfxWithLoading Create(VfxBase loadingVfx, VfxBase mainVfx)
        {
            return new VfxWithLoading(loadingVfx, mainVfx);
        }

        /// <summary>
        /// With NullVfx as loading, which reports empty, Play starts the main vfx directly.
        /// </summary>
        public static VfxWithLoading Create(VfxBase mainVfx)
        {
            return new VfxWithLoading(NullVfx.GetInstance(), mainVfx);
        }
    }
}

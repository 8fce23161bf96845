/*
 * Combines many loading and main pairs into one vfx. All loading vfx run together in a parallel
 * player. All main vfx run one after another in a sequential player once that parallel loading has
 * ended.
 */
namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 複数のローディングを伴う演出用
    ///   メイン演出 --> シーケンシャルVFXに登録する
    ///   ローディング演出 --> パラレルVFXに登録して並行させる
    /// </summary>
    public class VfxWithLoadingSequential : VfxWithLoading
    {
        /// <summary>
        /// These overrides replace the base properties, so the base Play, Update and IsEnd all act
        /// on the two internal players.
        /// </summary>
        public override VfxBase LoadingVfx { get { return _parallelLoadingVfx; } }
        public override VfxBase MainVfx { get { return _sequentialMainVfx; } }

        /// <summary>
        /// Always true, so once loading ends the base Update goes straight to updating the
        /// sequential main player rather than starting it.
        /// </summary>
        protected override bool HasMainVfxStartedPlaying { get { return true; } } // 常にTrue

        private readonly ParallelVfxPlayer _parallelLoadingVfx = ParallelVfxPlayer.Create();
        private readonly SequentialVfxPlayer _sequentialMainVfx = SequentialVfxPlayer.Create();

        protected VfxWithLoadingSequential() { }

        protected VfxWithLoadingSequential(params VfxBase[] vfxCollection)
        {
            foreach (var vfx in vfxCollection)
            {
                RegisterToMainVfx(vfx);
            }
        }

        public void RegisterToLoadingVfx(VfxBase vfxToRegister)
        {
            _parallelLoadingVfx.Register(vfxToRegister);
        }

        public void RegisterToMainVfx(VfxBase vfxToRegister)
        {
            _sequentialMainVfx.Register(vfxToRegister);
        }

        public void RegisterVfxWithLoading(VfxWithLoading vfxWithLoadingToRegister)
        {
            // Splits a pair across the two players. For example, registering A then B runs both
            // loadings together, then main A, then main B.
            _parallelLoadingVfx.Register(vfxWithLoadingToRegister.LoadingVfx);
            _sequentialMainVfx.Register(vfxWithLoadingToRegister.MainVfx);
        }

        public static VfxWithLoadingSequential Create(params VfxBase[] mainVfxCollection)
        {
            return new VfxWithLoadingSequential(mainVfxCollection);
        }
    }
}

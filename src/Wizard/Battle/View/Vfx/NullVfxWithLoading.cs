namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// An effect with loading that loads and plays nothing; one shared instance.
    /// </summary>
    public class NullVfxWithLoading : VfxWithLoading
    {
        private static NullVfxWithLoading _instance;

        public static NullVfxWithLoading GetInstance()
        {
            if (_instance == null)
                _instance = new NullVfxWithLoading();
            return _instance;
        }

        private NullVfxWithLoading() : base(NullVfx.GetInstance(), NullVfx.GetInstance())
        {
        }

        public override bool IsVfxNonEmpty()
        {
            return false;
        }
    }
}

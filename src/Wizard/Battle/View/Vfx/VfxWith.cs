/*
 * Holders that return a vfx together with one or two values produced alongside it, so one call can
 * give both. All members are set only in the constructor.
 */
namespace Wizard.Battle.View.Vfx
{
    public class VfxWith<T>
    {
        public VfxBase Vfx { get; private set; }

        public T Value { get; private set; }

        public VfxWith(VfxBase vfx, T value)
        {
            Vfx = vfx;
            Value = value;
        }
    }

    public class VfxWith<T1, T2>
    {
        public VfxBase Vfx { get; private set; }

        public T1 Value_1 { get; private set; }
        public T2 Value_2 { get; private set; }

        public VfxWith(VfxBase vfx, T1 value_1, T2 value_2)
        {
            Vfx = vfx;
            Value_1 = value_1;
            Value_2 = value_2;
        }
    }
}

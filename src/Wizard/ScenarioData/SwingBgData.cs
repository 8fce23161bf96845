/*
 * Immutable parameters for one background swing: the number of times, the cycle time, and the
 * swing vector's x and y.
 */
namespace Wizard.ScenarioData
{
    public class SwingBgData
    {
        public int Times { get; private set; }
        public float CycleTime { get; private set; }
        public float VectorX { get; private set; }
        public float VectorY { get; private set; }

        public SwingBgData(
            int times,
            float cycleTime,
            float vectorX,
            float vectorY)
        {
            Times = times;
            CycleTime = cycleTime;
            VectorX = vectorX;
            VectorY = vectorY;
        }
    }
}

namespace Wizard.Scenario2.Player
{
    public partial class SeManager
    {
        /// <summary>
        /// Stops every scenario sound effect still playing with the default fade-out.
        /// </summary>
        public void StopAll()
        {
            StopAll(null);
        }
    }
}

namespace Wizard.RoomMatch
{
    public partial class PlayerControllerForOwn
    {
        /// <summary>
        /// The realtime server passed the player's own "setup complete" back (as it does when the
        /// ack was lost): the seat becomes ready as the ack would have made it.
        /// </summary>
        public void ReceiveSelfSetupComplete()
        {
            if (!Target.IsReady)
            {
                base.Ready();
            }
        }

        //! As ReceiveSelfSetupComplete, for the player's own "setup cancel".
        public void ReceiveSelfSetupCancel()
        {
            if (Target.IsReady)
            {
                base.CancelReady();
            }
        }
    }
}

namespace Wizard.RoomMatch
{
    public abstract partial class RoomBase
    {
        //! The realtime connection the room talks through (the one ToolboxGame holds).
        protected RealTimeNetworkAgent RealTimeNetworkAgent
        {
            get { return ToolboxGame.RealTimeNetworkAgent; }
        }
    }
}

public partial class GameMgr
{
    /// <summary>
    /// One card played in a battle, as the network battle agents list them.
    /// </summary>
    public class UseCardDetailInfo
    {
    }
}

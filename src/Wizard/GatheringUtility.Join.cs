using System.Collections;
using Wizard.RoomMatch;

namespace Wizard
{
    public partial class GatheringUtility
    {
        //! Joins a gathering room by its id alone (no battle of it known yet).
        public static IEnumerator JoinRoom(RoomConnectController.InitializeParameter param)
        {
            return JoinRoom(param, string.Empty);
        }
    }
}

/*
 * Calls OpenRoomInitializeOwnerRoomRelations with no parameters or extra response handling.
 */
namespace Wizard
{
	public class OpenRoomInitializeOwnerRoomRelationsTask : BaseTask
	{
		public OpenRoomInitializeOwnerRoomRelationsTask()
		{
			type = ApiType.Type.OpenRoomInitializeOwnerRoomRelations;
		}
	}
}

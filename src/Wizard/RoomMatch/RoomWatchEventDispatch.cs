using System.Collections.Generic;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// For a watcher: hands each message the realtime server sends to both watched seats'
	/// controllers, until a seat's battle takes over its own messages.
	/// </summary>
	public class RoomWatchEventDispatch
	{
		private readonly RoomConnectController _room;

		public bool IsReceiveStopOwn { get; set; }

		public bool IsReceiveStopOppo { get; set; }

		public RoomWatchEventDispatch(RoomConnectController room)
		{
			_room = room;
		}

		public void OnReceived(Dictionary<string, object> received)
		{
			PlayerControllerForWatching own = _room.OwnCtrl as PlayerControllerForWatching;
			PlayerControllerForWatching oppo = _room.OppoCtrl as PlayerControllerForWatching;
			if (!IsReceiveStopOwn && own != null)
			{
				own.OnReceived(received);
			}
			if (!IsReceiveStopOppo && oppo != null)
			{
				oppo.OnReceived(received);
			}
		}
	}
}

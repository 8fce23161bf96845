/*
 * Fetches chat messages from a start id in a given direction with a wait interval. On success, it
 * refreshes the maintenance card ids and wraps the response data in ChatInfo.
 */
using System;

namespace Wizard
{
  public class ChatGetMessagesTask : BaseTask
  {
    public ChatInfo ChatInfo { get; private set; }

    /// <summary>
    /// Used by SetParameterLatestLog: message id 0 with direction OLD.
    /// </summary>
    private const int LATEST_REQUEST_MESSAGE_ID = 0;
    private const Chat.eRequestDirection LATEST_REQUEST_DIRECTION = Chat.eRequestDirection.OLD;



    public class ChatGetMessagesTaskParam : BaseParam
    {
      public int start_message_id { get; set; }
      public int direction { get; set; }
      public int wait_interval { get; set; }
    }

    public ChatGetMessagesTask(ApiType.Type apiType)
    {
      type = apiType;
    }

    public void SetParameter(
      int startMessageId,
      Chat.eRequestDirection direction,
      int waitInterval)
    {
      var param              = new ChatGetMessagesTaskParam();
      param.start_message_id = startMessageId;
      // Direction is sent as the enum's integer value.
      param.direction        = (int)direction;
      param.wait_interval    = waitInterval;
      Params                 = param;
    }

    public void SetParameterLatestLog( int waitInterval)
    {
      var param = new ChatGetMessagesTaskParam();
      param.start_message_id = LATEST_REQUEST_MESSAGE_ID;
      param.direction        = (int)LATEST_REQUEST_DIRECTION;
      param.wait_interval    = waitInterval;
      Params                 = param;
    }

    protected override int Parse()
    {
      var ret = base.Parse();
      if (ret != ReturnCodeDef.Success)
        return ret;

      GameMgr.GetIns().GetDataMgr().SetMaintenanceCardIds(ResponseData["data"]["maintenance_card_list"]);
      // ChatInfo stays null until a successful Parse.
      this.ChatInfo = new ChatInfo(ResponseData["data"]);

      return ret;
    }
  }
}

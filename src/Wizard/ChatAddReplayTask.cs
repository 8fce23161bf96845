/*
 * Sends a replay by battle id under the endpoint given at construction; Parse only returns the
 * base result.
 */
using System;

namespace Wizard
{
  public class ChatAddReplayTask : BaseTask
  {
    public class ChatAddReplayTaskParam : BaseParam
    {
      public long battle_id {get; set;}
    }

    public ChatAddReplayTask(ApiType.Type apiType)
    {
      type = apiType;
    }

    public void SetParameter(long battleId)
    {
      var param = new ChatAddReplayTaskParam();
      param.battle_id = battleId;
      Params          = param;
    }

    protected override int Parse()
    {
      return base.Parse();
    }
  }
}

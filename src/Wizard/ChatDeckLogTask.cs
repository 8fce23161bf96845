/*
 * Reads the chat deck log per format and refreshes the maintenance card ids in the data manager.
 * The endpoint comes from the constructor.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
  public class ChatDeckLogTask : BaseTask
  {
    public List<ChatMessageInfo.DeckLogData> DeckLogListRotation { get; private set; }
    public List<ChatMessageInfo.DeckLogData> DeckLogListUnlimited { get; private set; }
    public List<ChatMessageInfo.DeckLogData> DeckLogListPreRotation { get; private set; }
    public List<ChatMessageInfo.DeckLogData> DeckLogListCrossover { get; private set; }
    public List<ChatMessageInfo.DeckLogData> DeckLogListMyRotation { get; private set; }

    public ChatDeckLogTask(ApiType.Type apiType)
    {
      type = apiType;
    }

    protected override int Parse()
    {
      var ret = base.Parse();
      if (ret != ReturnCodeDef.Success)
        return ret;

      var deckLogObj = ResponseData["data"]["deck_log"];
      GameMgr.GetIns().GetDataMgr().SetMaintenanceCardIds(ResponseData["data"]["maintenance_card_list"]);
      // Response keys are the API format numbers as strings. Rotation, Unlimited and PreRotation
      // are indexed directly, so those keys must be present.
      DeckLogListRotation     = ChatMessageInfo.DeckLogData.ParseDeckDataList(deckLogObj[Data.FormatConvertApi(Format.Rotation).ToString()]);
      DeckLogListUnlimited    = ChatMessageInfo.DeckLogData.ParseDeckDataList(deckLogObj[Data.FormatConvertApi(Format.Unlimited).ToString()]);
      DeckLogListPreRotation  = ChatMessageInfo.DeckLogData.ParseDeckDataList(deckLogObj[Data.FormatConvertApi(Format.PreRotation).ToString()]);

      // Crossover and MyRotation are optional. When missing, their lists keep their earlier value,
      // which is null on a new task.
      JsonData value;
      if (deckLogObj.TryGetValue(Data.FormatConvertApi(Format.Crossover).ToString(), out value))
      {
        DeckLogListCrossover = ChatMessageInfo.DeckLogData.ParseDeckDataList(value);
      }

      if (deckLogObj.TryGetValue(Data.FormatConvertApi(Format.MyRotation).ToString(), out value))
      {
        DeckLogListMyRotation = ChatMessageInfo.DeckLogData.ParseDeckDataList(value);
      }
      
      return ret;
    }
  }
}

/*
 * Deletes a deck message from chat and, on success, rebuilds the per-format deck log dictionary
 * and refreshes the maintenance card ids.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
  public class ChatDeleteDeckTask : BaseTask
  {
    /// <summary>
    /// Holds entries only for formats present in the response, so indexing Crossover or MyRotation
    /// when they were absent throws KeyNotFoundException.
    /// </summary>
    public Dictionary<Format, List<ChatMessageInfo.DeckLogData>> DictDeckLogList { get; private set; }

    public ChatDeleteDeckTask(ApiType.Type apiType)
    {
      type = apiType;
    }

    public class ChatDeleteDeckTaskParam : BaseParam
    {
      public int deck_format {get; set;}
      public int message_id {get; set;}
    }

    public void SetParameter(int deckFormat, int messageId)
    {
      var param          = new ChatDeleteDeckTaskParam();
      param.deck_format  = deckFormat;
      param.message_id   = messageId;
      Params             = param;
    }

    protected override int Parse()
    {
      var ret = base.Parse();
      if (ret != ReturnCodeDef.Success)
        return ret;

      var deckLogObj = ResponseData["data"]["deck_log"];
      GameMgr.GetIns().GetDataMgr().SetMaintenanceCardIds(ResponseData["data"]["maintenance_card_list"]);
      // A new dictionary on each successful Parse, so formats from an earlier response do not
      // carry over.
      DictDeckLogList                           = new Dictionary<Format, List<ChatMessageInfo.DeckLogData>>();
      // Keys are the API format numbers as strings. These three are indexed directly and must be
      // present.
      DictDeckLogList[Format.Rotation]          = ChatMessageInfo.DeckLogData.ParseDeckDataList(deckLogObj[Data.FormatConvertApi(Format.Rotation).ToString()]);
      DictDeckLogList[Format.Unlimited]         = ChatMessageInfo.DeckLogData.ParseDeckDataList(deckLogObj[Data.FormatConvertApi(Format.Unlimited).ToString()]);
      DictDeckLogList[Format.PreRotation]       = ChatMessageInfo.DeckLogData.ParseDeckDataList(deckLogObj[Data.FormatConvertApi(Format.PreRotation).ToString()]);

      // Crossover and MyRotation get entries only when their keys exist.
      JsonData value;
      if (deckLogObj.TryGetValue(Data.FormatConvertApi(Format.Crossover).ToString(), out value))
      {
        DictDeckLogList[Format.Crossover] = ChatMessageInfo.DeckLogData.ParseDeckDataList(value);
      }

      if (deckLogObj.TryGetValue(Data.FormatConvertApi(Format.MyRotation).ToString(), out value))
      {
        DictDeckLogList[Format.MyRotation] = ChatMessageInfo.DeckLogData.ParseDeckDataList(value);
      }

      return ret;
    }
  }
}

/*
 * Requests card destruction with a card-id-to-count map and, on success, updates held goods counts
 * from reward_list.
 */
using System;
using System.Collections.Generic;

namespace Wizard
{
  public class CardDestructTask : BaseTask
  {
    public CardDestructTask()
    {
      type = ApiType.Type.CardDestruct;
    }

    public void SetParameter(IDictionary<string, string> card_id_number_dict)
    {
      CardDestructTaskParam param = new CardDestructTaskParam();
      // The whole map is sent as one JSON string in card_id_number_array.
      param.card_id_number_array = LitJson.JsonMapper.ToJson(card_id_number_dict);
      Params = param;
    }

    protected override int Parse()
    {
      int ret = base.Parse();
      // Any result other than 1 skips the goods update.
      if ( ret != 1 )
        return ret;

      PlayerStaticData.UpdateHaveUserGoodsNumByJsonData( ResponseData["data"]["reward_list"] );
      return ret;
    }

    public class CardDestructTaskParam : BaseParam
    {
      public string card_id_number_array;
    }
  }
}

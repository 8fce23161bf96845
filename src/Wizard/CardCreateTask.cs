/*
 * Requests card creation with a card-id-to-count map and, on success, updates held goods counts
 * from reward_list.
 */
using System;
using System.Collections.Generic;

namespace Wizard
{
  public class CardCreateTask : BaseTask
  {
    public CardCreateTask()
    {
      type = ApiType.Type.CardCreate;
    }

    public void SetParameter(IDictionary<string, string> card_id_number_dict)
    {
      CardCreateTaskParam param = new CardCreateTaskParam();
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

    public class CardCreateTaskParam : BaseParam
    {
      public string card_id_number_array;
    }
  }
}

/*
 * Converts normal cards into a premium card and, on success, updates held goods counts from
 * reward_list.
 */
using System;

namespace Wizard
{
  public class PremiumCardConversionTask : BaseTask
  {
    private class PostParam : BaseParam
    {
      public int base_card_id;
      public int base_card_number;
      public int create_number;
    };

    public PremiumCardConversionTask()
    {
      type = ApiType.Type.PremiumCardConversion;
    }

    public void SetParameter(int normalCardId, int normalCardNumber)
    {
      PostParam param = new PostParam();
      param.base_card_id = normalCardId;
      param.base_card_number = normalCardNumber;
      // create_number is always 1, while the normal card count is passed as given.
      param.create_number = 1;

      Params = param;
    }

    protected override int Parse()
    {
      int ret = base.Parse();
      if ( ret != ReturnCodeDef.Success )
        return ret;

      PlayerStaticData.UpdateHaveUserGoodsNumByJsonData( ResponseData["data"]["reward_list"] );
      return ret;
    }
  }
}

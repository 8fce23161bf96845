/*
 * Sends a deck, chosen by format and number, under the endpoint given at construction; Parse adds
 * nothing to the base result.
 */
using System;

namespace Wizard
{
  public class ChatAddDeckTask : BaseTask
  {
    public class ChatAddDeckTaskParam : BaseParam
    {
      public int deck_format {get; set;}
      public int deck_no {get; set;}
    }

    public ChatAddDeckTask(ApiType.Type apiType)
    {
      type = apiType;
    }

    public void SetParameter(int deckFormat, int deckNo)
    {
      var param = new ChatAddDeckTaskParam();
      param.deck_format = deckFormat;
      param.deck_no     = deckNo;
      Params            = param;
    }

    protected override int Parse()
    {
      return base.Parse();
    }
  }
}

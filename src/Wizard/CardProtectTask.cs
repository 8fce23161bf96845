/*
 * Sets or clears a card's protected flag on the server, then mirrors the change in the data
 * manager's favourite card list.
 */
using System;
using System.Collections.Generic;

namespace Wizard
{
  public class CardProtectTask : BaseTask
  {
    public class CardProtectTaskParam : BaseParam
    {
      public int card_id;
      public bool is_protected;
    };

    private CardProtectTaskParam _param;

    public CardProtectTask()
    {
      type = ApiType.Type.CardProtect;
    }
    public void SetParameter(int card_id, bool is_protected)
    {
      _param = new CardProtectTaskParam();
      _param.card_id = card_id;
      _param.is_protected = is_protected;

      Params = _param;
    }

    protected override int Parse()
    {
      // Parse reads _param, so SetParameter must be called first.
      int ret = base.Parse();
      if ( ret != 1 )
        return ret;

      // List.Add does not check for an existing entry, and Remove drops only the first match.
      List<int> favoriteList = GameMgr.GetIns().GetDataMgr().FavoriteCardList;
      if (_param.is_protected)
      {
        favoriteList.Add(_param.card_id);
      }
      else 
      {
        favoriteList.Remove(_param.card_id);
      }
      return ret;
    }
  }
}

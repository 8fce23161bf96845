/*
 * Turns the boss-rush clear-deck response into a list of decks plus the special abilities tied to
 * each deck, keyed by the deck ID.
 */
using System;
using System.Collections.Generic;

using LitJson;

namespace Wizard
{
  public class BossRushClearDeckListTask : BaseTask
  {
    public List<DeckData> DeckList { get; private set; } = new List<DeckData>();
    public Dictionary<int, List<BossRushLobbyAbilityData>> AbilityDictionary { get; private set; } = new Dictionary<int, List<BossRushLobbyAbilityData>>();

    public BossRushClearDeckListTask()
    {
      type = ApiType.Type.BossRushClearDeckList;
    }
    protected override int Parse()
    {
      int ret = base.Parse();

      if (ret != ReturnCodeDef.Success)
        return ret;

      var data = ResponseData["data"];
      
      for (var i = 0; i < data.Count; ++i)
      {
        JsonData deckJson = data[i];
        // Each deck starts with an Invalid attribute type and the format converted from the API
        // value, then Initialize fills it from the same JSON object.
        DeckData deck = new DeckData(Data.ParseApiFormat(deckJson["deck_format"].ToInt()), DeckAttributeType.Invalid);
        deck.Initialize(deckJson);
        // The deck ID is replaced with challenge_count_num, so AbilityDictionary is keyed by that
        // count.
        deck.SetDeckID(deckJson["challenge_count_num"].ToInt());

        DeckList.Add(deck);
        
        var abilityDatas = deckJson["special_ability_list"];

        List<BossRushLobbyAbilityData> abilityList = new List<BossRushLobbyAbilityData>();
        
        for (var j = 0; j < abilityDatas.Count; ++j)
        {
          abilityList.Add(new BossRushLobbyAbilityData(abilityDatas[j]));
        }
        
        // Dictionary.Add throws on a repeated key, so two entries with the same
        // challenge_count_num make Parse fail after both decks are already in DeckList.
        AbilityDictionary.Add(deck.GetDeckID(), abilityList);
      }
      return ret;
    }
  }
}

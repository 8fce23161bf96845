/*
 * Registers one deck with the server through SetParameter. Parse is not overridden, so BaseTask
 * handles the response.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace Wizard
{
    public class QuestBossRushRegisterDeckTask : BaseTask
    {
        public class QuestBossRushRegisterDeckTaskParam : BaseParam
        {
            public string deck_no_list;
            public int deck_format;
        }

        public QuestBossRushRegisterDeckTask()
        {
            this.type = ApiType.Type.BossRushRegisterDeck;
        }

        public void SetParameter(DeckData deckData)
        {
            var param = new QuestBossRushRegisterDeckTaskParam();

            List<int> deckIdList = new List<int>();
            deckIdList.Add(deckData.GetDeckID());
            // deck_no_list is sent as JSON array text holding the single deck id, so deck 7
            // becomes "[7]". The deck's format is converted to its API number by
            // Data.FormatConvertApi.
            param.deck_no_list = JsonMapper.ToJson(deckIdList);
            param.deck_format = Data.FormatConvertApi(deckData.Format);

            this.Params = param;
        }
    }
}

/*
 * Holds a two-pick arena entry's battle tally as read from server JSON.
 */
using LitJson;

namespace Wizard.Scripts.Network.Data.TableData.Arena.TwoPick
{
    public class EntryResult
    {
        public int maxBattleCount;
        public int currentBattleCount;
        public int win;
        public int lose;
        /// <summary>
        /// Read from the key lose_cheat and counted apart from lose.
        /// </summary>
        public int loseCheat;

        public EntryResult()
        {
        }

        /// <summary>
        /// JsonDataの展開
        /// <param name="data">JsonData</param>
        /// </summary>
        public EntryResult(JsonData data)
        {
            // A null data leaves every count at 0, the same as the parameterless constructor.
            if (data == null)
            {
                return;
            }

            maxBattleCount = data["max_battle_count"].ToInt();
            currentBattleCount = data["current_battle_count"].ToInt();
            win = data["win"].ToInt();
            lose = data["lose"].ToInt();
            loseCheat = data["lose_cheat"].ToInt();
        }
    }
}

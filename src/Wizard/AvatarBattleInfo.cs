/*
 * The object is built from a skin's entry and takes the skin id at once; its bonus arrives later
 * through SetAbility. Until then Bonus is an empty BonusData with zero points and empty texts and
 * arrays, so readers never meet null. SetAbility builds a whole new BonusData and swaps it in at
 * the end, so a second call replaces the earlier bonus instead of merging with it.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
    /// <summary>
    /// The hero-battle bonus of one leader skin: the battle points of the first turn, the passive
    /// ability and the abilities bought with battle points.
    /// </summary>
    public class AvatarBattleInfo
    {
        public class BonusData
        {
            public int BattleStartFirstPlayerTurnBp;
            public int BattleStartSecondPlayerTurnBp;
            public string PassiveAbilityDesc = string.Empty;
            public string[] AbilityDesc = new string[0];
            public string[] AbilityCosts = new string[0];
        }

        public string LeaderSkinId { get; private set; }
        public BonusData Bonus { get; private set; } = new BonusData();

        public AvatarBattleInfo(JsonData json)
        {
            // A missing leader_skin_id leaves the id empty rather than null.
            LeaderSkinId = json.ContainsKey("leader_skin_id") ? json["leader_skin_id"].ToString() : string.Empty;
        }

        /// <summary>Reads the abilities, their costs and the first-turn points of the skin.</summary>
        public void SetAbility(JsonData json)
        {
            // A null or non-object payload keeps the current bonus as it is.
            if (json == null || !json.IsObject)
            {
                return;
            }
            var bonus = new BonusData();
            // Each missing key keeps BonusData's default: 0 points or an empty description.
            if (json.ContainsKey("first_player_turn_bp"))
            {
                bonus.BattleStartFirstPlayerTurnBp = json["first_player_turn_bp"].ToInt();
            }
            if (json.ContainsKey("second_player_turn_bp"))
            {
                bonus.BattleStartSecondPlayerTurnBp = json["second_player_turn_bp"].ToInt();
            }
            if (json.ContainsKey("passive_ability_desc"))
            {
                bonus.PassiveAbilityDesc = json["passive_ability_desc"].ToString();
            }
            // Descriptions and costs are read independently, each in its JSON order; a missing key
            // empties only that array.
            bonus.AbilityDesc = ReadStrings(json, "ability_desc");
            bonus.AbilityCosts = ReadStrings(json, "ability_cost");
            Bonus = bonus;
        }

        private static string[] ReadStrings(JsonData json, string key)
        {
            // A missing key and a non-array value both give an empty array, never null. Each
            // element is kept through ToString, so a number 2 becomes "2".
            if (!json.ContainsKey(key) || !json[key].IsArray)
            {
                return new string[0];
            }
            JsonData array = json[key];
            var list = new List<string>();
            for (int i = 0; i < array.Count; i++)
            {
                list.Add(array[i].ToString());
            }
            return list.ToArray();
        }
    }
}

/*
 * Describes one rotation period, built either from explicit values or from one JSON entry of a
 * reply, with each bonus ability parsed by the nested class. Optional keys fall back to empty text
 * or to icon names derived from the ability id. Only rotation_id and each ability_id are read
 * without a presence check.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
    /// <summary>
    /// One period of the "my rotation" format: its id, the last pack it reaches and the bonus
    /// abilities its decks get.
    /// </summary>
    public class MyRotationInfo
    {
        public class MyRotationBonus
        {
            public int AbilityId;
            public string AbilityDesc = string.Empty;
            public string IconName = string.Empty;
            public string DarkIconName = string.Empty;

            public MyRotationBonus()
            {
            }

            public MyRotationBonus(JsonData json)
            {
                AbilityId = json["ability_id"].ToInt();
                AbilityDesc = json.ContainsKey("ability_desc") ? json["ability_desc"].ToString() : string.Empty;
                // The default icon name is built from the id; for example, ability 12 gives
                // "icon_myrotation_ability_12".
                IconName = json.ContainsKey("icon_name") ? json["icon_name"].ToString() : "icon_myrotation_ability_" + AbilityId;
                // The dark icon defaults to the icon name plus "_dark", so ability 12 without
                // either key gets "icon_myrotation_ability_12_dark". An explicit icon_name gets
                // the same suffix.
                DarkIconName = json.ContainsKey("dark_icon_name") ? json["dark_icon_name"].ToString() : IconName + "_dark";
            }
        }

        public string Id { get; private set; }
        public string LastPackText { get; private set; }
        public List<MyRotationBonus> Abilities { get; private set; } = new List<MyRotationBonus>();

        public MyRotationInfo(string id, string lastPackText, List<MyRotationBonus> abilities)
        {
            Id = id;
            LastPackText = lastPackText ?? string.Empty;
            // Null arguments become empty text and an empty list, so callers can iterate Abilities
            // without a null check.
            Abilities = abilities ?? new List<MyRotationBonus>();
        }

        /// <summary>From a period of the reply: rotation_id, last_pack_text and abilities.</summary>
        public MyRotationInfo(JsonData json)
        {
            Id = json["rotation_id"].ToString();
            LastPackText = json.ContainsKey("last_pack_text") ? json["last_pack_text"].ToString() : string.Empty;
            // When the key is absent or not an array, Abilities keeps the empty list from its
            // initializer.
            if (json.ContainsKey("abilities") && json["abilities"].IsArray)
            {
                JsonData abilities = json["abilities"];
                for (int i = 0; i < abilities.Count; i++)
                {
                    Abilities.Add(new MyRotationBonus(abilities[i]));
                }
            }
        }
    }
}

/*
 * Names the sorting layers used by scenario characters, foreground and filter. GetCharacterLayer
 * maps an index to a character layer name: the front, between and back layers, then 50 numbered
 * layers.
 */
using System.Collections.Generic;

namespace Wizard.Scenario2.Player
{
    public class SortingLayerName
    {
        /// <summary>
        /// Holds 53 names: index 0 is the front layer, 1 the between layer, 2 the back layer, and 3
        /// to 52 are the numbered layers 1 to 50.
        /// </summary>
        static readonly IReadOnlyList<string> CHARACTER_LAYERS = new[]
        {
            CHARACTER_FRONT_LAYER,
            CHARACTER_BETWEEN_LAYER,
            CHARACTER_BACK_LAYER,
            "Scenario_Chara_Layer1",
            "Scenario_Chara_Layer2",
            "Scenario_Chara_Layer3",
            "Scenario_Chara_Layer4",
            "Scenario_Chara_Layer5",
            "Scenario_Chara_Layer6",
            "Scenario_Chara_Layer7",
            "Scenario_Chara_Layer8",
            "Scenario_Chara_Layer9",
            "Scenario_Chara_Layer10",
            "Scenario_Chara_Layer11",
            "Scenario_Chara_Layer12",
            "Scenario_Chara_Layer13",
            "Scenario_Chara_Layer14",
            "Scenario_Chara_Layer15",
            "Scenario_Chara_Layer16",
            "Scenario_Chara_Layer17",
            "Scenario_Chara_Layer18",
            "Scenario_Chara_Layer19",
            "Scenario_Chara_Layer20",
            "Scenario_Chara_Layer21",
            "Scenario_Chara_Layer22",
            "Scenario_Chara_Layer23",
            "Scenario_Chara_Layer24",
            "Scenario_Chara_Layer25",
            "Scenario_Chara_Layer26",
            "Scenario_Chara_Layer27",
            "Scenario_Chara_Layer28",
            "Scenario_Chara_Layer29",
            "Scenario_Chara_Layer30",
            "Scenario_Chara_Layer31",
            "Scenario_Chara_Layer32",
            "Scenario_Chara_Layer33",
            "Scenario_Chara_Layer34",
            "Scenario_Chara_Layer35",
            "Scenario_Chara_Layer36",
            "Scenario_Chara_Layer37",
            "Scenario_Chara_Layer38",
            "Scenario_Chara_Layer39",
            "Scenario_Chara_Layer40",
            "Scenario_Chara_Layer41",
            "Scenario_Chara_Layer42",
            "Scenario_Chara_Layer43",
            "Scenario_Chara_Layer44",
            "Scenario_Chara_Layer45",
            "Scenario_Chara_Layer46",
            "Scenario_Chara_Layer47",
            "Scenario_Chara_Layer48",
            "Scenario_Chara_Layer49",
            "Scenario_Chara_Layer50",
        };

        /// <summary>
        /// The between layer has the plain base name; front and back add a suffix.
        /// </summary>
        public static string CHARACTER_BETWEEN_LAYER => "Scenario_Chara";
        public static string CHARACTER_FRONT_LAYER => "Scenario_Chara_Front";
        public static string CHARACTER_BACK_LAYER => "Scenario_Chara_Back";

        /// <summary>
        /// These two are not in the character layer list and cannot be reached through
        /// GetCharacterLayer.
        /// </summary>
        public static string FOREGROUND_LAYER => "Scenario_Foreground";
        public static string FILTER_LAYER => "Scenario_Filter";

        /// <summary>
        /// For example, index 3 gives the first numbered layer; an index outside 0 to 52 throws.
        /// </summary>
        public static string GetCharacterLayer(int index) => CHARACTER_LAYERS[index];
    }
}

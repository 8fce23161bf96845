/*
 * Picks which server API to call for a two-pick open-room step by looking the step up in one of
 * nine tables chosen from the format and the battle rule. GetApiType first picks a table, then
 * indexes it by VariationType. Every table maps all six VariationType values, so the lookup only
 * varies in which API family it returns. For Cube, Chaos and any format not handled by its own
 * branch, a Bo3 or Bo5 rule switches to a separate multi-battle table. The three Backdraft formats
 * ignore the rule and have one table each.
 */
using System.Collections.Generic;

namespace Wizard
{
    public static class RoomTwoPickApiVariation
    {
        /// <summary>
        /// The six steps that have their own API in every format table. Each table keys on all six
        /// values, so a value added here must also be added to every table, or the lookup for it
        /// throws.
        /// </summary>
        public enum VariationType
        {
            DoMatching,
            Finish,
            ResetDeck,
            BeginCreateDeck,
            SelectClass,
            SelectCardSet,
        }

        /// <summary>
        /// Returns the API for one step in one format and rule. For example, Cube with Bo5 and
        /// Finish selects MultiCubeApiTypes and returns OpenRoom2PickCubeMultiBattleFinish.
        /// Backdraft with Bo3 and Finish still returns OpenRoom2PickDraftMatchFinish, because the
        /// Backdraft branch never checks the rule.
        /// </summary>
        public static ApiType.Type GetApiType(
            TwoPickFormat twoPickFormat,
            RoomMatch.RoomConnectController.BattleRule rule,
            VariationType type)
        {
            // The fallback table covers every format value that no branch below names, played
            // under a rule other than Bo3 or Bo5.
            var apiTypes = NormalApiTypes;
            // The branches are exclusive, so at most one table replaces the default. The Backdraft
            // variants are matched before Cube and Chaos, so they never reach the rule checks.
            if (twoPickFormat == TwoPickFormat.Backdraft)
            {
                apiTypes = BackdraftApiTypes;
            }
            else if (twoPickFormat == TwoPickFormat.BackdraftCube)
            {
                apiTypes = BackDraftCubeApiTypes;
            }
            else if (twoPickFormat == TwoPickFormat.BackdraftChaos)
            {
                apiTypes = BackdraftChaosApiTypes;
            }
            else if (twoPickFormat == TwoPickFormat.Cube)
            {
                // Only Bo3 and Bo5 count as multi-battle here. Any other rule keeps the
                // single-battle Cube table.
                if (rule == RoomMatch.RoomConnectController.BattleRule.Bo3 ||
                    rule == RoomMatch.RoomConnectController.BattleRule.Bo5)
                {
                    apiTypes = MultiCubeApiTypes;
                }
                else
                {
                    apiTypes = CubeApiTypes;
                }
            }
            else if (twoPickFormat == TwoPickFormat.Chaos)
            {
                // Same rule split as Cube: Bo3 or Bo5 selects the multi-battle Chaos table, and
                // any other rule selects the single-battle one.
                if (rule == RoomMatch.RoomConnectController.BattleRule.Bo3 ||
                    rule == RoomMatch.RoomConnectController.BattleRule.Bo5)
                {
                    apiTypes = MultiChaosApiTypes;
                }
                else
                {
                    apiTypes = ChaosApiTypes;
                }
            }
            else
            {
                // Formats not matched above have no table of their own, so only the rule matters.
                // Bo3 or Bo5 swaps in MultiApiTypes, and anything else keeps NormalApiTypes.
                if (rule == RoomMatch.RoomConnectController.BattleRule.Bo3 ||
                    rule == RoomMatch.RoomConnectController.BattleRule.Bo5)
                {
                    apiTypes = MultiApiTypes;
                }
            }
            // The Dictionary indexer throws KeyNotFoundException for a missing key. Every table
            // lists all six enum members, so only a value outside the enum, such as one cast from
            // an int, can fail here.
            return apiTypes[type];
        }

        /// <summary>
        /// Default table for single-battle play in formats that have no dedicated table.
        /// </summary>
        static readonly Dictionary<VariationType, ApiType.Type> NormalApiTypes = new Dictionary<VariationType, ApiType.Type>
        {
            {VariationType.DoMatching, ApiType.Type.OpenRoomBattle2PickBattleDoMatching},
            {VariationType.Finish, ApiType.Type.OpenRoom2PickMatchFinish},
            {VariationType.ResetDeck, ApiType.Type.OpenRoom2PickBattleDeckReset},
            {VariationType.BeginCreateDeck, ApiType.Type.OpenRoom2PickBattleBeginCreateDeck},
            {VariationType.SelectClass, ApiType.Type.OpenRoom2PickBattleSelectClass},
            {VariationType.SelectCardSet, ApiType.Type.OpenRoom2PickBattleSelectCard},
        };

        /// <summary>
        /// Used in place of NormalApiTypes when the rule is Bo3 or Bo5.
        /// </summary>
        static readonly Dictionary<VariationType, ApiType.Type> MultiApiTypes = new Dictionary<VariationType, ApiType.Type>
        {
            {VariationType.DoMatching, ApiType.Type.OpenRoomBattle2PickMultiBattleDoMatching},
            {VariationType.Finish, ApiType.Type.OpenRoom2PickMultiBattleMatchFinish},
            {VariationType.ResetDeck, ApiType.Type.OpenRoom2PickMultiBattleDeckReset},
            {VariationType.BeginCreateDeck, ApiType.Type.OpenRoom2PickMultiBattleBeginCreateDeck},
            {VariationType.SelectClass, ApiType.Type.OpenRoom2PickMultiBattleSelectClass},
            {VariationType.SelectCardSet, ApiType.Type.OpenRoom2PickMultiBattleSelectCard},
        };

        /// <summary>
        /// Backdraft table, used whatever the battle rule is.
        /// </summary>
        static readonly Dictionary<VariationType, ApiType.Type> BackdraftApiTypes = new Dictionary<VariationType, ApiType.Type>
        {
            {VariationType.DoMatching, ApiType.Type.OpenRoomBattle2PickDraftBattleDoMatching},
            {VariationType.Finish, ApiType.Type.OpenRoom2PickDraftMatchFinish},
            {VariationType.ResetDeck, ApiType.Type.OpenRoom2PickDraftBattleDeckReset},
            {VariationType.BeginCreateDeck, ApiType.Type.OpenRoom2PickDraftBattleBeginCreateDeck},
            {VariationType.SelectClass, ApiType.Type.OpenRoom2PickDraftBattleSelectClass},
            {VariationType.SelectCardSet, ApiType.Type.OpenRoom2PickDraftBattleSelectCard},
        };

        /// <summary>
        /// Cube table for rules other than Bo3 and Bo5.
        /// </summary>
        static readonly Dictionary<VariationType, ApiType.Type> CubeApiTypes = new Dictionary<VariationType, ApiType.Type>
        {
            {VariationType.DoMatching, ApiType.Type.OpenRoom2PickCubeBattleDoMatching},
            {VariationType.Finish, ApiType.Type.OpenRoom2PickCubeBattleFinish},
            {VariationType.ResetDeck, ApiType.Type.OpenRoom2PickCubeBattleResetDeck},
            {VariationType.BeginCreateDeck, ApiType.Type.OpenRoom2PickCubeBattleBeginCreateDeck},
            {VariationType.SelectClass, ApiType.Type.OpenRoom2PickCubeBattleSelectClass},
            {VariationType.SelectCardSet, ApiType.Type.OpenRoom2PickCubeBattleSelectCardSet},
        };

        /// <summary>
        /// Cube table for Bo3 and Bo5.
        /// </summary>
        static readonly Dictionary<VariationType, ApiType.Type> MultiCubeApiTypes = new Dictionary<VariationType, ApiType.Type>
        {
            {VariationType.DoMatching, ApiType.Type.OpenRoom2PickCubeMultiBattleDoMatching},
            {VariationType.Finish, ApiType.Type.OpenRoom2PickCubeMultiBattleFinish},
            {VariationType.ResetDeck, ApiType.Type.OpenRoom2PickCubeMultiBattleResetDeck},
            {VariationType.BeginCreateDeck, ApiType.Type.OpenRoom2PickCubeMultiBattleBeginCreateDeck},
            {VariationType.SelectClass, ApiType.Type.OpenRoom2PickCubeMultiBattleSelectClass},
            {VariationType.SelectCardSet, ApiType.Type.OpenRoom2PickCubeMultiBattleSelectCardSet},
        };

        /// <summary>
        /// BackdraftCube table, used whatever the battle rule is.
        /// </summary>
        static readonly Dictionary<VariationType, ApiType.Type> BackDraftCubeApiTypes = new Dictionary<VariationType, ApiType.Type>
        {
            {VariationType.DoMatching, ApiType.Type.OpenRoomBattle2PickCubeDraftBattleDoMatching},
            {VariationType.Finish, ApiType.Type.OpenRoom2PickCubeDraftMatchFinish},
            {VariationType.ResetDeck, ApiType.Type.OpenRoom2PickCubeDraftBattleDeckReset},
            {VariationType.BeginCreateDeck, ApiType.Type.OpenRoom2PickCubeDraftBattleBeginCreateDeck},
            {VariationType.SelectClass, ApiType.Type.OpenRoom2PickCubeDraftBattleSelectClass},
            {VariationType.SelectCardSet, ApiType.Type.OpenRoom2PickCubeDraftBattleSelectCard},
        };

        /// <summary>
        /// Chaos table for rules other than Bo3 and Bo5.
        /// </summary>
        static readonly Dictionary<VariationType, ApiType.Type> ChaosApiTypes = new Dictionary<VariationType, ApiType.Type>
        {
            {VariationType.DoMatching, ApiType.Type.OpenRoom2PickChaosBattleDoMatching},
            {VariationType.Finish, ApiType.Type.OpenRoom2PickChaosBattleFinish},
            {VariationType.ResetDeck, ApiType.Type.OpenRoom2PickChaosBattleResetDeck},
            {VariationType.BeginCreateDeck, ApiType.Type.OpenRoom2PickChaosBattleBeginCreateDeck},
            {VariationType.SelectClass, ApiType.Type.OpenRoom2PickChaosBattleSelectClass},
            {VariationType.SelectCardSet, ApiType.Type.OpenRoom2PickChaosBattleSelectCardSet},
        };

        /// <summary>
        /// Chaos table for Bo3 and Bo5.
        /// </summary>
        static readonly Dictionary<VariationType, ApiType.Type> MultiChaosApiTypes = new Dictionary<VariationType, ApiType.Type>
        {
            {VariationType.DoMatching, ApiType.Type.OpenRoom2PickChaosMultiBattleDoMatching},
            {VariationType.Finish, ApiType.Type.OpenRoom2PickChaosMultiBattleFinish},
            {VariationType.ResetDeck, ApiType.Type.OpenRoom2PickChaosMultiBattleResetDeck},
            {VariationType.BeginCreateDeck, ApiType.Type.OpenRoom2PickChaosMultiBattleBeginCreateDeck},
            {VariationType.SelectClass, ApiType.Type.OpenRoom2PickChaosMultiBattleSelectClass},
            {VariationType.SelectCardSet, ApiType.Type.OpenRoom2PickChaosMultiBattleSelectCardSet},
        };

        /// <summary>
        /// BackdraftChaos table, used whatever the battle rule is.
        /// </summary>
        static readonly Dictionary<VariationType, ApiType.Type> BackdraftChaosApiTypes = new Dictionary<VariationType, ApiType.Type>
        {
            {VariationType.DoMatching, ApiType.Type.OpenRoomBattle2PickChaosDraftBattleDoMatching},
            {VariationType.Finish, ApiType.Type.OpenRoom2PickChaosDraftMatchFinish},
            {VariationType.ResetDeck, ApiType.Type.OpenRoom2PickChaosDraftBattleDeckReset},
            {VariationType.BeginCreateDeck, ApiType.Type.OpenRoom2PickChaosDraftBattleBeginCreateDeck},
            {VariationType.SelectClass, ApiType.Type.OpenRoom2PickChaosDraftBattleSelectClass},
            {VariationType.SelectCardSet, ApiType.Type.OpenRoom2PickChaosDraftBattleSelectCard},
        };
    }
}

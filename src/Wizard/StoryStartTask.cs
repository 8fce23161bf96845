/*
 * Asks the server whether the selected stories can start and turns the reply into special battle
 * settings in the data manager. Earlier settings are cleared before the result is checked, so even
 * a failed call leaves none behind. On success, mission parameters are stored when present. An
 * empty first data element only resets the result-skip flag. Otherwise the special_battle_setting
 * object is unpacked into a single SetSpecialBattleSetting call.
 */
using System.Collections.Generic;
using Wizard.Story;

namespace Wizard
{
    /// <summary>
    /// ストーリー開始チェックAPI
    /// </summary>
    public class StoryStartTask : BaseTask
    {
        public class StoryStartTaskParam : BaseParam
        {
            public int[] story_ids;

            public StoryStartTaskParam(int[] storyIds)
            {
                this.story_ids = storyIds;
            }
        }

        public StoryStartTask(SelectedStoryInfo storyInfo)
        {
            this.type = GetApiType(storyInfo.StoryApiType);
            Params = new StoryStartTaskParam(storyInfo.StartStoryIds);
        }

        /// <summary>
        /// ストーリータイプと通信APIタイプのマッピングを取得
        /// </summary>
        private static ApiType.Type GetApiType(StoryApiType storyType)
        {
            switch (storyType)
            {
                case StoryApiType.MainStory: return ApiType.Type.MainStoryStart;
                case StoryApiType.LimitedStory: return ApiType.Type.LimitedStoryStart;
                case StoryApiType.EventStory: return ApiType.Type.EventStoryStart;
                default: throw new System.NotImplementedException();
            }
        }

        protected override int Parse()
        {
            int result = base.Parse();

            DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
            dataMgr.ClearSpecialBattleSettingInfo();
            
            if (result != (int)Result.Success)
            {
                return result;
            }

            // Only the first element of data is read for the battle setting.
            LitJson.JsonData data = ResponseData["data"][0];

            if (ResponseData["data"].Keys.Contains("mission_parameter"))
            {
                dataMgr.SetMissionNecessaryInformation(ResponseData["data"]["mission_parameter"]);
            }

            // An empty first element carries no special battle setting, so only the result-skip
            // flag is reset before returning.
            if (data.Count == 0)
            {
                dataMgr.ResetStorySpecialBattleResultSkipFlag();
                return result;
            }

            LitJson.JsonData specialBattleSettingData = data["special_battle_setting"];

            // The first-turn value is tri-state: 0 becomes null, 1 becomes true, and any other
            // value, for example 2, becomes false.
            int playerFirstTurn = specialBattleSettingData["player_first_turn"].ToInt();
            // Both draw effect overrides are optional and default to an empty string when their
            // key is absent. The remaining fields are read directly from the object.
            string player_token_draw_effect_overridePath = JsonDataExtension.GetValueOrDefault(specialBattleSettingData, "token_draw_effect_override", string.Empty);
            string player_special_token_draw_effect_overridePath = JsonDataExtension.GetValueOrDefault(specialBattleSettingData, "special_token_draw_effect_override", string.Empty);

            // The arguments are positional, so their order must match the parameter order of
            // SetSpecialBattleSetting. vs_effect_override is passed as true only when it equals 1,
            // while class_destroy_effect_override stays an integer.
            dataMgr.SetSpecialBattleSetting(
                (playerFirstTurn != 0) ? playerFirstTurn == 1 : (bool?)null,
                specialBattleSettingData["player_attach_skill"].ToString(),
                specialBattleSettingData["enemy_attach_skill"].ToString(),
                specialBattleSettingData["player_start_pp"].ToInt(),
                specialBattleSettingData["enemy_start_pp"].ToInt(),
                specialBattleSettingData["player_start_life"].ToInt(),
                specialBattleSettingData["player_start_life"].ToInt(),
                specialBattleSettingData["enemy_start_life"].ToInt(),
                specialBattleSettingData["id_override_in_battle_log"].ToString(),
                specialBattleSettingData["id"].ToString(),
                specialBattleSettingData["banish_effect_override"].ToString(),
                player_token_draw_effect_overridePath,
                player_special_token_draw_effect_overridePath,
                specialBattleSettingData["result_skip"].ToInt(),
                specialBattleSettingData["vs_effect_override"].ToInt() == 1,
                specialBattleSettingData["class_destroy_effect_override"].ToInt()
            );

            return result;
        }
    }
}

/*
 * Sends a bingo draw request and, on success, turns the answer's data object into a
 * BingoDrawTaskData kept in Result. Parse first defers to the base parse, then reads the draw
 * through the static ParseBingoDrawResult, which needs no task instance, and finally hands
 * reward_list to PlayerStaticData.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard.Bingo
{
    /// <summary>
    /// Draws bingo balls with tickets: which squares were hit, which lines were completed and the
    /// rewards of the lines and treasure boxes.
    /// </summary>
    public class BingoDrawTask : BaseTask
    {
        public class BingoDrawTaskParam : BaseParam
        {
            public int draw_num;
            public long viewer_id;
        }

        /// <summary>The outcome of a draw (or of the day's free login draw).</summary>
        public class BingoDrawTaskData
        {
            public List<int> HitSquareIdList = new List<int>();
            public List<List<int>> CompletedLineConditionList = new List<List<int>>();
            public List<ReceivedReward> LineRewardData = new List<ReceivedReward>();
            public List<ReceivedReward> TreasureBoxReawrdList = new List<ReceivedReward>();
            public bool IsBingoLoginBonus;
        }

        /// <summary>
        /// Stays null on a new task until a Parse succeeds; a failed Parse leaves whatever value
        /// was there before.
        /// </summary>
        public BingoDrawTaskData Result { get; private set; }

        public BingoDrawTask()
        {
            type = ApiType.Type.BingoDraw;
        }

        public void SetParameter(int drawNum, long viewerId)
        {
            // Each call builds a new parameter object, so a second call fully replaces the values
            // of the first.
            Params = new BingoDrawTaskParam { draw_num = drawNum, viewer_id = viewerId };
        }

        protected override int Parse()
        {
            int result = base.Parse();
            // Any code other than 1 is passed back unchanged, and nothing of the answer is read.
            if (result != 1)
            {
                return result;
            }
            JsonData data = ResponseData["data"];
            // Parse always passes false, so a draw made through this task is never flagged as the
            // login bonus draw.
            Result = ParseBingoDrawResult(data, false);
            // reward_list is not stored in Result; it only goes to PlayerStaticData, after Result
            // has been built.
            if (data.ContainsKey("reward_list"))
            {
                PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(data["reward_list"]);
            }
            return result;
        }

        /// <summary>
        /// Reads hit_square_id_list, completed_line_condition_list (the squares of each completed
        /// line), line_reward_list and treasure_box_reward_list.
        /// </summary>
        public static BingoDrawTaskData ParseBingoDrawResult(JsonData json, bool isLoginBonus)
        {
            var result = new BingoDrawTaskData();
            result.IsBingoLoginBonus = isLoginBonus;
            JsonData hits;
            // Each list is optional: a missing key, or a value that is not an array, leaves that
            // list empty instead of failing the parse.
            if (json.TryGetValue("hit_square_id_list", out hits) && hits.IsArray)
            {
                for (int i = 0; i < hits.Count; i++)
                {
                    result.HitSquareIdList.Add(hits[i].ToInt());
                }
            }
            JsonData lines;
            if (json.TryGetValue("completed_line_condition_list", out lines) && lines.IsArray)
            {
                for (int i = 0; i < lines.Count; i++)
                {
                    // Each element is itself a list of square ids, copied in order; for example
                    // [[1,2,3],[3,5,7]] gives two inner lists of three ints each, with square 3 in
                    // both.
                    var squares = new List<int>();
                    for (int j = 0; j < lines[i].Count; j++)
                    {
                        squares.Add(lines[i][j].ToInt());
                    }
                    result.CompletedLineConditionList.Add(squares);
                }
            }
            JsonData lineRewards;
            if (json.TryGetValue("line_reward_list", out lineRewards) && lineRewards.IsArray)
            {
                for (int i = 0; i < lineRewards.Count; i++)
                {
                    // Line rewards go through CreateFromBingoLineReward, while the treasure box
                    // rewards below use the plain ReceivedReward constructor.
                    result.LineRewardData.Add(ReceivedReward.CreateFromBingoLineReward(lineRewards[i]));
                }
            }
            JsonData boxRewards;
            if (json.TryGetValue("treasure_box_reward_list", out boxRewards) && boxRewards.IsArray)
            {
                for (int i = 0; i < boxRewards.Count; i++)
                {
                    result.TreasureBoxReawrdList.Add(new ReceivedReward(boxRewards[i]));
                }
            }
            return result;
        }
    }
}

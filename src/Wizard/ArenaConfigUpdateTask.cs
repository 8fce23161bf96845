/*
 * Builds the request parameters for the arena config update API from a premium-card choice and a
 * sleeve ID; the task only stores them for the base task.
 */
using UnityEngine;

namespace Wizard {
    public class ArenaConfigUpdateTask : BaseTask {
        public class ArenaConfigUpdateTaskParam : BaseParam {
            public int use_challenge_two_pick_premium_card;
            public long challenge_two_pick_sleeve_id;
        }

        public ArenaConfigUpdateTask() {
            type = ApiType.Type.ArenaConfigUpdate;
        }

        public void SetParameter(bool useChallenge2pickPremiumCard, long useChallenge2pickSleeveId) {
            ArenaConfigUpdateTaskParam param = new ArenaConfigUpdateTaskParam();
            // The flag is sent to the server as an int: true becomes 1 and false becomes 0.
            param.use_challenge_two_pick_premium_card = useChallenge2pickPremiumCard == true ? 1 : 0;
            param.challenge_two_pick_sleeve_id = useChallenge2pickSleeveId;
            this.Params = param;
        }
    }
}

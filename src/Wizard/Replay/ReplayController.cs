/*
 * Starts a replay of a recorded room battle from data already stored in Data.ReplayBattleInfo. A
 * static entry point records the scene to return to and builds the controller. The constructor
 * marks the game as replaying, picks the battle type, creates owner and visitor players and a
 * room-watch matching, and starts coroutines on the UIManager. Those coroutines wait for the
 * network battle agent, load self and opponent info and decks into GameMgr, show the matching
 * loading screen, and wait until the battle scene has loaded. When the battle opening starts, the
 * play log goes to a ReplayDataHandler. ReplayOwner and ReplayVisitor fix IsOwner, which decides
 * which half of the replay info each player gets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Wizard.RoomMatch;
// using UI.Option; (no such namespace; nothing here used it)
// using Wizard.Matching; (no such namespace; nothing here used it)
// using Wizard.Evolve; (no such namespace; nothing here used it)

namespace Wizard.Replay
{
    public class ReplayController {

        /// <summary>
        /// Set only in the opening handler; null until the battle opening starts.
        /// </summary>
        private NetworkReplayBattleMgr _networkBattleMgr;
        /// <summary>
        /// Handed to ReplayDataHandler as its wait time; nothing here changes it from 0.
        /// </summary>
        private float _constWaitTime = 0;
        /// <summary>
        /// Created in the opening handler, so it is null until the battle opens.
        /// </summary>
        public ReplayDataHandler _replayDataHandler { get; private set; }
        /// <summary>
        /// Copies the result, two-pick flag, battle type and format from the list item into the
        /// shared replay info first, because the constructor reads _battleType and is_two_pick from
        /// there.
        /// </summary>
        public static void StartPlayReplay(ReplayInfoItem replayInfo, UIManager.ViewScene backScene, UIManager.ChangeViewSceneParam backSceneParam = null)
        {
            Data.ReplayBattleInfo.is_win = replayInfo.IsWin;
            Data.ReplayBattleInfo.is_two_pick = replayInfo.BattleParameter.IsTwoPick;
            Data.ReplayBattleInfo._battleType = (int)replayInfo.BattleParameter.BattleType;
            Data.CurrentFormat = replayInfo.BattleFormat;
            StartPlayReplay(backScene, backSceneParam);
        }

        public static void StartPlayReplay(UIManager.ViewScene backScene, UIManager.ChangeViewSceneParam backSceneParam = null, bool isNewReplay = false, string battleId = "")
        {
            Data.ReplayBattleInfo.SetReplayEndBackScene(backScene, backSceneParam);
            // The new instance is not stored here; the coroutines it starts refer to it, and later
            // the battle manager does too, through its ReplayController field.
            new ReplayController(isNewReplay, battleId);
        }

        /// <summary>
        /// The empty dictionary is replaced in the constructor by the stored play list, which is
        /// later passed whole to ReplayDataHandler.
        /// </summary>
        private Dictionary<string, object> ReplayLog = new Dictionary<string, object>();
        private Wizard.RoomMatch.Player OwnTarget;
        private Wizard.RoomMatch.Player OppoTarget;

        private ReplayController(bool isNewReplay, string battleId)
        {
            GameMgr.GetIns().IsReplayBattle = true;
            GameMgr.GetIns().IsNewReplayBattle = isNewReplay;
            int battleType = Data.ReplayBattleInfo._battleType;
            // Types 31, 32 and 33 are cast straight into the battle type. Any other value becomes
            // RoomTwoPick or RoomBattle depending on is_two_pick: for example, 5 with is_two_pick
            // true gives RoomTwoPick.
            switch (battleType)
            {
                case 31:
                case 32:
                case 33:
                    GameMgr.GetIns().GetDataMgr().m_BattleType = (DataMgr.BattleType)battleType;
                    break;
                default:
                    if (Data.ReplayBattleInfo.is_two_pick)
                        GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.RoomTwoPick;
                    else
                        GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.RoomBattle;
                    break;
            }

            // Must exist before OnReplayReady and WaitTillBattleCreate, which both use it.
            _matching = new Matching_RoomWatch();

            ReplayLog = Data.ReplayBattleInfo.play_list;

            OwnTarget = new ReplayOwner();
            OppoTarget = new ReplayVisitor();

            // Fills the players now so that ViewerId is already set; SetupReplayData fills them
            // again before OnReplayReady.
            SetupUserInfo(null, OwnTarget);
            SetupUserInfo(null, OppoTarget);
            
            GameMgr.GetIns().GetDataMgr().BattleId = battleId;
            // This class is not a MonoBehaviour, so the UIManager runs its coroutines.
            UIManager.GetInstance().StartCoroutine(SetUpBattle(isNewReplay, battleId));
        }

        private IEnumerator SetUpBattle(bool isNewReplay, string battleId)
        {
            // Waits for agent creation to finish completely before any replay data is pushed into
            // GameMgr.
            yield return UIManager.GetInstance().StartCoroutine(ToolboxGame.CreateRealTimeNetworkBattleAgent());
            SetupReplayData(isNewReplay, battleId);
        }

        /// <summary>
        /// The first argument is never read; every value comes from Data.ReplayBattleInfo, and
        /// IsOwner picks the own or the opponent fields. Only the opponent branch sets
        /// IsChaosSkinOverride.
        /// </summary>
        private void SetupUserInfo(RoomBattleWatchTaskBase.UserInfo reveive, Wizard.RoomMatch.Player player)
        {
            if (player.IsOwner)
            {
                player.ViewerId = Data.ReplayBattleInfo.viewer_id;
                player.Name = Data.ReplayBattleInfo.name;
                player.Emblem = Data.ReplayBattleInfo.emblem_id;
                player.Degree = Data.ReplayBattleInfo.degree_id;
                player.Country = Data.ReplayBattleInfo.country_code;
                player.BattlePoint = Data.ReplayBattleInfo.battle_point;
                player.Rank = Data.ReplayBattleInfo.rank;
                player.IsOfficialUser = Data.ReplayBattleInfo.IsOfficialUser;
                player.ChaosId = Data.ReplayBattleInfo.ChaosId;
            }
            else
            {
                player.ViewerId = Data.ReplayBattleInfo.opponent_viewer_id;
                player.Name = Data.ReplayBattleInfo.opponent_name;
                player.Emblem = Data.ReplayBattleInfo.opponent_emblem_id;
                player.Degree = Data.ReplayBattleInfo.opponent_degree_id;
                player.Country = Data.ReplayBattleInfo.opponent_country_code;
                player.BattlePoint = Data.ReplayBattleInfo.opponent_battle_point;
                player.Rank = Data.ReplayBattleInfo.opponent_rank;
                player.IsOfficialUser = Data.ReplayBattleInfo.IsOpponentOfficialUser;
                player.ChaosId = Data.ReplayBattleInfo.OpponentChaosId;
                player.IsChaosSkinOverride = Data.ReplayBattleInfo.IsChaosSkinOverride;
            }
        }

        /// <summary>
        /// The result becomes TurnState: 0 when the id is the owner's viewer id, and 1 for any
        /// other id, including one matching neither player.
        /// </summary>
        private int DecideFirstUser(int id)
        {
            if (id == OwnTarget.ViewerId)
            {
                return 0;
            }
            return 1;
        }

        private bool IsOwner(int id)
        {
            if (id == OwnTarget.ViewerId)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The order matters: the parsed data goes into GameMgr first, then the players are
        /// refreshed, then the loading screen and first setting run, and only then does the wait
        /// for the battle scene start.
        /// </summary>
        private void SetupReplayData(bool isNewReplay, string battleId)
        {
            ParseReplayData();
            SetupUserInfo(null, OwnTarget);
            SetupUserInfo(null, OppoTarget);
            OnReplayReady();
            UIManager.GetInstance().StartCoroutine(WaitTillBattleCreate(isNewReplay, battleId));
        }

        IEnumerator WaitTillBattleCreate(bool isNewReplay, string battleId)
        {
            // Polls once per frame. The chain checks the manager for null before SBattleLoad, and
            // SBattleLoad before isLoadEnd.
            while (BattleManagerBase.GetIns() == null ||
                   BattleManagerBase.GetIns().SBattleLoad == null ||
                   !BattleManagerBase.GetIns().SBattleLoad.isLoadEnd)
            {
                yield return null;
            }
            UIManager.GetInstance().ShowFooterMenu(false);
            // Called only after the battle scene reports that loading has ended.
            _matching.GotoBattle();
            // The handler ignores its isFirst argument. It uses the battle manager as a
            // NetworkReplayBattleMgr, shows the forward, skip and stop buttons, links this
            // controller, and feeds the whole play log to a new data handler.
            BattleManagerBase.GetIns().OnStartOpening += (isFirst) =>
            {
                _networkBattleMgr = BattleManagerBase.GetIns() as NetworkReplayBattleMgr;
                _networkBattleMgr.ReplayForwardBtn.gameObject.SetActive(true);
                _networkBattleMgr.ReplaySkipBtn.gameObject.SetActive(true);
                _networkBattleMgr.StopReplayBtn.gameObject.SetActive(true);
                _networkBattleMgr.ReplayController = this;

                _replayDataHandler = new ReplayDataHandler(_networkBattleMgr, null, _constWaitTime, isNewReplay, battleId);
                _replayDataHandler.OnBattleReceived(ReplayLog);

            };
        }

        private Matching _matching;

        void OnReplayReady()
        {
            // Opens the matching loading screen before closing the scene loading screen.
            UIManager.GetInstance().createInSceneLoadingMatching(true, false);
            UIManager.GetInstance().closeInSceneLoading(true);

            int classId = GameMgr.GetIns().GetDataMgr().GetPlayerClassId();
            int sleeveId = GameMgr.GetIns().GetDataMgr().GetSelectDeckId();
            // Gets the player's class id, the selected deck id, and false.
            _matching.FirstSetting(classId, sleeveId, false);
        }


        private void ParseReplayData()
        {
            // first_turn holds a viewer id, which is compared with the owner's id to decide the
            // turn state.
            int first_turn = Data.ReplayBattleInfo.first_turn;
            GameMgr.GetIns().GetNetworkUserInfoData().TurnState = DecideFirstUser(first_turn);

            Dictionary<string, object> ownData = ParseData(OwnTarget);
            Dictionary<string, object> OppoData = ParseData(OppoTarget);

            GameMgr.GetIns().SettingSelfInfo(ownData, true);
            GameMgr.GetIns().SettingOpponentInfo(OppoData, true);
            // The decks come straight from the replay info, not from the Player objects.
            GameMgr.GetIns().GetNetworkUserInfoData().SetSelfDeck(Data.ReplayBattleInfo.deck);
            GameMgr.GetIns().GetNetworkUserInfoData().SetOppoDeck(Data.ReplayBattleInfo.opponent_deck);
        }

        /// <summary>
        /// Builds the key/value map that SettingSelfInfo and SettingOpponentInfo read. The
        /// dictionary starts empty and every key is distinct, so each guarded Add runs once.
        /// fieldId, seed and isChaosSkinOverride get the same values for both players. IsOwner
        /// picks own or opponent_ fields for the ids and rotation. Rank, degree, emblem, country,
        /// name and official flag come from the Player that SetupUserInfo filled.
        /// </summary>
        private Dictionary<string, object> ParseData(Wizard.RoomMatch.Player player)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();

            {
                string key = "fieldId";
                if (!dic.ContainsKey(key))
                {
                    dic.Add(key, Data.ReplayBattleInfo.field_id);
                }
            }
            {
                string key = "seed";
                if (!dic.ContainsKey(key))
                {
                    dic.Add(key, Data.ReplayBattleInfo.seed);
                }
            }

            if (player.IsOwner)
            {
                {
                    string key = "viewerId";
                    if (!dic.ContainsKey(key))
                    {
                        dic.Add(key, Data.ReplayBattleInfo.viewer_id);
                    }
                }
                {
                    string key = "charaId";
                    if (!dic.ContainsKey(key))
                    {
                        dic.Add(key, Data.ReplayBattleInfo.chara_id);
                    }
                }
                {
                    string key = "classId";
                    if (!dic.ContainsKey(key))
                    {
                        dic.Add(key, Data.ReplayBattleInfo.class_id);
                    }
                }
                {
                    string key = "sleeveId";
                    if (!dic.ContainsKey(key))
                    {
                        dic.Add(key, Data.ReplayBattleInfo.sleeve_id);
                    }
                }
                {
                    string key = "chaosId";
                    if (!dic.ContainsKey(key))
                    {
                        dic.Add(key, Data.ReplayBattleInfo.ChaosId);
                    }
                }
                {
                    string key = "subclassId";
                    if (!dic.ContainsKey(key))
                    {
                        dic.Add(key, Data.ReplayBattleInfo.SubClassId);
                    }
                }
                {
                    string key = "rotationId";
                    if (!dic.ContainsKey(key))
                    {
                        dic.Add(key, Data.ReplayBattleInfo.MyRotationId);
                    }
                }
            }
            else
            {
                {
                    string key = "viewerId";
                    if (!dic.ContainsKey(key))
                    {
                        dic.Add(key, Data.ReplayBattleInfo.opponent_viewer_id);
                    }
                }
                {
                    string key = "charaId";
                    if (!dic.ContainsKey(key))
                    {
                        dic.Add(key, Data.ReplayBattleInfo.opponent_chara_id);
                    }
                }
                {
                    string key = "classId";
                    if (!dic.ContainsKey(key))
                    {
                        dic.Add(key, Data.ReplayBattleInfo.opponent_class_id);
                    }
                }
                {
                    string key = "sleeveId";
                    if (!dic.ContainsKey(key))
                    {
                        dic.Add(key, Data.ReplayBattleInfo.opponent_sleeve_id);
                    }
                }
                {
                    string key = "chaosId";
                    if (!dic.ContainsKey(key))
                    {
                        dic.Add(key, Data.ReplayBattleInfo.OpponentChaosId);
                    }
                }
                {
                    string key = "subclassId";
                    if (!dic.ContainsKey(key))
                    {
                        dic.Add(key, Data.ReplayBattleInfo.OpponentSubClassId);
                    }
                }
                {
                    string key = "rotationId";
                    if (!dic.ContainsKey(key))
                    {
                        dic.Add(key, Data.ReplayBattleInfo.OpponentMyRotationId);
                    }
                }
            }

            {
                string key = "rank";
                if (!dic.ContainsKey(key))
                {
                    dic.Add(key, player.Rank);
                }
            }

            {
                string key = "degreeId";
                if (!dic.ContainsKey(key))
                {
                    dic.Add(key, player.Degree);
                }
            }

            {
                string key = "emblemId";
                if (!dic.ContainsKey(key))
                {
                    dic.Add(key, player.Emblem);
                }
            }

            {
                string key = "country_code";
                if (!dic.ContainsKey(key))
                {
                    // A null country is stored as "", so readers of the map get a string either
                    // way; userName below works the same way.
                    dic.Add(key, string.IsNullOrEmpty(player.Country) ? "" : player.Country);
                }
            }
            {
                string key = "userName";
                if (!dic.ContainsKey(key))
                {
                    dic.Add(key, string.IsNullOrEmpty(player.Name) ? "" : player.Name);
                }
            }
            {
                string key = "isOfficial";
                if (!dic.ContainsKey(key))
                {
                    dic.Add(key, player.IsOfficialUser);
                }
            }

            {
                string key = "isChaosSkinOverride";
                if (!dic.ContainsKey(key))
                {
                    // Read from the replay info rather than the player, so both sides get the same
                    // flag.
                    dic.Add(key, Data.ReplayBattleInfo.IsChaosSkinOverride);
                }
            }
            return dic;
        }

    }

    public class ReplayOwner : Wizard.RoomMatch.Player
    {
        /// <summary>
        /// Set only through SelectDeck; Deck returns null until then.
        /// </summary>
        DeckData m_deck;
        public override bool IsOwner
        {
            get { return true; }
        }

        public override DeckData Deck
        {
            get
            {
                return m_deck;
            }
        }

        /// <summary>
        /// Stores the deck before calling the base method, because the Deck override above returns
        /// this field.
        /// </summary>
        public override void SelectDeck(DeckData deck)
        {
            m_deck = deck;
            base.SelectDeck(deck);
        }
    }

    public class ReplayVisitor : Wizard.RoomMatch.Player
    {
        public override bool IsOwner
        {
            get { return false; }
        }

        public override DeckData Deck
        {
            get
            {
                // The visitor never reports a deck.
                return null;
            }
        }
    }
}

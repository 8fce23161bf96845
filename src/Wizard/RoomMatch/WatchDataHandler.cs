using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.RoomMatch
{
    /// <summary>
    /// Plays a watched battle: the realtime server answers each "Watch" request with a playlist of
    /// the battle's messages (each numbered "seq", with the sender's "vid"); they are stocked and
    /// handed to the battle's receiver strictly in order, as the players' own clients played them.
    /// Replays derive from it and play a recorded playlist the same way.
    /// </summary>
    public class WatchDataHandler
    {
        protected const string DATA_PARAM_VID = "vid";
        protected const string DATA_PARAM_URI = "uri";
        protected const string DATA_PARAM_TYPE = "type";
        protected const string DATA_PARAM_VALUE = "value";
        protected const string DATA_PARAM_CHAT_STAMP = "stamp";
        private const string SEQ_KEY = "seq";
        private const string WATCH_URI = "Watch";
        private const string PLAYLIST_KEY = "playlist";

        protected NetworkWatchBattleMgr _networkBattleMgr;
        protected RoomConnectController _room;
        protected Coroutine _coroutineInBattle;
        protected readonly bool _isNewReplay;
        protected readonly string _battleId;
        protected StockReceiveMgr stockReceiveMessageMgr = new StockReceiveMgr(SEQ_KEY);

        //! Seconds the battle is held back before it starts to play.
        protected float ConstWaitTime { get; set; }

        //! The highest sequence number received so far.
        public int receivedMaxSequenceNum { get; protected set; }

        //! Set once the first battle message (the opening hands) has been played.
        public bool IsSetFirstCards { get; protected set; }

        public WatchDataHandler(NetworkWatchBattleMgr nBattleMgr, RoomConnectController room, float waitTime, bool isNewReplay = false, string battleId = null)
        {
            _room = room;
            _isNewReplay = isNewReplay;
            _battleId = battleId;
            Setup(nBattleMgr, room, waitTime);
        }

        protected virtual void Setup(NetworkWatchBattleMgr nBattleMgr, RoomConnectController room, float waitTime)
        {
            _networkBattleMgr = nBattleMgr;
            ConstWaitTime = waitTime;
            _coroutineInBattle = BattleCoroutine.GetInstance().StartCoroutine(StockDataPlayer());
        }

        public virtual void Stop()
        {
            if (_coroutineInBattle != null)
            {
                BattleCoroutine.GetInstance().StopCoroutine(_coroutineInBattle);
                _coroutineInBattle = null;
            }
        }

        /// <summary>A message of the realtime server: a "Watch" answer brings more of the battle.</summary>
        public void OnBattleReceived(Dictionary<string, object> received)
        {
            if (received == null || !received.ContainsKey(DATA_PARAM_URI) || received[DATA_PARAM_URI].ToString() != WATCH_URI)
            {
                return;
            }
            ParseBattleWatchData(received);
            CheckConnection();
        }

        protected virtual void ParseBattleWatchData(Dictionary<string, object> received)
        {
            object playlist;
            if (!received.TryGetValue(PLAYLIST_KEY, out playlist) || !(playlist is List<object>))
            {
                return;
            }
            foreach (object entry in (List<object>)playlist)
            {
                var data = entry as Dictionary<string, object>;
                if (data == null || !data.ContainsKey(SEQ_KEY))
                {
                    continue;
                }
                int seq = Convert.ToInt32(data[SEQ_KEY]);
                if (receivedMaxSequenceNum < seq)
                {
                    receivedMaxSequenceNum = seq;
                }
                if (stockReceiveMessageMgr.CheckStockData(data))
                {
                    stockReceiveMessageMgr.StockData(data);
                }
            }
        }

        /// <summary>The realtime connection went away: nothing more will come, playing stops.</summary>
        protected virtual void CheckConnection()
        {
            if (_room != null && _room.NetworkAgent == null)
            {
                Stop();
            }
        }

        /// <summary>
        /// Plays the stocked messages one by one in sequence order, waiting while the battle is
        /// still showing the previous one.
        /// </summary>
        protected virtual IEnumerator StockDataPlayer()
        {
            if (ConstWaitTime > 0f)
            {
                yield return new WaitForSeconds(ConstWaitTime);
            }
            while (true)
            {
                // The battle plays nothing until its opening has led to the mulligan (the mulligan's handlers take the first messages).
                if ((ToolboxGame.RealTimeNetworkAgent != null && !ToolboxGame.RealTimeNetworkAgent.IsPlayReceiveDataOk())
                    || _networkBattleMgr.GetCurrentPhase() is Wizard.Battle.Phase.OpeningPhase)
                {
                    yield return null;
                    continue;
                }
                var frontData = stockReceiveMessageMgr.FindData(stockReceiveMessageMgr.SequenceAlreadyNumber + 1);
                if (frontData != null)
                {
                    if (IsBattleData(frontData))
                    {
                        var uri = (NetworkBattleDefine.NetworkBattleURI)Enum.Parse(typeof(NetworkBattleDefine.NetworkBattleURI), frontData[DATA_PARAM_URI].ToString());
                        _networkBattleMgr.GetNetworkBattleReceiver().ReceivedMessage(uri, true, frontData);
                        IsSetFirstCards = true;
                    }
                    NextStockReceive(frontData);
                }
                yield return null;
            }
        }

        //! A message the battle plays (and not one of the room's or the server's own).
        protected bool IsBattleData(Dictionary<string, object> frontData)
        {
            return frontData.ContainsKey(DATA_PARAM_URI) && Enum.IsDefined(typeof(NetworkBattleDefine.NetworkBattleURI), frontData[DATA_PARAM_URI].ToString());
        }

        //! The message is played: the next number is awaited.
        protected void NextStockReceive(Dictionary<string, object> frontData)
        {
            stockReceiveMessageMgr.UpdateSequenceAlreadyNumber(frontData);
            stockReceiveMessageMgr.RemoveSelectData(frontData);
        }

        /// <summary>
        /// Whether the sender is the side shown as the player: the room's owner when watching,
        /// the player when a replay of the player's own battle is played.
        /// </summary>
        public bool isOwner(string idStr)
        {
            int viewerId = Convert.ToInt32(idStr);
            if (_room != null && _room.OwnCtrl != null)
            {
                return viewerId == _room.OwnCtrl.Target.ViewerId;
            }
            return viewerId == GameMgr.GetIns().GetNetworkUserInfoData().GetSelfViewerId();
        }

        public int GetWatchSequenceNum()
        {
            return stockReceiveMessageMgr.GetMaxSequenceNumber();
        }

        public int GetCurrentSequenceNumber()
        {
            return stockReceiveMessageMgr.SequenceAlreadyNumber;
        }
    }
}

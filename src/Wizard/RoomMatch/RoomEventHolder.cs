/*
 * Bundles public callback fields that room code can assign for the room lifecycle, ready and setup
 * state, deck selection, multi-deck and ban picks, watching, emotes, first turn and recovery.
 * These are plain delegate fields with no default handlers, so each stays null until assigned.
 * OnNotifyDeckCreateNumber uses the nested delegate type, which takes a string-keyed dictionary of
 * received values.
 */
using System;
using System.Collections.Generic;

namespace Wizard.RoomMatch
{
    public class RoomEventHolder
    {
        public Action OnRoomReady;

        public Action OnReady;

        public Action OnReceiveSetupComplete;

        public Action OnCancelReady;

        public Action OnReceiveSetupCancel;

        public Action OnSelectDeck;

        public Action OnSelectDeckOpen;

        public Action OnSelectDeckClose;

        public Action OnEnterRoom;

        public Action OnExitRoom;

        public Action OnKickRoom;

        public Action OnCreateRoom;

        public Action OnCloseRoom;

        public Action OnForceCloseRoom;

        public Action<int> OnEmote;

        public Action<List<DeckData>> OnMultiDeck;

        public Action<DeckData> OnBanDeckDecide;

        public Action<List<DeckData>, List<DeckData>> OnMultiDeckWatch;

        public Action<DeckData, DeckData> OnBanDeckDecideWatch;

        public Action OnMultiDeckRematch;

        public Action OnMultiDeckRematchDecide;

        public Action<DeckData> DraftDeck;

        public Action OnTwoPickDeckReset;

        public RoomEventHolder.OnNotifyDelegate OnNotifyDeckCreateNumber;

        public Action<int> OnSetNotifyDeckCreateNumber;

        public Action<RoomConnectController.FirstTurn> OnFirstTurn;

        public Action<bool> OnRoomRecovery;

        public delegate void OnNotifyDelegate(Dictionary<string, object> received);
    }
}

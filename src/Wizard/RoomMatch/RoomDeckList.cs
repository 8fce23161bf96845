/*
 * Fetches the decks a player can use in a room and keeps them for lookup. SetupDeckList picks one
 * source by room type: convention decks, a gathering list, a separate request for Hof, Windfall or
 * Avatar formats, or general deck info for the room's format. Watchers fetch nothing in every
 * branch, and so do two-pick rooms outside conventions and gatherings; they keep the empty
 * DeckGroupListData created at the start. Each request waits frame by frame on a flag set by its
 * callback, then replaces DeckGroupListData and sets EnableFirstViewLastUseDeck. GetDeckByDeckId
 * later searches whichever list was filled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;

namespace Wizard.RoomMatch
{
    public class RoomDeckList
    {
        /// <summary>
        /// The gathering request is told to skip its result check for this code, and the code ends
        /// the wait without a deck list.
        /// </summary>
        private const int GatheringNotEntryYetResultCode = 5304;

        public DeckGroupListData DeckGroupListData { get; private set; }

        /// <summary>
        /// Set true by the general deck-info branch, and by gatherings whose rule is not entry-deck
        /// only; the Hof, Windfall, Avatar and convention branches set it false.
        /// </summary>
        public bool EnableFirstViewLastUseDeck { get; private set; }

        /// <summary>
        /// Set by any error reported by the gathering deck-list request, including the not-entered
        /// code.
        /// </summary>
        public bool _isRecoveryGatheringDeckListGetError { get; private set; }

        public List<DeckData> HoFDeckList { get; private set; }

        public List<DeckData> WindFallDeckList { get; private set; }

        public List<DeckData> AvatarDeckList { get; private set; }

        public ConventionDeckList ConventionDeckList { get; private set; }

        private RoomConnectController ConnectController
        {
            get
            {
                return RoomBase.ConnectController;
            }
        }

        /// <summary>
        /// The search order follows which list was filled. Convention decks are looked up by using
        /// the deck ID as the key. If a Hof or Windfall list exists, only that list is searched,
        /// and null comes back when nothing matches. Otherwise the room format's decks are searched
        /// first, then trial decks and default decks in all formats.
        /// </summary>
        public DeckData GetDeckByDeckId(RoomBase parent, int deckId)
        {
            if (parent.IsConvention)
            {
                return this.ConventionDeckList.DeckList[deckId];
            }
            if (this.HoFDeckList != null)
            {
                return this.HoFDeckList.Find((DeckData deck) => deck.GetDeckID() == deckId);
            }
            if (this.WindFallDeckList != null)
            {
                return this.WindFallDeckList.Find((DeckData deck) => deck.GetDeckID() == deckId);
            }
            DeckData deckData = this.DeckGroupListData
                .GetDeckListByFormat(parent.BattleParameterInstance.DeckFormat)
                .FirstOrDefault((DeckData deck) => deck.GetDeckID() == deckId);
            if (deckData == null)
            {
                deckData = this.DeckGroupListData
                    .GetDeckListByAttribute(DeckAttributeType.TrialDeck, Format.All)
                    .FirstOrDefault((DeckData deck) => deck.GetDeckID() == deckId);
            }
            if (deckData == null)
            {
                deckData = this.DeckGroupListData
                    .GetDeckListByAttribute(DeckAttributeType.DefaultDeck, Format.All)
                    .FirstOrDefault((DeckData deck) => deck.GetDeckID() == deckId);
            }
            return deckData;
        }

        /// <summary>
        /// Runs as a coroutine on the parent and ends only after the chosen request is done.
        /// DeckGroupListData is reset first, so a list from an earlier call is dropped even when no
        /// request is made.
        /// </summary>
        public IEnumerator SetupDeckList(RoomBase parent, GatheringGetSelfInfoTask gatheringGetSelfInfoTask)
        {
            this.DeckGroupListData = new DeckGroupListData();
            if (this.ConnectController.ConventionInfo != null)
            {
                yield return parent.StartCoroutine(SetupConventionDeckList(parent));
                this.EnableFirstViewLastUseDeck = false;
            }
            else if (this.ConnectController.IsGathering)
            {
                yield return parent.StartCoroutine(this.SetupGatheringDeckList(parent, gatheringGetSelfInfoTask));
            }
            else if (parent.OwnRole != RoomConnectController.PositionMode.WATCHER && !this.ConnectController.IsTwoPick)
            {
                // Hof, Windfall and Avatar each use their own request and wrap the returned list
                // as one custom-deck group in that format.
                if (this.ConnectController.BattleParameterInstance.DeckFormat == Format.Hof)
                {
                    // The request is sent only when the own controller is a
                    // PlayerControllerForOwn; otherwise this branch keeps the empty list.
                    PlayerControllerForOwn ownCtrl = this.ConnectController.OwnCtrl as PlayerControllerForOwn;
                    if (ownCtrl != null)
                    {
                        OpenRoomGetHoFDeck task = new OpenRoomGetHoFDeck();
                        bool finish = false;
                        ownCtrl.ConnectAPI(task, delegate ()
                        {
                            finish = true;
                        });
                        while (!finish)
                        {
                            yield return null;
                        }
                        this.HoFDeckList = task.DeckList;
                        this.DeckGroupListData = new DeckGroupListData(new DeckGroup(this.HoFDeckList, Format.Hof, DeckAttributeType.CustomDeck));
                        this.EnableFirstViewLastUseDeck = false;
                    }
                }
                else if (this.ConnectController.BattleParameterInstance.DeckFormat == Format.Windfall)
                {
                    PlayerControllerForOwn ownCtrl = this.ConnectController.OwnCtrl as PlayerControllerForOwn;
                    if (ownCtrl != null)
                    {
                        OpenRoomGetWindFallDeck task = new OpenRoomGetWindFallDeck();
                        bool finish = false;
                        ownCtrl.ConnectAPI(task, delegate ()
                        {
                            finish = true;
                        });
                        while (!finish)
                        {
                            yield return null;
                        }
                        this.WindFallDeckList = task.DeckList;
                        this.DeckGroupListData = new DeckGroupListData(new DeckGroup(this.WindFallDeckList, Format.Windfall, DeckAttributeType.CustomDeck));
                        this.EnableFirstViewLastUseDeck = false;
                    }
                }
                else if (this.ConnectController.BattleParameterInstance.DeckFormat == Format.Avatar)
                {
                    PlayerControllerForOwn ownCtrl = this.ConnectController.OwnCtrl as PlayerControllerForOwn;
                    if (ownCtrl != null)
                    {
                        OpenRoomGetAvatarDeck task = new OpenRoomGetAvatarDeck();
                        bool finish = false;
                        ownCtrl.ConnectAPI(task, delegate ()
                        {
                            finish = true;
                        });
                        while (!finish)
                        {
                            yield return null;
                        }
                        this.AvatarDeckList = task.DeckList;
                        this.DeckGroupListData = new DeckGroupListData(new DeckGroup(this.AvatarDeckList, Format.Avatar, DeckAttributeType.CustomDeck));
                        this.EnableFirstViewLastUseDeck = false;
                    }
                }
                else
                {
                    PlayerControllerForOwn ownCtrl = this.ConnectController.OwnCtrl as PlayerControllerForOwn;
                    if (ownCtrl != null)
                    {
                        // In the general case the deck info for the room's format is requested,
                        // and its groups are kept as returned.
                        DeckInfoTask task = new DeckInfoTask(true);
                        task.SetParameter(this.ConnectController.BattleParameterInstance.DeckFormat);
                        bool finish = false;
                        ownCtrl.ConnectAPI(task, delegate ()
                        {
                            finish = true;
                        });
                        while (!finish)
                        {
                            yield return null;
                        }
                        this.DeckGroupListData = task.DeckGroupListData;
                        this.EnableFirstViewLastUseDeck = true;
                    }
                }
            }
            yield break;
        }

        /// <summary>
        /// Watchers return at once. Connect is awaited, then the code waits further until the
        /// success callback has fired. The error callback only turns convention offline mode off.
        /// The received decks become one custom-deck group in the convention's own deck format.
        /// </summary>
        private IEnumerator SetupConventionDeckList(RoomBase parent)
        {
            if (parent.OwnRole == RoomConnectController.PositionMode.WATCHER)
            {
                yield break;
            }

            bool deckListReceiveSuccess = false;

            Action<NetworkTask.ResultCode> onSuccess
                = resultCode => deckListReceiveSuccess = true;

            Action<NetworkTask.ResultCode> onException
                = errorCode => { };

            Action<int> onError =
                errorCode => Convention.Offline.IsConventionMode = false;

            DeckConventionInfoTask task = new DeckConventionInfoTask();

            task.SetParameter(0, this.ConnectController.ConventionInfo, null);

            yield return parent.StartCoroutine(
                Toolbox.NetworkManager.Connect(task, onSuccess, onException, onError
                , true, false, true, true));
            while (!deckListReceiveSuccess)
            {
                yield return null;
            }

            this.ConventionDeckList = task.DeckList;
            DeckGroup deckGroup = new DeckGroup(
                this.ConventionDeckList.DeckList.Values.ToList(),
                this.ConventionDeckList.Conventioninfo.BattleParameterInstance.DeckFormat,
                DeckAttributeType.CustomDeck);
            this.DeckGroupListData = new DeckGroupListData(deckGroup);

            yield break;
        }

        /// <summary>
        /// Watchers return at once. On success the returned groups are stored, and the last-used
        /// deck view is allowed unless the gathering rule is entry-deck only. Any error sets the
        /// recovery flag, but only the not-entered code also ends the wait.
        /// </summary>
        private IEnumerator SetupGatheringDeckList(RoomBase parent, GatheringGetSelfInfoTask gatheringGetSelfInfoTask)
        {
            if (parent.OwnRole == RoomConnectController.PositionMode.WATCHER)
            {
                yield break;
            }
            GatheringDeckListTask task = new GatheringDeckListTask();
            task.AddSkipCuteCheckResultCode(GatheringNotEntryYetResultCode);
            bool isSuccess = false;
            bool isThrough = false;
            yield return parent.StartCoroutine(Toolbox.NetworkManager.Connect(task, delegate (NetworkTask.ResultCode code)
            {
                this.DeckGroupListData = task.DeckGroupListData;
                isSuccess = true;
                this.EnableFirstViewLastUseDeck = !gatheringGetSelfInfoTask.Info.Rule.IsEntryDeckOnly;
            }, null, delegate (int code)
            {
                this._isRecoveryGatheringDeckListGetError = true;
                if (code == GatheringNotEntryYetResultCode)
                {
                    isThrough = true;
                }
            }, true, false, true, true));
            while (!isSuccess && !isThrough)
            {
                yield return null;
            }
            yield break;
        }
    }
}

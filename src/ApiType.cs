/*
 * Names each server request the client can make and turns that name into a relative endpoint path.
 * Type lists the requests, and ApiList is built once by the type initializer to map a Type to a
 * path such as "deck/update", with no scheme or host. Reading ApiList with the indexer throws
 * KeyNotFoundException for any Type that has no entry, so members without a path need TryGetValue
 * or ContainsKey. ApiList is a public, static, writable Dictionary, so any code can add or replace
 * entries, and every later lookup in the process sees the change.
 */
using System;
using System.Collections.Generic;

// ------------------------------
// ---- ApiTypeクラス定義部 ------
// ------------------------------
public class ApiType
{
    /// <summary>
    /// Members take implicit values counting up from SignUp = 0, so Load is 1 and GetCardMaster is
    /// 2. Inserting or removing a member shifts the number of every member after it, including the
    /// four explicit tail members, which are defined relative to CheckTimeSlipRotationPeriod. Four
    /// names near the end are aliases that reuse an earlier member's value rather than adding a new
    /// one.
    /// </summary>
    public enum Type {
        /// <summary>
        /// SignUp has no entry in ApiList, so ApiList[Type.SignUp] throws KeyNotFoundException,
        /// while TryGetValue returns false for it.
        /// </summary>
        SignUp,
        Load,
        /// <summary>
        /// Maps to "immutable_data/card_master", the only path in the table under the
        /// immutable_data prefix.
        /// </summary>
        GetCardMaster,
        Mypage,
        /// <summary>
        /// MypageFinishBattle and MypageRefresh stay under the "mypage/" prefix, as
        /// "mypage/finish_battle" and "mypage/refresh".
        /// </summary>
        MypageFinishBattle,
        MypageRefresh,
        /// <summary>
        /// Despite the MyPage prefix in the name, this maps to "campaign/regist_serial_code", and
        /// MyPageSettingUpdate below maps to "user_mypage/update", so neither uses the "mypage/"
        /// prefix.
        /// </summary>
        MyPageCodeInput,
        MyPageSettingUpdate,
        /// <summary>
        /// Its path, "mypage/get_special_crystal_info", shares the "mypage/" prefix with Mypage.
        /// </summary>
        SpecialCrystalInfo, // スペシャルクリスタル所持量と保有上限取得
        Profile,
        TutorialUpdate,
        TutorialUpdateAction,
        /// <summary>
        /// DownloadStart and DownloadFinish form a pair under "download_time/". The second maps to
        /// "download_time/end", not to a "finish" segment.
        /// </summary>
        DownloadStart,
        DownloadFinish,
        CardDestruct,
        CardCreate,
        /// <summary>
        /// Maps to "card/create_foil_card", next to "card/create", "card/destruct" and
        /// "card/protect".
        /// </summary>
        PremiumCardConversion,
        CardProtect,
        DeckInfo,
        /// <summary>
        /// Maps to "open_room/deck_list", which sits under the room prefix, while DeckInfo above
        /// maps to "deck/info".
        /// </summary>
        OpenRoomDeckInfo, // ルームマッチ用デッキ一覧
        DeckMyList,
        DeckUpdate,
        DeckNameUpdate,
        /// <summary>
        /// Maps to "deck/set_deck_redis".
        /// </summary>
        DeckSet,
        /// <summary>
        /// Maps to "deck/get_empty_deck_number".
        /// </summary>
        EmptyDeckInfo,
        DeckOrder,
        DeckUpdateSleeve,
        DeckLeaderSkinUpdate,
        DeckRandomLeaderSkinUpdate,
        DeckIntroduction,
        IntroduceDeckSeries,
        /// <summary>
        /// DeckDelete maps to "deck/delete_deck_list". ConventionDeckDelete on the next line maps
        /// to the same last segment under "offline_event/".
        /// </summary>
        DeckDelete,
        ConventionDeckDelete,
        PracticeDeckInfo,
        DeckAutoCreate,
        /// <summary>
        /// The five Convention deck members from here through DeckRandomLeaderSkinUpdateConvention
        /// match DeckUpdate, DeckNameUpdate, DeckUpdateSleeve, DeckLeaderSkinUpdate and
        /// DeckRandomLeaderSkinUpdate one for one. Their paths use the "offline_event/" prefix, for
        /// example "offline_event/deck_update".
        /// </summary>
        DeckUpdateConvention,
        DeckNameUpdateConvention,
        DeckUpdateSleeveConvention,
        DeckLeaderSkinUpdateConvention,
        DeckRandomLeaderSkinUpdateConvention,
        ConventionDeckOrder,
        /// <summary>
        /// ConventionDoWatch and ConventionRoomGetHistory use the "open_room_offline_event/" prefix
        /// ("do_watch", "get_score"), which they share with the EventRoom members, not the
        /// "offline_event/" prefix of the convention deck calls.
        /// </summary>
        ConventionDoWatch,
        ConventionInfo,
        ConventionRoomGetHistory,
        DeckInfoConvention,//オフ会のデッキ情報
        /// <summary>
        /// The MainStory, LimitedStory and EventStory groups map Info, Start, Finish, AllFinish,
        /// Section and LeaderSelect to "&lt;prefix&gt;/info", "/start", "/finish", "/all_finish",
        /// "/section" and "/leader_select". Their prefixes are main_story, limited_story and
        /// event_story.
        /// </summary>
        MainStoryInfo,
        MainStoryStart,
        MainStoryAllFinish,
        MainStoryFinish,
        MainStorySection,
        MainStoryLeaderSelect,
        MainStoryGetDeckList,
        LimitedStoryInfo,
        LimitedStoryStart,
        LimitedStoryAllFinish,
        LimitedStoryFinish,
        LimitedStorySection,
        LimitedStoryLeaderSelect,
        /// <summary>
        /// Unlike MainStoryGetDeckList and EventStoryGetDeckList, which map to ".../get_deck_list",
        /// this member has no ApiList entry, so an indexer lookup for it throws.
        /// </summary>
        LimitedStoryGetDeckList,
        EventStorySection,
        EventStoryLeaderSelect,
        EventStoryInfo,
        EventStoryGetDeckList,
        EventStoryStart,
        EventStoryFinish,
        EventStoryAllFinish,
        /// <summary>
        /// Maps to "story/section", a path with none of the main, limited or event story prefixes.
        /// </summary>
        AllStorySection,
        /// <summary>
        /// Quest members map under "quest/", for example "quest/info", "quest/start" and
        /// "quest/finish". The two reward members use "receive_reward" and "receive_reward_all".
        /// </summary>
        QuestInfo,
        QuestMission,
        QuestPoint,
        QuestStart,
        QuestFinish,
        QuestRewardReceive,    // ミッションの報酬を回収する場合
        QuestRewardReceiveAll, // 同じクエストのミッションの報酬を一括回収する場合
        QuestGetDeckList,
        QuestPuzzleStart,
        QuestPuzzleFinish,
        QuestOpenPuzzleDialog,
        /// <summary>
        /// Maps to "quest/receive_tweet_reward", the same last segment used by the lottery and
        /// bingo tweet members.
        /// </summary>
        QuestTweet,
        /// <summary>
        /// The FriendApply names put the verb last, but their paths put it first: FriendApplySend
        /// is "friend/send_apply", and Approve, Cancel and Reject follow the same pattern, with
        /// "_all" added for the All forms. FriendReject maps to "friend/reject_friend".
        /// </summary>
        FriendInfo,
        SendFriendApplyInfo,
        ReceiveFriendApplyInfo,
        FriendApplySend,
        FriendApplyApprove,
        FriendApplyCancel,
        FriendApplyCancelAll,
        FriendApplyReject,
        FriendApplyRejectAll,
        FriendReject,
        FriendUserSearch,// フレンドユーザー検索
        PlayedTogetherInfo, // いっしょに対戦したことのあるユーザー情報
        /// <summary>
        /// Guild members map under "guild/". Some segments reorder the name: GuildSearch is
        /// "guild/search_guild", GuildJoinRequestReject is "guild/reject_join_request", and
        /// GuildJoinRequestAccept keeps its order as "guild/join_request_accept".
        /// </summary>
        GuildInfo,
        GuildCreate,
        GuildUpdate,
        GuildUpdateDescription,
        GuildEmblemList,
        GuildEmblemUpdate,
        GuildSearch,
        GuildOthersInfo,
        GuildJoin,
        GuildJoinRequestCancel,
        GuildJoinRequestList,
        GuildJoinRequestAccept,
        GuildJoinRequestReject,
        GuildInvite,
        GuildCancelInvite,
        GuildInviteUserList,
        GuildFriendList,
        /// <summary>
        /// Maps to "guild/invited_guild_list", and GuildRejectInvite below maps to
        /// "guild/reject_invite".
        /// </summary>
        GuildInvitedList, // 受け取った招待一覧
        GuildRejectInvite, // 受け取った招待を一件拒否
        GuildChangeRole,
        GuildLeave,
        GuildBreakup,
        GuildRemove,
        /// <summary>
        /// The seven GuildChat members use the separate "guild_chat/" prefix. They have the same
        /// actions as the GatheringChat members under "gathering_chat/": post, messages, add_deck,
        /// add_replay, deck_log, delete_deck and replay_detail.
        /// </summary>
        GuildChatPost,
        GuildChatAddDeck,
        GuildChatAddReplay,
        GuildChatMessages,
        GuildChatDeckLog,
        GuildChatDeleteDeck,
        GuildChatReplayDetail,
        InformationTop,
        /// <summary>
        /// Maps to "information/detail/1", the only path in the table that ends in a numeric
        /// segment.
        /// </summary>
        InformationDetail,
        /// <summary>
        /// MailTop and MailRead map under "gift/" ("gift/top", "gift/receive_gift"). Their Tutorial
        /// forms map under "tutorial/" ("tutorial/gift_top", "tutorial/gift_receive").
        /// </summary>
        MailTop,
        MailTopTutorial,
        MailRead,
        MailReadTutorial,
        /// <summary>
        /// The RankMatchFinish members map to "&lt;format&gt;_rank_battle/finish", where the format
        /// is rotation, unlimited or crossover.
        /// </summary>
        RankMatchFinishRotation,
        RankMatchFinishUnlimited,
        RankMatchFinishCrossover,
        /// <summary>
        /// FreeMatchSetParam has no ApiList entry, so an indexer lookup for it throws
        /// KeyNotFoundException.
        /// </summary>
        FreeMatchSetParam,
        /// <summary>
        /// The FreeMatchFinish members map to "&lt;format&gt;_free_battle/finish". The format
        /// prefixes are rotation, unlimited, pre_rotation, crossover, my_rotation and avatar.
        /// </summary>
        FreeMatchFinishRotation,
        FreeMatchFinishUnlimited,
        FreeMatchFinishPreRotation,
        FreeMatchFinishCrossover,
        FreeMatchFinishMyRotation,
        FreeMatchFinishAvatar,
        /// <summary>
        /// The RankBattleDoMatching members map to "&lt;format&gt;_rank_battle/do_matching".
        /// RankBattleFinishLoadRotation and RankBattleFinishLoadUnlimited map to ".../finish_load".
        /// </summary>
        RankBattleDoMatchingRotation,
        RankBattleDoMatchingUnlimited,
        RankBattleDoMatchingCrossover,
        RankBattleFinishLoadRotation,
        RankBattleFinishLoadUnlimited,
        /// <summary>
        /// One member serves every rank format: it maps to "rank_battle/force_finish" with no
        /// format prefix. FreeBattleForceFinish does the same with "free_battle/force_finish".
        /// </summary>
        RankBattleForceFinish,
        /// <summary>
        /// The FreeBattleDoMatching members map to "&lt;format&gt;_free_battle/do_matching" and use
        /// the six format prefixes of the FreeMatchFinish group. FreeBattleFinishLoad covers only
        /// rotation, unlimited and avatar.
        /// </summary>
        FreeBattleDoMatchingRotation,
        FreeBattleDoMatchingUnlimited,
        FreeBattleDoMatchingPreRotation,
        FreeBattleDoMatchingCrossover,
        FreeBattleDoMatchingMyRotation,
        FreeBattleDoMatchingAvatar,
        FreeBattleFinishLoadRotation,
        FreeBattleFinishLoadUnlimited,
        FreeBattleFinishLoadAvatar,
        FreeBattleForceFinish,
        /// <summary>
        /// Open room paths are split by prefix: the match flow (do_matching, finish_load, finish,
        /// force_finish, set_deck) uses "open_room_battle/", and room handling (create, enter,
        /// leave, close, kick) uses "open_room/". This member maps to "open_room_battle/finish".
        /// </summary>
        OpenRoomMatchFinish,
        OpenRoomBattleBattleDoMatching,
        OpenRoomBattleFinishLoad,
        OpenRoomBattleForceFinish,
        /// <summary>
        /// In paths, "2Pick" in a name becomes "two_pick". This member maps to
        /// "open_room_two_pick_battle/finish", and the next one maps to
        /// "open_room_two_pick_battle/do_matching".
        /// </summary>
        OpenRoom2PickMatchFinish,
        OpenRoomBattle2PickBattleDoMatching,
        EventRoomBattleBattleDoMatching, //open_room_offline_event_battle/do_matching。
        EventRoomBattleFinishLoad,
        /// <summary>
        /// Maps to "battle/get_recovery_params". BattleAbortRecovery maps to
        /// "battle/abort_recovery", and AbortSoloPlayRecovery maps to
        /// "npc_battle/abort_solo_play_recovery".
        /// </summary>
        BattleRecovery, // 途中復帰(マルチ含む)
        BattleAbortRecovery,
        AbortSoloPlayRecovery,        // NPC戦対戦途中復帰
        /// <summary>
        /// Maps to "open_room_offline_event_battle/finish", the battle prefix used by the event
        /// room's do_matching, finish_load and set_deck.
        /// </summary>
        EventRoomMatchFinish,
        /// <summary>
        /// The AI rank members map to "ai_&lt;format&gt;_rank_battle/start" and "/finish" for
        /// rotation and unlimited. The My Rotation pair has no implicit member here; it is added by
        /// the explicit tail members.
        /// </summary>
        AIRotationRankBattleStart,
        AIRotationRankBattleFinish,
        AIUnlimitedRankBattleStart,
        AIUnlimitedRankBattleFinish,
        /// <summary>
        /// Maps to "open_room/create_room". The room handling members that follow keep the
        /// "open_room/" prefix.
        /// </summary>
        OpenRoomBattleCreateRoom,//デッキいらない。
        OpenRoomBattleCloseRoom,//デッキいらない。
        OpenRoomBattleKickRoom,//デッキいらない。
        OpenRoomBattleForceKickRoom,//デッキいらない。
        /// <summary>
        /// Unlike its neighbours, this maps to "open_room_battle/set_deck" under the battle prefix.
        /// </summary>
        OpenRoomBattleSetDeck,//デッキいる。
        OpenRoomBattleEnterRoom,//デッキいる。
        OpenRoomBattleLeaveRoom,//デッキいらない。
        /// <summary>
        /// Maps to "open_room/watch_room", while OpenRoomDoWatch maps to "open_room/do_watch". Both
        /// watch paths exist side by side.
        /// </summary>
        OpenRoomBattleWatch,
        OpenRoomInitializeRoomBattle,//デッキいらない。
        /// <summary>
        /// Maps to "open_room/initialize_owner_room_relations".
        /// </summary>
        OpenRoomInitializeOwnerRoomRelations,   // 現在の参加ルームの情報を初期化する
        OpenRoomDoWatch,//デッキはいらない。
        /// <summary>
        /// Maps to "open_room/force_release_room". The event and gathering force-close members also
        /// end in "force_release_room".
        /// </summary>
        OpenRoomForceClose,//デッキはいらない。
        /// <summary>
        /// The EventRoom room members repeat the OpenRoom actions under "open_room_offline_event/",
        /// for example "open_room_offline_event/create_room". EventRoomBattleSetDeck is the
        /// exception and maps under "open_room_offline_event_battle/".
        /// </summary>
        EventRoomBattleCreateRoom,
        EventRoomBattleEnterRoom,
        EventRoomBattleSetDeck,
        EventRoomInitializeRoomBattle,
        EventRoomBattleLeaveRoom,
        EventRoomBattleCloseRoom,
        EventRoomBattleKickRoom,
        EventRoomBattleForceKickRoom,
        EventRoomForceClose,
        EventRoomBattleWatch,
        /// <summary>
        /// Maps to "open_room/get_recovery_params", the same last segment as BattleRecovery's
        /// "battle/get_recovery_params".
        /// </summary>
        OpenRoomGetRecoverParam,//ルームマッチの途中復帰パラメータを取得
		/// <summary>
		/// Maps to "open_room_hof_battle/do_matching", the prefix shared by the HOF deck members
		/// further down.
		/// </summary>
		OpenRoomBattleBattleDoMatchingHOF,//ホールオブフレーム
        /// <summary>
        /// RoomAbortRecovery maps to "open_room/abort_recovery", and RoomGetHashTag maps to
        /// "open_room/get_hash_tags".
        /// </summary>
        RoomAbortRecovery,  // ルーム対戦途中復帰
        RoomGetHashTag,     // Twitter用ハッシュタグ取得
        /// <summary>
        /// The four deck-building steps map to "open_room_two_pick_battle/reset_deck",
        /// "begin_create_deck", "select_class" and "select_card_set". A member named SelectCard
        /// still uses the "select_card_set" segment.
        /// </summary>
        OpenRoom2PickBattleDeckReset,//2PickDeckの情報を全てリセットします
        OpenRoom2PickBattleBeginCreateDeck,
        OpenRoom2PickBattleSelectClass,
        OpenRoom2PickBattleSelectCard,//2PickDeckのカードセットを選択する
        /// <summary>
        /// The Multi members map under "open_room_two_pick_multiple_battle/" with the same four
        /// deck-building segments, plus "do_matching" and "finish".
        /// </summary>
        OpenRoom2PickMultiBattleDeckReset,
        OpenRoom2PickMultiBattleBeginCreateDeck,
        OpenRoom2PickMultiBattleSelectClass,
        OpenRoom2PickMultiBattleSelectCard,
        OpenRoomBattle2PickMultiBattleDoMatching,
        OpenRoom2PickMultiBattleMatchFinish,
        /// <summary>
        /// Maps to "open_room_two_pick_multiple_battle/battle_result_list".
        /// </summary>
        OpenRoom2PickMultiBattleDeckList,//対戦結果一覧を取得する
        /// <summary>
        /// The Draft members map under "open_room_two_pick_backdraft_battle/". Only the Draft
        /// groups (plain, Cube and Chaos) have a FinishLoad member, which maps to
        /// ".../finish_load".
        /// </summary>
        OpenRoom2PickDraftBattleDeckReset,//2PickDeckの情報を全てリセットします
        OpenRoom2PickDraftBattleBeginCreateDeck,
        OpenRoom2PickDraftBattleSelectClass,
        OpenRoom2PickDraftBattleSelectCard,//2PickDeckのカードセットを選択する
        OpenRoomBattle2PickDraftBattleDoMatching,
        OpenRoom2PickDraftMatchFinish,
        OpenRoomBattle2PickDraftFinishLoad,
        /// <summary>
        /// The Cube members map under "open_room_two_pick_cube_battle/". Here the names use
        /// ResetDeck and SelectCardSet where the plain 2Pick group uses DeckReset and SelectCard,
        /// but the path segments are the same ("reset_deck", "select_card_set").
        /// </summary>
        OpenRoom2PickCubeBattleDoMatching,
        OpenRoom2PickCubeBattleFinish,
        OpenRoom2PickCubeBattleResetDeck, // 2PICKCUBEDECKの情報を全てリセット
        OpenRoom2PickCubeBattleBeginCreateDeck, // 2PICKCUBEクラス分選択
        OpenRoom2PickCubeBattleSelectClass, // 2PICKCUBEのエントリー情報
        OpenRoom2PickCubeBattleSelectCardSet, // 2PICKCUBEカードセット選択
        /// <summary>
        /// The Cube Multi members map under "open_room_two_pick_cube_multiple_battle/" with the
        /// same six segments as the Cube group.
        /// </summary>
        OpenRoom2PickCubeMultiBattleDoMatching,
        OpenRoom2PickCubeMultiBattleFinish,
        OpenRoom2PickCubeMultiBattleResetDeck,
        OpenRoom2PickCubeMultiBattleBeginCreateDeck,
        OpenRoom2PickCubeMultiBattleSelectClass,
        OpenRoom2PickCubeMultiBattleSelectCardSet,
        /// <summary>
        /// The Cube Draft members map under "open_room_two_pick_cube_backdraft_battle/" and follow
        /// the Draft naming (DeckReset, SelectCard), not the Cube naming.
        /// </summary>
        OpenRoom2PickCubeDraftBattleDeckReset,
        OpenRoom2PickCubeDraftBattleBeginCreateDeck,
        OpenRoom2PickCubeDraftBattleSelectClass,
        OpenRoom2PickCubeDraftBattleSelectCard,
        OpenRoomBattle2PickCubeDraftBattleDoMatching,
        OpenRoom2PickCubeDraftMatchFinish,
        OpenRoomBattle2PickCubeDraftFinishLoad, //　2PICKDRAFTCUBE終了ロード
        /// <summary>
        /// The Chaos members copy the Cube layout, with "chaos" in place of "cube":
        /// "open_room_two_pick_chaos_battle/", "..._chaos_multiple_battle/" and
        /// "..._chaos_backdraft_battle/".
        /// </summary>
        OpenRoom2PickChaosBattleDoMatching,
        OpenRoom2PickChaosBattleFinish,
        OpenRoom2PickChaosBattleResetDeck, // 2PICKChaosDECKの情報を全てリセット
        OpenRoom2PickChaosBattleBeginCreateDeck, // 2PICKChaosクラス分選択
        OpenRoom2PickChaosBattleSelectClass, // 2PICKChaosのエントリー情報
        OpenRoom2PickChaosBattleSelectCardSet, // 2PICKChaosカードセット選択
        /// <summary>
        /// Maps to "open_room_two_pick_chaos_multiple_battle/do_matching".
        /// </summary>
        OpenRoom2PickChaosMultiBattleDoMatching,
        OpenRoom2PickChaosMultiBattleFinish,
        OpenRoom2PickChaosMultiBattleResetDeck,
        OpenRoom2PickChaosMultiBattleBeginCreateDeck,
        OpenRoom2PickChaosMultiBattleSelectClass,
        OpenRoom2PickChaosMultiBattleSelectCardSet,
        /// <summary>
        /// Maps to "open_room_two_pick_chaos_backdraft_battle/reset_deck". The Draft naming
        /// continues through the Chaos FinishLoad member.
        /// </summary>
        OpenRoom2PickChaosDraftBattleDeckReset,
        OpenRoom2PickChaosDraftBattleBeginCreateDeck,
        OpenRoom2PickChaosDraftBattleSelectClass,
        OpenRoom2PickChaosDraftBattleSelectCard,
        OpenRoomBattle2PickChaosDraftBattleDoMatching,
        OpenRoom2PickChaosDraftMatchFinish,
        OpenRoomBattle2PickChaosDraftFinishLoad, //　2PICKDRAFTChaos終了ロード
        /// <summary>
        /// Maps to "deck/deck_entry" under the deck prefix, not under "open_room/".
        /// </summary>
        OpenRoomMultiDeckSet,//デッキを設定する
        /// <summary>
        /// Maps to "open_room/initialize_room_battle_history", and OpenRoomMultiGetHistory maps to
        /// "open_room/get_score".
        /// </summary>
        OpenRoomMultiResetHistory,//履歴を消去する
        OpenRoomMultiGetHistory,//履歴を取得する
        /// <summary>
        /// Maps to "offline_event/deck_entry". EventRoomMultiResetHistory maps to
        /// "open_room_offline_event/initialize_room_battle_history".
        /// </summary>
        EventRoomMultiDeckSet,//デッキを設定する
        EventRoomMultiResetHistory,//履歴を消去する
        /// <summary>
        /// EventRoomRetire has no ApiList entry, so an indexer lookup for it throws
        /// KeyNotFoundException.
        /// </summary>
        EventRoomRetire,//リタイア状態に移行する
        /// <summary>
        /// Maps to "open_room/ban_deck".
        /// </summary>
        OpenRoomMultiDeckBanDecideBan,//使用デッキBANを確定する
        /// <summary>
        /// The HOF deck members map under "open_room_hof_battle/" to "get_hof_deck_list",
        /// "set_deck" and "finish".
        /// </summary>
        OpenRoomGetDeckHof,//ルームマッチ用ホールオブフレームのデッキを取得
        OpenRoomSetDeckHof,//ルームマッチ用ホールオブフレームのデッキを設定
        OpenRoomMatchFinishHof,//ルームマッチ用ホールオブフレームの対戦終了
        /// <summary>
        /// The avatar room members map under "open_room_avatar_battle/" to "get_avatar_deck_list",
        /// "set_deck", "finish" and "do_matching".
        /// </summary>
        OpenRoomGetDeckAvatar,               // アバター戦用デッキ情報取得
        OpenRoomSetDeckAvatar,               // アバター戦用デッキ情報設定
        OpenRoomMatchFinishAvatar,           // アバター戦対戦終了
        OpenRoomBattleDoMatchingAvatar,      // アバター戦対戦開始
        /// <summary>
        /// The gathering battle members map under "gathering_room_battle/" ("set_deck",
        /// "do_matching", "finish"). The room handling members below use "gathering_room/".
        /// </summary>
        GatheringRoomBattleSetDeck,//ギャザデッキを設定する
        GatheringRoomBattleDoMatching,//ギャザ対戦を開始する。デッキがいる
        GatheringRoomBattleFinish,//ギャザ対戦を終了する 
        GatheringRoomCreateRoom,//デッキいらない。
        GatheringRoomEnterRoom,//デッキいる。
        GatheringRoomLeaveRoom,//デッキいらない。
        /// <summary>
        /// The ForTournament variants add "_for_tournament" to the matching path, for example
        /// "gathering_room/leave_room_for_tournament".
        /// </summary>
        GatheringRoomLeaveRoomForTournament,//大会用のルームデッキいらない。
        GatheringRoomCloseRoom,//デッキいらない。
        GatheringRoomEnterVacancyRoom,//デッキいる。
        GatheringRoomEnterRoomForTournament,//大会用のルームにデッキいる。
        GatheringRoomInitializeRoomBattle,//デッキいらない。
        /// <summary>
        /// Maps to "gathering_room/initialize_room_battle_history".
        /// </summary>
        GatheringRoomInitializeRoomBattleHistory,
        GatheringRoomKickRoom,//デッキいらない。
        GatheringRoomForceKickRoom,//デッキいらない。
        GatheringRoomForceKickRoomForTournament,//デッキいらない。
        GatheringRoomForceCloseRoom,//デッキはいらない。
        /// <summary>
        /// Maps to "gathering_room/get_score". The watch members map to "gathering_room/do_watch"
        /// and "gathering_room/watch_room".
        /// </summary>
        GatheringRoomGetHistory,//戦歴を取得する
        GatheringRoomDoWatch,
        GatheringRoomWatchRoom,
        GatheringRoomDeckEntry,//ギャザリングのデッキをエントリー先にいれる
        /// <summary>
        /// The Arena Two Pick lobby members map under "arena_two_pick/", and the battle members map
        /// under "arena_two_pick_battle/". ArenaTwoPickClassCharaChoose maps to
        /// "arena_two_pick/class_choose".
        /// </summary>
        ArenaTwoPickTop,
        ArenaTwoPickEntry,
        ArenaTwoPickClassCharaChoose,
        ArenaTwoPickCardChoose,
        ArenaTwoPickFinish,
        ArenaTwoPickRewardInfo,
        ArenaTwoPickRetire,
        ArenaTwoPickDoMatching,
        ArenaTwoPickFinishLoad,
        ArenaTwoPickFinishBattle,
        /// <summary>
        /// The Chaos and Cube arena groups have only "do_matching" and "finish", under
        /// "arena_two_pick_chaos_battle/" and "arena_two_pick_cube_battle/".
        /// </summary>
        ArenaTwoPickChaosDoMatching,
        ArenaTwoPickChaosFinishBattle,
        ArenaTwoPickCubeDoMatching,
        ArenaTwoPickCubeFinishBattle,
        /// <summary>
        /// The Sealed lobby members map under "arena_sealed/", and the battle members map under
        /// "arena_sealed_battle/". GetCardPackInfo maps to "pack_info", GetCardInfo to
        /// "get_card_list" and GetMaintCardList to "get_card_maintenance_list".
        /// </summary>
        ArenaSealedTop,
        ArenaSealedEntry,
        ArenaSealedSelectClass,
        ArenaSealedGetCardPackInfo,
        ArenaSealedGetCardInfo,
        ArenaSealedUpdateDeck,
        ArenaSealedGetMaintCardList,
        ArenaSealedRetire,
        ArenaSealedFinish,
        ArenaSealedSelectPhantomCard,
        ArenaSealedBattleDoMatching,
        ArenaSealedBattleFinish,
        /// <summary>
        /// Maps to "arena/get_challenge_info", and ChallangeRankingHistory maps to
        /// "arena/get_challenge_ranking_history".
        /// </summary>
        ChallangeHistory,       // CHALLENGE履歴取得
        ChallangeRankingHistory, // CHALLENGEランキング履歴取得
        /// <summary>
        /// The Colosseum lobby members map under "arena_colosseum/". ColosseumDetail maps to
        /// "event_info" and ColosseumEntryInfo to "get_fee_info". The battles use
        /// "colosseum_battle/" and "colosseum_rank_battle/".
        /// </summary>
        ColosseumTop,//コロシアム画面
        ColosseumEntry,//エントリーだけを行う。
        ColosseumEntryInfo,//エントリー料金の情報を取得する。
        ColosseumDeckEntry,//デッキ情報を参加登録する
        ColosseumDetail,//詳細を取得する
        ColosseumRetireNormalRound,//リーグ戦画面から帰るためにリタイアを行う
        ColosseumFinishAttachedReward,//最終勝利後報酬を受け取り参加を解除する
        /// <summary>
        /// The four TwoPick steps map to "arena_colosseum/get_candidate_classes", "class_choose",
        /// "get_candidate_cards" and "card_choose".
        /// </summary>
        ColosseumTwoPickClassInit,//2Pick用の候補クラスを取得する
        ColosseumTwoPickClassSet,
        ColosseumTwoPickCardGet,
        ColosseumTwoPickCardSet,
        ColosseumHOFDeckInfo,       // コロシアム用ホールオブフレームのデッキを取得
        ColosseumHOFDeckEntry,      // コロシアム用ホールオブフレームのデッキを設定
        ColosseumWindFallDeckInfo,  // コロシアム用ウィンドフォールのデッキを取得
        ColosseumWindFallDeckEntry, // コロシアム用ウィンドフォールのデッキを設定
        ColosseumAvatarDeckInfo,    // コロシアム用アバターのデッキを取得
        ColosseumAvatarDeckEntry,   // コロシアム用アバターのデッキを設定
        /// <summary>
        /// Maps to "colosseum_battle/do_matching". The RankMatch forms that follow use
        /// "colosseum_rank_battle/".
        /// </summary>
        ColosseumDoMatching,
        ColosseumBattleFinishLoad,
        ColosseumBattleFinish,
        ColosseumDoMatchingRankMatch,
        ColosseumBattleFinishLoadRankMatch,
        ColosseumBattleFinishRankMatch,
        /// <summary>
        /// PackInfo has implicit value 336 and maps to "pack/info". GetCrystalPackInfo at the end
        /// reuses 336, so it gets the same path. GetCrystalPackInfoNotGetFinishedRewardList is a
        /// separate member mapped to "pack/info_not_get_finished_reward_list".
        /// </summary>
        PackInfo,
        /// <summary>
        /// PackInfoTutorial and PackOpenTutorial map under "tutorial/" ("tutorial/pack_info",
        /// "tutorial/pack_open").
        /// </summary>
        PackInfoTutorial,
        PackOpen,
        PackOpenTutorial,
        /// <summary>
        /// Maps to "pack/get_leader_skin_owned_status".
        /// </summary>
        GetSelectSkinOwnedStatus,
        PackSetRotationStarterClass,
        /// <summary>
        /// The gacha point pair maps to "pack/get_gacha_point_rewards" and
        /// "pack/exchange_gacha_point".
        /// </summary>
        GachaPointInfo,
        GachaPointExchange,
        /// <summary>
        /// Maps to "build_deck/info". Buy and purchase count map to "build_deck/buy" and
        /// "build_deck/get_purchase_count".
        /// </summary>
        BuildDeckInfo,
        BuildDeckBuy,
        BuildDeckGetPurchaseCount,
        /// <summary>
        /// Maps to "leader_skin/products". SkinBuyMulti maps to "leader_skin/buy_set", and
        /// SkinBuyMultiReward maps to "leader_skin/buy_set_item".
        /// </summary>
        SkinInfo,
        SkinBuySingle,
        SkinBuyMulti,
        SkinBuyMultiReward,
        /// <summary>
        /// The sleeve members map under "sleeve/" ("info", "buy", "sleeve_list", "favorite").
        /// </summary>
        SleeveInfo,
        SleeveBuy,
        SleeveList,
        SleeveFavorite,
        ItemPurchaseInfo,   // スキン、スリーブ、ブーストパック購入
        ItemPurchaseBuy,
        /// <summary>
        /// Maps to "spot_card_exchange/top", and SpotCardExchange maps to
        /// "spot_card_exchange/exchange".
        /// </summary>
        SpotCardInfo,       // スポットカード交換
        SpotCardExchange,
        /// <summary>
        /// Maps to "mission/info". The other mission members map to "mission/receive_reward",
        /// "retire", "buy_additional_right" and "change_receive_setting".
        /// </summary>
        MissionInfo,                // ミッション取得
        MissionReceiveReward,       // 報酬の受け取り
        MissionRetire,              // ミッションリタイア
        MissionBuyAdditionalRight,  // ミッション追加分購入
        MissionChangeReceiveSetting,// 報酬受け取り方法変更
        BeginnerMissionInfo, // 初心者向けミッション一覧
        BeginnerMissionSendApply, // 初心者向けミッション申請
        AchievementReceiveReward, // 実績の報酬受け取り

        /// <summary>
        /// NameUpdate maps to "account/update_name", and RegionCodeUpdate maps to
        /// "account/update_region_code".
        /// </summary>
        NameUpdate,
        RegionCodeUpdate,
        /// <summary>
        /// Maps to "profile/update_official_mark_display".
        /// </summary>
        OfficialMarkDisplay,
        /// <summary>
        /// Maps to "config/update". ArenaConfigUpdate maps to "config/update_challenge_config". The
        /// preferred flags map to "config/update_foil_preferred" and
        /// "config/update_prize_preferred".
        /// </summary>
        ConfigUpdate,
        ArenaConfigUpdate,
        ConfigUpdateFoilPreferred,
        ConfigUpdatePrizePreferred,
        /// <summary>
        /// Most Debug members map under "debug/", and this one maps to "debug/memcache_flush".
        /// </summary>
        DebugCacheClear,
        DebugPlusRupy,
        DebugPlusFrupy,
        DebugResetRupy,
        DebugResetFrupy,
        DebugUpdateCard,
        DebugUpdateCard1,
        DebugUpdateCard2,
        DebugResetCard,
        DebugResetSleeve,
        DebugReleaseClassChara,
        /// <summary>
        /// This member and DebugTutorialUpdate do not use the "debug/" prefix: they map to
        /// "rank_match/add_battle_point" and "tutorial/debug_update". A filter on the "debug/" path
        /// prefix would miss both.
        /// </summary>
        DebugAddBattlePoint,
        DebugTutorialUpdate,
        /// <summary>
        /// PaymentItemList, PaymentStart, PaymentCancel, PaymentFinish and BirthUpdate have no
        /// ApiList entries, so indexer lookups for them throw KeyNotFoundException.
        /// </summary>
        PaymentItemList,
        PaymentStart,
        PaymentCancel,
        PaymentFinish,
        BirthUpdate,
        /// <summary>
        /// Emblem and Degree follow the same pattern: "emblem/emblem_list", "emblem/update_emblem"
        /// and "emblem/favorite", and "degree/degree_list", "degree/update_degree" and
        /// "degree/favorite".
        /// </summary>
        EmblemInfo,     // エンブレム情報取得
        EmblemUpdate,   // エンブレム変更の場合
        EmblemFavorite, // エンブレムお気に入り変更の場合
        DegreeInfo,     // 称号情報取得
        DegreeUpdate,   // 称号変更の場合
        DegreeFavorite, // 称号お気に入り変更の場合
        /// <summary>
        /// Maps to "leader_skin/ids", and LeaderSkinUpdate maps to "leader_skin/set". Both share
        /// the prefix used by SkinInfo.
        /// </summary>
        LeaderSkinInfo,
        LeaderSkinUpdate,
        /// <summary>
        /// Maps to "ranking/get_viewable_ranking_period_list".
        /// </summary>
        RankingPeriodList,               // ランキングの集計期間
        /// <summary>
        /// The class-win rankings map to "ranking/rank_match_class_win_&lt;format&gt;_info", and
        /// the master rankings below map to "ranking/master_point_&lt;format&gt;_info", for
        /// rotation, unlimited and crossover.
        /// </summary>
        RankingRankMatchClassInfoRotation,   // 職人戦ランキング情報 ローテ
        RankingRankMatchClassInfoUnlimited,  // 職人戦ランキング情報 アンリミ
        RankingRankMatchClassInfoCrossover,  // 職人戦ランキング情報 クロスオーバー
        RankingMasterInfoRotation,           // マスターランキング ローテ
        RankingMasterInfoUnlimited,          // マスターランキング アンリミ
        RankingMasterInfoCrossover,          // マスターランキング クロスオーバー
        /// <summary>
        /// Maps to "ranking/two_pick_win_info", and RankingSealedInfo maps to
        /// "ranking/sealed_all_win_info".
        /// </summary>
        RankingTwoPickInfo,              // ２つピックランキング情報
        RankingSealedInfo,              // シールドランキング情報
        /// <summary>
        /// Maps to "ranking/my_master_point_histories". The crossover version maps to
        /// "crossover/my_master_point_histories".
        /// </summary>
        RankingMasterMyHistories,           // マスターランキングの自身の増減情報
        ItemAcquireHistoryInfo,            // アイテム獲得履歴取得
        /// <summary>
        /// The Practice members map under "practice/". The PracticePuzzle members map under
        /// "basic_puzzle/", and PracticePuzzleList maps to "basic_puzzle/open_puzzle_dialog".
        /// </summary>
        PracticeInfo,
        PracticeStart,
        PracticeFinish,
        PracticePuzzleList,
        PracticePuzzleInfo,
        PracticePuzzleBattleStart,
        PracticePuzzleBattleFinish,
        PracticePuzzleMissionList,
        /// <summary>
        /// Maps to "config/update_country_code".
        /// </summary>
        CountryCodeSet,
        /// <summary>
        /// All three log members map under "rank_battle/": "add_all_client_log", "add_client_log"
        /// and "add_last_turn_log".
        /// </summary>
        SendAllTraceLog,// 全クライアントログ送信
        SendTraceLog,// クライアントログ送信
        SendLastTraceLog,// 最終ターンログ送信
        /// <summary>
        /// GenerateDeckCode maps to "deck_code?format=msgpack", and GetDeckInfoFromDeckCode maps to
        /// "deck?format=msgpack". Both already carry a query string, so any further parameter must
        /// be joined with "&amp;".
        /// </summary>
        GenerateDeckCode,
        GetDeckInfoFromDeckCode,
        /// <summary>
        /// Its path "deck_image?lang={0}&amp;format=msgpack" holds a composite-format placeholder.
        /// string.Format(ApiList[Type.GenerateDeckImage], "en") gives
        /// "deck_image?lang=en&amp;format=msgpack", while the raw value still contains the literal
        /// braces.
        /// </summary>
        GenerateDeckImage,
        /// <summary>
        /// Maps to the plain path "deck/image", with no placeholder or query string.
        /// </summary>
        GenerateDeckImageMaintenance,
        /// <summary>
        /// The Invite members map under "friend_battle/" ("friend_list", "invite",
        /// "invitation_list", "cancel", "accept"). InviteConfigUpdate maps to
        /// "config/update_config".
        /// </summary>
        InviteGetFriendList, // 遊びに誘うの一覧
        InviteFriend,
        InviteGetList,
        InviteCancel,
        InviteAccept,
        InviteConfigUpdate, // 表示設定変更
        /// <summary>
        /// Maps to "replay/info", and ReplayDetail maps to "replay/detail".
        /// </summary>
        ReplayInfo,         // リプレイ一覧
        ReplayDetail,       // リプレイ詳細
        /// <summary>
        /// Maps to "profile/get_grand_master_data". MasterResetMonth maps to
        /// "rank_battle/get_latest_master_point".
        /// </summary>
        GrandMaster,        // チャレンジのGrandMaster情報
        MasterResetMonth,    // 前回マスター獲得可能月
        /// <summary>
        /// Maps to "report/battle_report". Vote and VoteData map to "vote/execute" and "vote/info".
        /// </summary>
        BattleReport,       // バトルレポート送信
        Vote, // 投票する
        VoteData, // 投票情報を取得する

        /// <summary>
        /// AcceptAgreement and CheckSpecialTitle map under "check/". ClientCacheClear maps to
        /// "npc_battle/client_cache_clear", and DeleteUserData maps to "account/delete_user_data".
        /// </summary>
        AcceptAgreement,
        CheckSpecialTitle,
        ClientCacheClear,
        DeleteUserData,
        /// <summary>
        /// The lottery members map under "lottery/". LotteryReceive maps to "lottery/Receive", the
        /// only path in the table that contains an uppercase letter.
        /// </summary>
        LotteryInfo,                // 抽選情報を取得
        LotteryReceive,             // 抽選報酬を受領
        LotteryReceiveDoubleChance, // 抽選報酬のダブルチャンスを受領
        LotteryReceiveBigChance,    // 抽選報酬のビッグチャンスを受領
        LotteryReceiveTweetData,    // 抽選報酬のツイート情報を受領
        /// <summary>
        /// GatheringGetInfo maps to "gathering/search", GatheringSelfInfo to "gathering/info" and
        /// GatheringEntry to "gathering/join". The alias GatheringGetSelf shares
        /// GatheringSelfInfo's value, 451, and so its path.
        /// </summary>
        GatheringCreate,
        GatheringGetInfo,
        GatheringSelfInfo,
        GatheringEntry,
        GatheringLeave,
        /// <summary>
        /// GatheringInvite maps to "gathering/send_invite". GatheringInviteUserList maps to
        /// "gathering/send_invite_list", and GatheringGetReceiveInvite maps to
        /// "gathering/receive_invite_list".
        /// </summary>
        GatheringInvite,
        GatheringInviteCancel,
        GatheringInviteReject,
        GatheringFriendList,
        GatheringInviteUserList,
        /// <summary>
        /// Maps to "gathering/confirm_deck_list". The deck edit members map to
        /// "gathering/update_deck_name", "update_deck_sleeve" and the two leader skin segments.
        /// </summary>
        GatheringConfirmDeckList,
        GatheringDeckList,
        GatheringUpdateDeckName,
        GatheringUpdateDeckSleeve,
        GatheringUpdateDeckLeaderSkin,
        GatheringUpdateDeckRandomLeaderSkin,
        GatheringInterrupt,
        GatheringGetReceiveInvite,
        GatheringRanking,
        /// <summary>
        /// Maps to "gathering/kick_member". GatheringInfoDependJoin maps to "gathering/refresh".
        /// </summary>
        GatheringKick,
        GatheringUpdateDescription,
        GatheringInfoDependJoin,
        GatheringTournamentInfo,//大会情報
        /// <summary>
        /// The GatheringChat members map under "gathering_chat/" and use the same seven segments as
        /// the guild chat members.
        /// </summary>
        GatheringChatPost,//チャット
        GatheringChatMessages,
        GatheringChatAddDeck,
        GatheringChatAddReplay,
        GatheringChatReplayDetail,
        GatheringChatDeckLog,
        GatheringChatDeleteDeck,
        /// <summary>
        /// The battle pass members map to "battle_pass/info", "battle_pass/item_list" and
        /// "battle_pass/buy".
        /// </summary>
        BattlePassInfo,
        BattlePassItemList,
        BattlePassBuy,
        /// <summary>
        /// Maps to "adjust/update_adjust_config".
        /// </summary>
        AdjustSettingUpdate,
        /// <summary>
        /// The WindFall room members map under "open_room_windfall_battle/"
        /// ("get_windfall_deck_list", "set_deck", "finish", "do_matching"), in the same shape as
        /// the HOF and avatar groups.
        /// </summary>
        OpenRoomGetDeckWindFall,//ルームマッチ用ウィンドフォールのデッキを取得
        OpenRoomSetDeckWindFall,//ルームマッチ用ウィンドフォールのデッキを設定
        OpenRoomMatchFinishWindFall,//ルームマッチ用ウィンドフォールの対戦終了
        OpenRoomBattleBattleDoMatchingWindFall,//ルームマッチ用ウィンドフォール対戦

        /// <summary>
        /// The Competition lobby members map under "arena_competition/", and the battles map under
        /// "competition_battle/" and "competition_rank_battle/". CompetitionCheckPeriod maps to
        /// "check_schedule", and CompetitionSetCurrentDeck maps to "set_current_deck_no".
        /// </summary>
        CompetitionLobbyInfo,
        CompetitionRetire,
        CompetitionFinish,
        CompetitionBattleDoMatching,
        CompetitionBattleDoMatchingRankMatch,
        CompetitionBattleFinish,
        CompetitionBattleFinishRankMatch,
        CompetitionEntry,
        CompetitionRegisterDeck,
        CompetitionCheckPeriod,
        CompetitionJoin,
        CompetitionPermanentEntry,
        CompetitionClassChoose,
        CompetitionCardChoose,
        CompetitionSetCurrentDeck,

        /// <summary>
        /// Maps to "bingo/info". BingoDraw maps to "bingo/draw", and the tweet member maps to
        /// "bingo/receive_tweet_reward".
        /// </summary>
        BingoInfo,              // ビンゴ情報
        BingoDraw,              // ビンゴを引く
        BingoReceiveTweetData,  // ツイート報酬受取

        /// <summary>
        /// Crossover lobby members map under "crossover/", for example "crossover/info" and
        /// "crossover/get_grand_master_data".
        /// </summary>
        CrossoverInfo,                         // クロスオーバー情報の取得
        CrossoverReceiveRankReward,            // 個別の順位報酬
        CrossoverReceiveAllRankRewards,        // すべての順位報酬
        CrossoverRankingMasterMyHistories,     // マスターランキングの自身の増減情報
        CrossoverGrandMaster,                  // チャレンジのグランドマスター

        /// <summary>
        /// The neutral vote pair maps to "card_vote/info" and "card_vote/vote". The leader pair
        /// maps to "leader_skin_vote/info" and "leader_skin_vote/vote".
        /// </summary>
        NeutralPopularityVoteInfo,      // 中立の投票データ取得
        NeutralPopularityVoteExecute,   // 中立の投票データ更新  
        LeaderPopularityVoteInfo,       // リーダーの投票データ取得
        LeaderPopularityVoteExecute,    // リーダーの投票データ更新

        /// <summary>
        /// Maps to "account_delete_reservation/reserve", and the cancel member maps to
        /// "account_delete_reservation/cancel".
        /// </summary>
        AccountDeleteReserve, // アカウント削除の予約を行う
        AccountDeleteCancel,  // アカウント削除予約をキャンセルする

        /// <summary>
        /// The BossRush members map under "bossrush/", and the lobby uses "bossrush/base". The
        /// hidden battle pair maps to "start_hidden_boss_battle" and "finish_hidden_boss_battle".
        /// BossRushLoseFinish maps to "lose_finish_challange", and BossRushClearDeckList maps to
        /// "clear_deck_info".
        /// </summary>
        BossRushLobbyInfo,
        BossRushRegisterDeck,
        BossRushSetAbility,
        BossRushReceiveReward,
        BossRushRetire,
        BossRushStart,
        BossRushHiddenBattleStart,
        BossRushFinish,
        BossRushHiddenBattleFinish,
        BossRushLoseFinish,
        BossRushClearDeckList,

        /// <summary>
        /// Maps to "upgrade_treasure_box_campaign/receive_upgrade_treasure_box".
        /// TreasureOpenSpecialTreasureBox maps to "treasure/open_special_treasure".
        /// </summary>
        ReceiveUpgradeTreasureBox,      // アップグレードプレゼント受取
        TreasureOpenSpecialTreasureBox, // スペシャルプレゼントを開ける（スペシャルプレゼント◆アップグレード交換時に使用している）
        /// <summary>
        /// Maps to "free_card_pack_box_campaign/finish".
        /// </summary>
        FreeCardPackBoxFinish,          // 無料カードパック召喚終了

        /// <summary>
        /// Maps to "red_ether_campaign/info".
        /// </summary>
        RedEtherCampaignLobby,      // レッドエーテルキャンペーンの情報
 
        /// <summary>
        /// The three transition members map under "account/" to
        /// "get_account_transition_status_with_two", "publish_account_transition_code_with_two" and
        /// "delete_account_transition_code_with_two".
        /// </summary>
        TransitionInfo,             // 引き継ぎ予約の取得
        TransitionPublish,          // 引き継ぎ予約の発行
        TransitionDelete,           // 引き継ぎ予約の削除

        /// <summary>
        /// Last implicitly numbered member, with value 534, mapped to
        /// "check/check_time_slip_card_master_hash". A new implicit member must go above this line.
        /// Placed just below it, the new member would take 535, the same value as
        /// AIBattleStartMyRotation, and adding both to ApiList would make the initializer throw.
        /// </summary>
        CheckTimeSlipRotationPeriod,// タイムスリップカードマスターハッシュの存在確認(ローテーション期間)

        // Names the tasks use for the requests above, and the My Rotation and pack-list variants.
        AIBattleStart = AIRotationRankBattleStart,
        /// <summary>
        /// Equals AIRotationRankBattleFinish (166), so a lookup returns
        /// "ai_rotation_rank_battle/finish".
        /// </summary>
        RankMatchFinishAIRotation = AIRotationRankBattleFinish,
        /// <summary>
        /// Equals GatheringSelfInfo (451), so a lookup returns "gathering/info".
        /// </summary>
        GatheringGetSelf = GatheringSelfInfo,
        /// <summary>
        /// Equals MailTopTutorial (124), so a lookup returns "tutorial/gift_top".
        /// </summary>
        GetTutorialMail = MailTopTutorial,
        /// <summary>
        /// Equals PackInfo (336), so a lookup returns "pack/info".
        /// </summary>
        GetCrystalPackInfo = PackInfo,
        /// <summary>
        /// Starts new values after every implicit member: 534 + 1 = 535, mapped to
        /// "ai_my_rotation_rank_battle/start". The three members after it count on implicitly from
        /// here, to 536, 537 and 538.
        /// </summary>
        AIBattleStartMyRotation = CheckTimeSlipRotationPeriod + 1,
        /// <summary>
        /// Value 536, mapped to "ai_my_rotation_rank_battle/finish".
        /// </summary>
        RankMatchFinishAIMyRotation,
        /// <summary>
        /// Value 537, mapped to "gathering/info_without_gathering", a separate request from the
        /// "gathering/info" shared by GatheringSelfInfo and GatheringGetSelf.
        /// </summary>
        GatheringGetSelfWithoutInfo,
        /// <summary>
        /// Value 538 and the highest in the enum, mapped to
        /// "pack/info_not_get_finished_reward_list". A member appended after it takes 539 and does
        /// not collide with any existing value.
        /// </summary>
        GetCrystalPackInfoNotGetFinishedRewardList,
    }

    // ---------------------------------
    // Typeに対応するAPIリストです。
    // ---------------------------------
    public static Dictionary<Type, string> ApiList = new Dictionary<Type, string>()
    {
        {Type.Load, "load/index"},
        {Type.GetCardMaster, "immutable_data/card_master"},
        {Type.Mypage, "mypage/index"},
        {Type.MypageFinishBattle, "mypage/finish_battle"},
        {Type.MypageRefresh, "mypage/refresh"},
        {Type.MyPageCodeInput, "campaign/regist_serial_code"},
        {Type.MyPageSettingUpdate, "user_mypage/update"},
        {Type.SpecialCrystalInfo, "mypage/get_special_crystal_info"},
        {Type.Profile, "profile/index"},
        {Type.TutorialUpdate, "tutorial/update"},
        {Type.TutorialUpdateAction, "tutorial/update_action"},
        {Type.DownloadStart, "download_time/start"},
        {Type.DownloadFinish, "download_time/end"},
        {Type.CardDestruct, "card/destruct"},
        {Type.CardCreate, "card/create"},
        {Type.PremiumCardConversion, "card/create_foil_card"},
        {Type.CardProtect, "card/protect"},
        {Type.DeckInfo, "deck/info"},
        {Type.OpenRoomDeckInfo, "open_room/deck_list"},
        {Type.DeckMyList, "deck/my_list"},
        {Type.DeckUpdate, "deck/update"},
        {Type.DeckNameUpdate, "deck/update_name"},
        {Type.DeckSet, "deck/set_deck_redis"},
        {Type.EmptyDeckInfo, "deck/get_empty_deck_number"},
        {Type.DeckOrder, "deck/update_order"},
        {Type.DeckUpdateSleeve, "deck/update_sleeve"},
        {Type.DeckLeaderSkinUpdate, "deck/update_leader_skin"},
        {Type.DeckRandomLeaderSkinUpdate, "deck/update_random_leader_skin"},
        {Type.DeckIntroduction, "introduce_deck/info"},
        {Type.IntroduceDeckSeries, "introduce_deck/series_list"},
        {Type.DeckDelete, "deck/delete_deck_list"},
        {Type.PracticeDeckInfo, "practice/deck_list"},
        {Type.DeckAutoCreate, "auto_deck/create"},
        {Type.DeckInfoConvention, "offline_event/deck_info"},
        {Type.DeckUpdateConvention, "offline_event/deck_update"},
        {Type.DeckNameUpdateConvention, "offline_event/update_deck_name"},
        {Type.DeckUpdateSleeveConvention, "offline_event/update_sleeve"},
        {Type.DeckLeaderSkinUpdateConvention, "offline_event/update_leader_skin"},
        {Type.DeckRandomLeaderSkinUpdateConvention, "offline_event/update_random_leader_skin"},
        {Type.ConventionInfo, "offline_event/info"},
        {Type.ConventionRoomGetHistory, "open_room_offline_event/get_score"},
        {Type.ConventionDeckOrder, "offline_event/update_order"},
        {Type.ConventionDeckDelete, "offline_event/delete_deck_list"},
        {Type.ConventionDoWatch, "open_room_offline_event/do_watch"},
        {Type.MainStoryInfo, "main_story/info"},
        {Type.MainStoryStart, "main_story/start"},
        {Type.MainStoryFinish, "main_story/finish"},
        {Type.MainStoryAllFinish, "main_story/all_finish"},
        {Type.MainStorySection, "main_story/section"},
        {Type.MainStoryLeaderSelect, "main_story/leader_select"},
        {Type.MainStoryGetDeckList, "main_story/get_deck_list"},
        {Type.LimitedStoryInfo, "limited_story/info"},
        {Type.LimitedStoryStart, "limited_story/start"},
        {Type.LimitedStoryFinish, "limited_story/finish"},
        {Type.LimitedStoryAllFinish, "limited_story/all_finish"},
        {Type.LimitedStorySection, "limited_story/section"},
        {Type.LimitedStoryLeaderSelect, "limited_story/leader_select"},
        {Type.EventStorySection, "event_story/section"},
        {Type.EventStoryLeaderSelect, "event_story/leader_select"},
        {Type.EventStoryInfo, "event_story/info"},
        {Type.EventStoryGetDeckList, "event_story/get_deck_list"},
        {Type.EventStoryStart, "event_story/start"},
        {Type.EventStoryFinish, "event_story/finish"},
        {Type.EventStoryAllFinish, "event_story/all_finish"},
        {Type.AllStorySection, "story/section"},
        {Type.QuestInfo, "quest/info"},
        {Type.QuestMission, "quest/mission"},
        {Type.QuestPoint, "quest/point"},
        {Type.QuestStart, "quest/start"},
        {Type.QuestFinish, "quest/finish"},
        {Type.QuestRewardReceive, "quest/receive_reward"},
        {Type.QuestRewardReceiveAll, "quest/receive_reward_all"},
        {Type.QuestGetDeckList, "quest/get_deck_list"},
        {Type.QuestPuzzleStart, "quest/puzzle_start"},
        {Type.QuestPuzzleFinish, "quest/puzzle_finish"},
        {Type.QuestOpenPuzzleDialog, "quest/open_puzzle_dialog"},
        {Type.QuestTweet, "quest/receive_tweet_reward"},
        {Type.FriendInfo, "friend/info"},
        {Type.SendFriendApplyInfo, "friend/send_apply_info"},
        {Type.ReceiveFriendApplyInfo, "friend/receive_apply_info"},
        {Type.FriendApplySend, "friend/send_apply"},
        {Type.FriendApplyApprove, "friend/approve_apply"},
        {Type.FriendApplyCancel, "friend/cancel_apply"},
        {Type.FriendApplyCancelAll, "friend/cancel_apply_all"},
        {Type.FriendApplyReject, "friend/reject_apply"},
        {Type.FriendApplyRejectAll, "friend/reject_apply_all"},
        {Type.FriendReject, "friend/reject_friend"},
        {Type.FriendUserSearch, "friend/search_user"},
        {Type.PlayedTogetherInfo, "friend/played_together_info"},
        {Type.GuildInfo, "guild/info"},
        {Type.GuildCreate, "guild/create"},
        {Type.GuildUpdate, "guild/update"},
        {Type.GuildUpdateDescription, "guild/update_description"},
        {Type.GuildEmblemList, "guild/emblem_list"},
        {Type.GuildEmblemUpdate, "guild/update_emblem"},
        {Type.GuildSearch, "guild/search_guild"},
        {Type.GuildOthersInfo, "guild/others_info"},
        {Type.GuildJoin, "guild/join"},
        {Type.GuildJoinRequestCancel, "guild/cancel_join_request"},
        {Type.GuildJoinRequestList, "guild/join_request_list"},
        {Type.GuildJoinRequestAccept, "guild/join_request_accept"},
        {Type.GuildJoinRequestReject, "guild/reject_join_request"},
        {Type.GuildInvite, "guild/invite"},
        {Type.GuildCancelInvite, "guild/cancel_invite"},
        {Type.GuildInviteUserList, "guild/invite_user_list"},
        {Type.GuildFriendList, "guild/friend_list"},
        {Type.GuildInvitedList, "guild/invited_guild_list"},
        {Type.GuildRejectInvite, "guild/reject_invite"},
        {Type.GuildChangeRole, "guild/change_role"},
        {Type.GuildLeave, "guild/leave"},
        {Type.GuildBreakup, "guild/breakup"},
        {Type.GuildRemove, "guild/remove"},
        {Type.GuildChatPost, "guild_chat/post"},
        {Type.GuildChatAddDeck, "guild_chat/add_deck"},
        {Type.GuildChatAddReplay, "guild_chat/add_replay"},
        {Type.GuildChatMessages, "guild_chat/messages"},
        {Type.GuildChatDeckLog, "guild_chat/deck_log"},
        {Type.GuildChatDeleteDeck, "guild_chat/delete_deck"},
        {Type.GuildChatReplayDetail, "guild_chat/replay_detail"},
        {Type.InformationTop, "information/top"},
        {Type.InformationDetail, "information/detail/1"},
        {Type.MailTop, "gift/top"},
        {Type.MailTopTutorial, "tutorial/gift_top"},
        {Type.MailRead, "gift/receive_gift"},
        {Type.MailReadTutorial, "tutorial/gift_receive"},
        {Type.BattleRecovery, "battle/get_recovery_params"},
        {Type.BattleAbortRecovery, "battle/abort_recovery"},
        {Type.AbortSoloPlayRecovery, "npc_battle/abort_solo_play_recovery"},
        {Type.RankMatchFinishRotation, "rotation_rank_battle/finish"},
        {Type.RankMatchFinishUnlimited, "unlimited_rank_battle/finish"},
        {Type.RankMatchFinishCrossover, "crossover_rank_battle/finish"},
        {Type.RankBattleDoMatchingRotation, "rotation_rank_battle/do_matching"},
        {Type.RankBattleDoMatchingUnlimited, "unlimited_rank_battle/do_matching"},
        {Type.RankBattleDoMatchingCrossover, "crossover_rank_battle/do_matching"},
        {Type.RankBattleFinishLoadRotation, "rotation_rank_battle/finish_load"},
        {Type.RankBattleFinishLoadUnlimited, "unlimited_rank_battle/finish_load"},
        {Type.RankBattleForceFinish, "rank_battle/force_finish"},
        {Type.FreeBattleDoMatchingRotation, "rotation_free_battle/do_matching"},
        {Type.FreeBattleDoMatchingUnlimited, "unlimited_free_battle/do_matching"},
        {Type.FreeBattleDoMatchingPreRotation, "pre_rotation_free_battle/do_matching"},
        {Type.FreeBattleDoMatchingCrossover, "crossover_free_battle/do_matching"},
        {Type.FreeBattleDoMatchingMyRotation, "my_rotation_free_battle/do_matching"},
        {Type.FreeBattleDoMatchingAvatar, "avatar_free_battle/do_matching"},
        {Type.FreeBattleFinishLoadRotation, "rotation_free_battle/finish_load"},
        {Type.FreeBattleFinishLoadUnlimited, "unlimited_free_battle/finish_load"},
        {Type.FreeBattleFinishLoadAvatar, "avatar_free_battle/finish_load"},
        {Type.FreeMatchFinishRotation, "rotation_free_battle/finish"},
        {Type.FreeMatchFinishCrossover, "crossover_free_battle/finish"},
        {Type.FreeMatchFinishMyRotation, "my_rotation_free_battle/finish"},
        {Type.FreeMatchFinishAvatar, "avatar_free_battle/finish"},
        {Type.FreeMatchFinishUnlimited, "unlimited_free_battle/finish"},
        {Type.FreeMatchFinishPreRotation, "pre_rotation_free_battle/finish"},
        {Type.FreeBattleForceFinish, "free_battle/force_finish"},
        {Type.OpenRoomBattleBattleDoMatching, "open_room_battle/do_matching"},
		{Type.OpenRoomBattleBattleDoMatchingHOF, "open_room_hof_battle/do_matching"},
        {Type.OpenRoomBattleFinishLoad, "open_room_battle/finish_load"},
        {Type.OpenRoomMatchFinish, "open_room_battle/finish"},
        {Type.OpenRoomBattleForceFinish, "open_room_battle/force_finish"},
        {Type.EventRoomMatchFinish, "open_room_offline_event_battle/finish"},
        {Type.OpenRoomBattle2PickBattleDoMatching, "open_room_two_pick_battle/do_matching"},
        {Type.OpenRoom2PickMatchFinish, "open_room_two_pick_battle/finish"},
        {Type.EventRoomBattleBattleDoMatching, "open_room_offline_event_battle/do_matching"},
        {Type.EventRoomBattleFinishLoad, "open_room_offline_event_battle/finish_load"},
        {Type.AIRotationRankBattleStart, "ai_rotation_rank_battle/start"},
        {Type.AIRotationRankBattleFinish, "ai_rotation_rank_battle/finish"},
        {Type.AIUnlimitedRankBattleStart, "ai_unlimited_rank_battle/start"},
        {Type.AIUnlimitedRankBattleFinish, "ai_unlimited_rank_battle/finish"},
        {Type.OpenRoomBattleCreateRoom, "open_room/create_room"},
        {Type.OpenRoomBattleCloseRoom, "open_room/close_room"},
        {Type.OpenRoomBattleKickRoom, "open_room/kick_room"},
        {Type.OpenRoomBattleForceKickRoom, "open_room/force_kick_room"},
        {Type.OpenRoomBattleSetDeck, "open_room_battle/set_deck"},
        {Type.OpenRoomBattleEnterRoom, "open_room/enter_room"},
        {Type.OpenRoomBattleLeaveRoom, "open_room/leave_room"},
        {Type.OpenRoomBattleWatch, "open_room/watch_room"},
        {Type.OpenRoomInitializeRoomBattle, "open_room/initialize_room_battle"},
        {Type.OpenRoomDoWatch, "open_room/do_watch"},
        {Type.OpenRoomForceClose, "open_room/force_release_room"},
        {Type.OpenRoomGetRecoverParam, "open_room/get_recovery_params"},
        {Type.RoomAbortRecovery, "open_room/abort_recovery"},
        {Type.RoomGetHashTag, "open_room/get_hash_tags"},
        {Type.EventRoomBattleCreateRoom, "open_room_offline_event/create_room"},
        {Type.EventRoomBattleEnterRoom, "open_room_offline_event/enter_room"},
        {Type.EventRoomBattleSetDeck, "open_room_offline_event_battle/set_deck"},
        {Type.EventRoomInitializeRoomBattle, "open_room_offline_event/initialize_room_battle"},
        {Type.EventRoomBattleLeaveRoom, "open_room_offline_event/leave_room"},
        {Type.EventRoomBattleCloseRoom, "open_room_offline_event/close_room"},
        {Type.EventRoomBattleKickRoom, "open_room_offline_event/kick_room"},
        {Type.EventRoomBattleForceKickRoom, "open_room_offline_event/force_kick_room"},
        {Type.EventRoomForceClose, "open_room_offline_event/force_release_room"},
        {Type.EventRoomBattleWatch, "open_room_offline_event/watch_room"},
        {Type.OpenRoom2PickBattleDeckReset, "open_room_two_pick_battle/reset_deck"},
        {Type.OpenRoom2PickBattleBeginCreateDeck, "open_room_two_pick_battle/begin_create_deck"},
        {Type.OpenRoom2PickBattleSelectClass, "open_room_two_pick_battle/select_class"},
        {Type.OpenRoom2PickBattleSelectCard, "open_room_two_pick_battle/select_card_set"},
        {Type.OpenRoom2PickMultiBattleDeckReset, "open_room_two_pick_multiple_battle/reset_deck"},
        {Type.OpenRoom2PickMultiBattleBeginCreateDeck, "open_room_two_pick_multiple_battle/begin_create_deck"},
        {Type.OpenRoom2PickMultiBattleSelectClass,"open_room_two_pick_multiple_battle/select_class"},
        {Type.OpenRoom2PickMultiBattleSelectCard,"open_room_two_pick_multiple_battle/select_card_set"},
        {Type.OpenRoomBattle2PickMultiBattleDoMatching, "open_room_two_pick_multiple_battle/do_matching"},
        {Type.OpenRoom2PickMultiBattleMatchFinish, "open_room_two_pick_multiple_battle/finish"},
        {Type.OpenRoom2PickMultiBattleDeckList, "open_room_two_pick_multiple_battle/battle_result_list"},
        {Type.OpenRoomInitializeOwnerRoomRelations, "open_room/initialize_owner_room_relations"},
        {Type.OpenRoom2PickDraftBattleDeckReset, "open_room_two_pick_backdraft_battle/reset_deck"},
        {Type.OpenRoom2PickDraftBattleBeginCreateDeck, "open_room_two_pick_backdraft_battle/begin_create_deck"},
        {Type.OpenRoom2PickDraftBattleSelectClass, "open_room_two_pick_backdraft_battle/select_class"},
        {Type.OpenRoom2PickDraftBattleSelectCard, "open_room_two_pick_backdraft_battle/select_card_set"},
        {Type.OpenRoomBattle2PickDraftBattleDoMatching, "open_room_two_pick_backdraft_battle/do_matching"},
        {Type.OpenRoomBattle2PickDraftFinishLoad, "open_room_two_pick_backdraft_battle/finish_load"},
        {Type.OpenRoom2PickDraftMatchFinish, "open_room_two_pick_backdraft_battle/finish"},
        {Type.OpenRoom2PickCubeBattleDoMatching, "open_room_two_pick_cube_battle/do_matching"},
        {Type.OpenRoom2PickCubeBattleFinish, "open_room_two_pick_cube_battle/finish"},
        {Type.OpenRoom2PickCubeBattleResetDeck, "open_room_two_pick_cube_battle/reset_deck"},
        {Type.OpenRoom2PickCubeBattleBeginCreateDeck, "open_room_two_pick_cube_battle/begin_create_deck"},
        {Type.OpenRoom2PickCubeBattleSelectClass, "open_room_two_pick_cube_battle/select_class"},
        {Type.OpenRoom2PickCubeBattleSelectCardSet, "open_room_two_pick_cube_battle/select_card_set"},
        {Type.OpenRoom2PickCubeMultiBattleDoMatching, "open_room_two_pick_cube_multiple_battle/do_matching"},
        {Type.OpenRoom2PickCubeMultiBattleFinish, "open_room_two_pick_cube_multiple_battle/finish"},
        {Type.OpenRoom2PickCubeMultiBattleResetDeck, "open_room_two_pick_cube_multiple_battle/reset_deck"},
        {Type.OpenRoom2PickCubeMultiBattleBeginCreateDeck, "open_room_two_pick_cube_multiple_battle/begin_create_deck"},
        {Type.OpenRoom2PickCubeMultiBattleSelectClass, "open_room_two_pick_cube_multiple_battle/select_class"},
        {Type.OpenRoom2PickCubeMultiBattleSelectCardSet, "open_room_two_pick_cube_multiple_battle/select_card_set"},
        {Type.OpenRoom2PickCubeDraftBattleDeckReset, "open_room_two_pick_cube_backdraft_battle/reset_deck"},
        {Type.OpenRoom2PickCubeDraftBattleBeginCreateDeck, "open_room_two_pick_cube_backdraft_battle/begin_create_deck"},
        {Type.OpenRoom2PickCubeDraftBattleSelectClass, "open_room_two_pick_cube_backdraft_battle/select_class"},
        {Type.OpenRoom2PickCubeDraftBattleSelectCard, "open_room_two_pick_cube_backdraft_battle/select_card_set"},
        {Type.OpenRoomBattle2PickCubeDraftBattleDoMatching, "open_room_two_pick_cube_backdraft_battle/do_matching"},
        {Type.OpenRoomBattle2PickCubeDraftFinishLoad, "open_room_two_pick_cube_backdraft_battle/finish_load"},
        {Type.OpenRoom2PickCubeDraftMatchFinish, "open_room_two_pick_cube_backdraft_battle/finish"},
        {Type.OpenRoom2PickChaosBattleDoMatching, "open_room_two_pick_chaos_battle/do_matching"},
        {Type.OpenRoom2PickChaosBattleFinish, "open_room_two_pick_chaos_battle/finish"},
        {Type.OpenRoom2PickChaosBattleResetDeck, "open_room_two_pick_chaos_battle/reset_deck"},
        {Type.OpenRoom2PickChaosBattleBeginCreateDeck, "open_room_two_pick_chaos_battle/begin_create_deck"},
        {Type.OpenRoom2PickChaosBattleSelectClass, "open_room_two_pick_chaos_battle/select_class"},
        {Type.OpenRoom2PickChaosBattleSelectCardSet, "open_room_two_pick_chaos_battle/select_card_set"},
        {Type.OpenRoom2PickChaosMultiBattleDoMatching, "open_room_two_pick_chaos_multiple_battle/do_matching"},
        {Type.OpenRoom2PickChaosMultiBattleFinish, "open_room_two_pick_chaos_multiple_battle/finish"},
        {Type.OpenRoom2PickChaosMultiBattleResetDeck, "open_room_two_pick_chaos_multiple_battle/reset_deck"},
        {Type.OpenRoom2PickChaosMultiBattleBeginCreateDeck, "open_room_two_pick_chaos_multiple_battle/begin_create_deck"},
        {Type.OpenRoom2PickChaosMultiBattleSelectClass, "open_room_two_pick_chaos_multiple_battle/select_class"},
        {Type.OpenRoom2PickChaosMultiBattleSelectCardSet, "open_room_two_pick_chaos_multiple_battle/select_card_set"},
        {Type.OpenRoom2PickChaosDraftBattleDeckReset, "open_room_two_pick_chaos_backdraft_battle/reset_deck"},
        {Type.OpenRoom2PickChaosDraftBattleBeginCreateDeck, "open_room_two_pick_chaos_backdraft_battle/begin_create_deck"},
        {Type.OpenRoom2PickChaosDraftBattleSelectClass, "open_room_two_pick_chaos_backdraft_battle/select_class"},
        {Type.OpenRoom2PickChaosDraftBattleSelectCard, "open_room_two_pick_chaos_backdraft_battle/select_card_set"},
        {Type.OpenRoomBattle2PickChaosDraftBattleDoMatching, "open_room_two_pick_chaos_backdraft_battle/do_matching"},
        {Type.OpenRoomBattle2PickChaosDraftFinishLoad, "open_room_two_pick_chaos_backdraft_battle/finish_load"},
        {Type.OpenRoom2PickChaosDraftMatchFinish, "open_room_two_pick_chaos_backdraft_battle/finish"},
        {Type.OpenRoomMultiDeckSet, "deck/deck_entry"},
        {Type.OpenRoomMultiResetHistory, "open_room/initialize_room_battle_history"},
        {Type.OpenRoomMultiGetHistory, "open_room/get_score"},
        {Type.EventRoomMultiDeckSet, "offline_event/deck_entry"},
        {Type.EventRoomMultiResetHistory, "open_room_offline_event/initialize_room_battle_history"},
        {Type.OpenRoomMultiDeckBanDecideBan, "open_room/ban_deck"},
        {Type.OpenRoomGetDeckHof, "open_room_hof_battle/get_hof_deck_list"},// ルームマッチ用ホールオブフレームのデッキを取得
        {Type.OpenRoomSetDeckHof, "open_room_hof_battle/set_deck"},// ルームマッチ用ホールオブフレームのデッキを設定
        {Type.OpenRoomMatchFinishHof, "open_room_hof_battle/finish"},// ルームマッチ用ホールオブフレームの対戦終了
        {Type.OpenRoomGetDeckWindFall, "open_room_windfall_battle/get_windfall_deck_list"},//ルームマッチ用ウィンドフォールのデッキを取得
        {Type.OpenRoomSetDeckWindFall, "open_room_windfall_battle/set_deck"},//ルームマッチ用ウィンドフォールのデッキを設定
        {Type.OpenRoomMatchFinishWindFall, "open_room_windfall_battle/finish"},//ルームマッチ用ウィンドフォールの対戦終了
        {Type.OpenRoomBattleBattleDoMatchingWindFall, "open_room_windfall_battle/do_matching"},//ルームマッチ用ウィンドフォール対戦
        {Type.OpenRoomGetDeckAvatar, "open_room_avatar_battle/get_avatar_deck_list"},   // アバター戦用デッキ情報取得
        {Type.OpenRoomSetDeckAvatar, "open_room_avatar_battle/set_deck"},               // アバター戦用デッキ情報設定
        {Type.OpenRoomMatchFinishAvatar, "open_room_avatar_battle/finish"},             // アバター戦対戦終了
        {Type.OpenRoomBattleDoMatchingAvatar, "open_room_avatar_battle/do_matching"},   // アバター戦対戦開始
        {Type.GatheringRoomBattleSetDeck, "gathering_room_battle/set_deck"},
        {Type.GatheringRoomBattleDoMatching, "gathering_room_battle/do_matching"},
        {Type.GatheringRoomBattleFinish, "gathering_room_battle/finish"},
        {Type.GatheringRoomCreateRoom, "gathering_room/create_room"},
        {Type.GatheringRoomEnterRoom, "gathering_room/enter_room"},
        {Type.GatheringRoomLeaveRoom, "gathering_room/leave_room"},
        {Type.GatheringRoomLeaveRoomForTournament, "gathering_room/leave_room_for_tournament"},
        {Type.GatheringRoomCloseRoom, "gathering_room/close_room"},
        {Type.GatheringRoomEnterVacancyRoom, "gathering_room/enter_vacancy_room"},
        {Type.GatheringRoomEnterRoomForTournament, "gathering_room/enter_room_for_tournament"},
        {Type.GatheringRoomInitializeRoomBattle, "gathering_room/initialize_room_battle"},
        {Type.GatheringRoomInitializeRoomBattleHistory, "gathering_room/initialize_room_battle_history"},
        {Type.GatheringRoomKickRoom, "gathering_room/kick_room"},
        {Type.GatheringRoomForceKickRoom, "gathering_room/force_kick_room"},
        {Type.GatheringRoomForceKickRoomForTournament, "gathering_room/force_kick_room_for_tournament"},
        {Type.GatheringRoomForceCloseRoom, "gathering_room/force_release_room"},
        {Type.GatheringRoomGetHistory, "gathering_room/get_score"},
        {Type.GatheringRoomDoWatch, "gathering_room/do_watch"},
        {Type.GatheringRoomWatchRoom, "gathering_room/watch_room"},
        {Type.GatheringRoomDeckEntry, "gathering_room/deck_entry"},
        {Type.ArenaTwoPickTop, "arena_two_pick/top"},
        {Type.ArenaTwoPickEntry, "arena_two_pick/entry"},
        {Type.ArenaTwoPickClassCharaChoose, "arena_two_pick/class_choose"},
        {Type.ArenaTwoPickCardChoose, "arena_two_pick/card_choose"},
        {Type.ArenaTwoPickFinish, "arena_two_pick/finish"},
        {Type.ArenaTwoPickRewardInfo, "arena_two_pick/reward_info"},
        {Type.ArenaTwoPickRetire, "arena_two_pick/retire"},
        {Type.ArenaTwoPickDoMatching, "arena_two_pick_battle/do_matching"},
        {Type.ArenaTwoPickFinishLoad, "arena_two_pick_battle/finish_load"},
        {Type.ArenaTwoPickFinishBattle, "arena_two_pick_battle/finish"},
        {Type.ArenaTwoPickChaosDoMatching, "arena_two_pick_chaos_battle/do_matching"},
        {Type.ArenaTwoPickChaosFinishBattle, "arena_two_pick_chaos_battle/finish"},
        {Type.ArenaTwoPickCubeDoMatching, "arena_two_pick_cube_battle/do_matching"},
        {Type.ArenaTwoPickCubeFinishBattle, "arena_two_pick_cube_battle/finish"},
        {Type.ArenaSealedTop, "arena_sealed/top"},
        {Type.ArenaSealedEntry, "arena_sealed/entry"},
        {Type.ArenaSealedSelectClass, "arena_sealed/select_class"},
        {Type.ArenaSealedGetCardPackInfo, "arena_sealed/pack_info"},
        {Type.ArenaSealedGetCardInfo, "arena_sealed/get_card_list"},
        {Type.ArenaSealedUpdateDeck, "arena_sealed/update_deck"},
        {Type.ArenaSealedGetMaintCardList, "arena_sealed/get_card_maintenance_list"},
        {Type.ArenaSealedRetire, "arena_sealed/retire"},
        {Type.ArenaSealedFinish, "arena_sealed/finish"},
        {Type.ArenaSealedSelectPhantomCard, "arena_sealed/select_phantom_card"},
        {Type.ArenaSealedBattleDoMatching, "arena_sealed_battle/do_matching"},
        {Type.ArenaSealedBattleFinish, "arena_sealed_battle/finish"},
        {Type.ChallangeHistory, "arena/get_challenge_info"},
        {Type.ChallangeRankingHistory, "arena/get_challenge_ranking_history"},
        {Type.ColosseumTop, "arena_colosseum/top"},
        {Type.ColosseumEntry, "arena_colosseum/entry" },
        {Type.ColosseumEntryInfo, "arena_colosseum/get_fee_info" },
        {Type.ColosseumDeckEntry, "arena_colosseum/register_deck" },
        {Type.ColosseumDetail, "arena_colosseum/event_info" },
        {Type.ColosseumRetireNormalRound, "arena_colosseum/retire" },
        {Type.ColosseumFinishAttachedReward, "arena_colosseum/finish" },
        {Type.ColosseumTwoPickClassInit, "arena_colosseum/get_candidate_classes" },
        {Type.ColosseumTwoPickClassSet, "arena_colosseum/class_choose" },
        {Type.ColosseumTwoPickCardGet, "arena_colosseum/get_candidate_cards" },
        {Type.ColosseumTwoPickCardSet, "arena_colosseum/card_choose" },
        {Type.ColosseumHOFDeckInfo, "arena_colosseum/get_hof_deck_list"},       // コロシアム用ホールオブフレームのデッキを取得
        {Type.ColosseumHOFDeckEntry, "arena_colosseum/register_hof_deck"},      // コロシアム用ホールオブフレームのデッキを設定
        {Type.ColosseumWindFallDeckInfo, "arena_colosseum/get_windfall_deck_list"}, // コロシアム用ウィンドフォールのデッキを取得
        {Type.ColosseumWindFallDeckEntry, "arena_colosseum/register_windfall_deck"},    // コロシアム用ウィンドフォールのデッキを設定
        {Type.ColosseumAvatarDeckInfo, "arena_colosseum/get_avatar_deck_list"},     // コロシアム用アバターのデッキを取得
        {Type.ColosseumAvatarDeckEntry, "arena_colosseum/register_avatar_deck"},    // コロシアム用アバターのデッキを設定
        {Type.ColosseumDoMatching, "colosseum_battle/do_matching" },
        {Type.ColosseumBattleFinishLoad, "colosseum_battle/finish_load" },
        {Type.ColosseumBattleFinish, "colosseum_battle/finish" },
        {Type.ColosseumDoMatchingRankMatch, "colosseum_rank_battle/do_matching" },
        {Type.ColosseumBattleFinishLoadRankMatch, "colosseum_rank_battle/finish_load"},
        {Type.ColosseumBattleFinishRankMatch, "colosseum_rank_battle/finish"},
        {Type.PackInfo, "pack/info"},
        {Type.PackInfoTutorial, "tutorial/pack_info"},
        {Type.PackOpen, "pack/open"},
        {Type.PackOpenTutorial, "tutorial/pack_open"},
        {Type.GetSelectSkinOwnedStatus,"pack/get_leader_skin_owned_status" },
        {Type.PackSetRotationStarterClass,"pack/set_rotation_starter_class"},
        {Type.GachaPointInfo,"pack/get_gacha_point_rewards"},
        {Type.GachaPointExchange,"pack/exchange_gacha_point"},
        {Type.BuildDeckInfo, "build_deck/info" },
        {Type.BuildDeckBuy, "build_deck/buy" },
        {Type.BuildDeckGetPurchaseCount, "build_deck/get_purchase_count" },
        {Type.SkinInfo, "leader_skin/products"},
        {Type.SkinBuySingle, "leader_skin/buy"},
        {Type.SkinBuyMulti, "leader_skin/buy_set" },
        {Type.SkinBuyMultiReward, "leader_skin/buy_set_item" },
        {Type.SleeveInfo,"sleeve/info"},
        {Type.SleeveBuy,"sleeve/buy"},
        {Type.SleeveList,"sleeve/sleeve_list"},
        {Type.SleeveFavorite,"sleeve/favorite"},
        {Type.ItemPurchaseInfo, "item_purchase/info" },
        {Type.ItemPurchaseBuy, "item_purchase/purchase" },
        {Type.SpotCardInfo, "spot_card_exchange/top" },
        {Type.SpotCardExchange, "spot_card_exchange/exchange" },
        {Type.MissionInfo, "mission/info"},
        {Type.MissionReceiveReward, "mission/receive_reward" },
        {Type.MissionRetire, "mission/retire" },
        {Type.MissionBuyAdditionalRight, "mission/buy_additional_right"},
        {Type.MissionChangeReceiveSetting, "mission/change_receive_setting"},        
        {Type.BeginnerMissionInfo, "beginner_mission/info"},
        {Type.BeginnerMissionSendApply, "beginner_mission/send_apply"},
        {Type.AchievementReceiveReward, "achievement/receive_reward"},        
        {Type.NameUpdate, "account/update_name"},
        {Type.RegionCodeUpdate, "account/update_region_code"},
        {Type.OfficialMarkDisplay, "profile/update_official_mark_display"},
        {Type.ConfigUpdate, "config/update"},
        {Type.ArenaConfigUpdate, "config/update_challenge_config"},
        {Type.ConfigUpdateFoilPreferred, "config/update_foil_preferred"},
        {Type.ConfigUpdatePrizePreferred, "config/update_prize_preferred"},
        {Type.DebugCacheClear, "debug/memcache_flush"},
        {Type.DebugPlusRupy, "debug/plus_rupy"},
        {Type.DebugPlusFrupy, "debug/plus_frupy"},
        {Type.DebugResetRupy, "debug/reset_rupy"},
        {Type.DebugResetFrupy, "debug/reset_frupy"},
        {Type.DebugUpdateCard, "debug/update_card"},
        {Type.DebugUpdateCard1, "debug/update_card_1"},
        {Type.DebugUpdateCard2, "debug/update_card_2"},
        {Type.DebugResetCard, "debug/reset_card"},
        {Type.DebugResetSleeve, "debug/reset_sleeve"},
        {Type.DebugReleaseClassChara, "debug/release_class_chara"},
        {Type.DebugAddBattlePoint, "rank_match/add_battle_point"},
        {Type.DebugTutorialUpdate, "tutorial/debug_update"},
        {Type.EmblemInfo, "emblem/emblem_list"},
        {Type.EmblemUpdate, "emblem/update_emblem"},
        {Type.EmblemFavorite, "emblem/favorite"},
        {Type.DegreeInfo, "degree/degree_list"},
        {Type.DegreeUpdate, "degree/update_degree"},
        {Type.DegreeFavorite, "degree/favorite"},
        {Type.LeaderSkinInfo, "leader_skin/ids"},
        {Type.LeaderSkinUpdate, "leader_skin/set"},
        {Type.RankingPeriodList, "ranking/get_viewable_ranking_period_list"},
        {Type.RankingRankMatchClassInfoRotation,"ranking/rank_match_class_win_rotation_info"},
        {Type.RankingRankMatchClassInfoUnlimited,"ranking/rank_match_class_win_unlimited_info"},
        {Type.RankingRankMatchClassInfoCrossover,"ranking/rank_match_class_win_crossover_info"},
        {Type.RankingMasterInfoRotation,"ranking/master_point_rotation_info"},
        {Type.RankingMasterInfoUnlimited,"ranking/master_point_unlimited_info"},
        {Type.RankingMasterInfoCrossover,"ranking/master_point_crossover_info"},
        {Type.RankingTwoPickInfo,"ranking/two_pick_win_info"},
        {Type.RankingSealedInfo,"ranking/sealed_all_win_info"},
        {Type.RankingMasterMyHistories, "ranking/my_master_point_histories"},
        {Type.ItemAcquireHistoryInfo, "item_acquire_history/info"},
        {Type.PracticeInfo, "practice/info"},
        {Type.PracticeStart, "practice/start"},
        {Type.PracticeFinish, "practice/finish"},
        {Type.PracticePuzzleList, "basic_puzzle/open_puzzle_dialog"},
        {Type.PracticePuzzleInfo, "basic_puzzle/info"},
        {Type.PracticePuzzleBattleStart, "basic_puzzle/start"},
        {Type.PracticePuzzleBattleFinish, "basic_puzzle/finish"},
        {Type.PracticePuzzleMissionList, "basic_puzzle/mission"},
        {Type.CountryCodeSet, "config/update_country_code"},
        {Type.SendAllTraceLog, "rank_battle/add_all_client_log"},
        {Type.SendTraceLog, "rank_battle/add_client_log"},
        {Type.SendLastTraceLog, "rank_battle/add_last_turn_log"},
        {Type.GetDeckInfoFromDeckCode, "deck?format=msgpack"},
        {Type.GenerateDeckCode, "deck_code?format=msgpack" },
        {Type.GenerateDeckImage, "deck_image?lang={0}&format=msgpack"},
        {Type.GenerateDeckImageMaintenance, "deck/image"},
        {Type.InviteGetFriendList, "friend_battle/friend_list"},
        {Type.InviteFriend, "friend_battle/invite"},
        {Type.InviteGetList, "friend_battle/invitation_list"},
        {Type.InviteCancel, "friend_battle/cancel"},
        {Type.InviteAccept, "friend_battle/accept"},
        {Type.InviteConfigUpdate, "config/update_config"},
        {Type.ReplayInfo, "replay/info"},
        {Type.ReplayDetail, "replay/detail"},
        {Type.GrandMaster, "profile/get_grand_master_data"},
        {Type.MasterResetMonth, "rank_battle/get_latest_master_point"},
        {Type.BattleReport, "report/battle_report"},
        {Type.Vote, "vote/execute"},
        {Type.VoteData, "vote/info"},
        {Type.AcceptAgreement, "check/accept_agreement"},
        {Type.CheckSpecialTitle, "check/special_title"},
        {Type.ClientCacheClear, "npc_battle/client_cache_clear"},
        {Type.DeleteUserData, "account/delete_user_data"},
        {Type.LotteryInfo, "lottery/info"},
        {Type.LotteryReceive, "lottery/Receive"},
        {Type.LotteryReceiveDoubleChance, "lottery/receive_double_chance"},
        {Type.LotteryReceiveBigChance, "lottery/receive_big_chance"},
        {Type.LotteryReceiveTweetData, "lottery/receive_tweet_reward"},
        {Type.GatheringCreate, "gathering/create"},
        {Type.GatheringGetInfo, "gathering/search"},
        {Type.GatheringEntry, "gathering/join"},
        {Type.GatheringLeave, "gathering/leave"},
        {Type.GatheringSelfInfo, "gathering/info"},
        {Type.GatheringInvite, "gathering/send_invite"},
        {Type.GatheringInviteCancel, "gathering/cancel_invite"},
        {Type.GatheringInviteReject, "gathering/reject_invite"},
        {Type.GatheringFriendList, "gathering/friend_list"},
        {Type.GatheringInviteUserList, "gathering/send_invite_list"},
        {Type.GatheringConfirmDeckList, "gathering/confirm_deck_list"},
        {Type.GatheringDeckList, "gathering/deck_list"},
        {Type.GatheringUpdateDeckName, "gathering/update_deck_name"},
        {Type.GatheringUpdateDeckSleeve, "gathering/update_deck_sleeve"},
        {Type.GatheringUpdateDeckLeaderSkin, "gathering/update_deck_leader_skin"},
        {Type.GatheringUpdateDeckRandomLeaderSkin, "gathering/update_deck_random_leader_skin"},
        {Type.GatheringInterrupt, "gathering/interrupt"},
        {Type.GatheringGetReceiveInvite, "gathering/receive_invite_list"},
        {Type.GatheringRanking, "gathering/ranking"},
        {Type.GatheringKick, "gathering/kick_member"},
        {Type.GatheringUpdateDescription, "gathering/update_description"},
        {Type.GatheringInfoDependJoin , "gathering/refresh"},
        {Type.GatheringTournamentInfo , "gathering/tournament_info"},
        {Type.GatheringChatPost, "gathering_chat/post"},
        {Type.GatheringChatMessages, "gathering_chat/messages"},
        {Type.GatheringChatAddDeck, "gathering_chat/add_deck"},
        {Type.GatheringChatAddReplay, "gathering_chat/add_replay"},
        {Type.GatheringChatReplayDetail, "gathering_chat/replay_detail"},
        {Type.GatheringChatDeckLog, "gathering_chat/deck_log"},
        {Type.GatheringChatDeleteDeck, "gathering_chat/delete_deck"},
        {Type.BattlePassInfo, "battle_pass/info"},
        {Type.BattlePassItemList,"battle_pass/item_list"},
        {Type.BattlePassBuy, "battle_pass/buy"},
        {Type.AdjustSettingUpdate, "adjust/update_adjust_config"},
        {Type.CompetitionLobbyInfo , "arena_competition/top"},
        {Type.CompetitionRetire, "arena_competition/retire"},
        {Type.CompetitionFinish, "arena_competition/finish"},
        {Type.CompetitionBattleDoMatching, "competition_battle/do_matching"},
        {Type.CompetitionBattleDoMatchingRankMatch, "competition_rank_battle/do_matching"},
        {Type.CompetitionBattleFinish, "competition_battle/finish"},
        {Type.CompetitionBattleFinishRankMatch, "competition_rank_battle/finish"},
        {Type.CompetitionEntry, "arena_competition/entry"},
        {Type.CompetitionRegisterDeck, "arena_competition/register_deck"},
        {Type.CompetitionCheckPeriod, "arena_competition/check_schedule"},
        {Type.CompetitionJoin, "arena_competition/join"},
        {Type.CompetitionPermanentEntry, "arena_competition/permanent_entry"},
        {Type.CompetitionClassChoose, "arena_competition/class_choose"},
        {Type.CompetitionCardChoose, "arena_competition/card_choose"},
        {Type.CompetitionSetCurrentDeck, "arena_competition/set_current_deck_no"},
        {Type.BingoInfo, "bingo/info"},                                             // ビンゴ情報
        {Type.BingoDraw, "bingo/draw"},                                             // ビンゴを引く
        {Type.BingoReceiveTweetData, "bingo/receive_tweet_reward"},                 // ツイート報酬受取

        {Type.CrossoverInfo, "crossover/info"},                                     // クロスオーバー情報の取得
        {Type.CrossoverReceiveRankReward, "crossover/receive_rank_reward"},         // 個別の順位報酬
        {Type.CrossoverReceiveAllRankRewards, "crossover/receive_all_rank_rewards"},// すべての順位報酬
        {Type.CrossoverRankingMasterMyHistories, "crossover/my_master_point_histories"},   // マスターランキングの自身の増減情報
        {Type.CrossoverGrandMaster, "crossover/get_grand_master_data"},             // チャレンジのグランドマスター

        {Type.NeutralPopularityVoteInfo, "card_vote/info"},                         //中立の投票データ取得
        {Type.NeutralPopularityVoteExecute, "card_vote/vote"},                      //中立の投票データ更新

        {Type.LeaderPopularityVoteInfo, "leader_skin_vote/info"},                   //リーダーの投票データ取得
        {Type.LeaderPopularityVoteExecute, "leader_skin_vote/vote"},                //リーダーの投票データ更新

        {Type.AccountDeleteReserve, "account_delete_reservation/reserve"},          // アカウント削除予約
        {Type.AccountDeleteCancel, "account_delete_reservation/cancel"},            // アカウント削除予約キャンセル

        { Type.BossRushLobbyInfo, "bossrush/base"},
        { Type.BossRushRegisterDeck, "bossrush/register_deck" },
        { Type.BossRushSetAbility, "bossrush/set_ability" },
        { Type.BossRushReceiveReward, "bossrush/receive_reward" },
        { Type.BossRushRetire, "bossrush/retire" },
        { Type.BossRushStart, "bossrush/start" },
        { Type.BossRushHiddenBattleStart, "bossrush/start_hidden_boss_battle" },
        { Type.BossRushFinish, "bossrush/finish" },
        { Type.BossRushHiddenBattleFinish, "bossrush/finish_hidden_boss_battle" },
        { Type.BossRushLoseFinish, "bossrush/lose_finish_challange"},
        { Type.BossRushClearDeckList, "bossrush/clear_deck_info" },

        {Type.ReceiveUpgradeTreasureBox, "upgrade_treasure_box_campaign/receive_upgrade_treasure_box" },            // アップグレードプレゼント受取
        {Type.TreasureOpenSpecialTreasureBox, "treasure/open_special_treasure" },                                   // スペシャルプレゼントを開ける（スペシャルプレゼント◆アップグレード交換時に使用している）
        {Type.FreeCardPackBoxFinish,"free_card_pack_box_campaign/finish" },                                         // 無料カードパック召喚終了

        {Type.RedEtherCampaignLobby, "red_ether_campaign/info" },

        {Type.TransitionInfo, "account/get_account_transition_status_with_two"},   // 引き継ぎ予約の取得
        {Type.TransitionPublish, "account/publish_account_transition_code_with_two"},  // 引き継ぎ予約の発行
        {Type.TransitionDelete, "account/delete_account_transition_code_with_two"},  // 引き継ぎ予約の削除
        {Type.CheckTimeSlipRotationPeriod,"check/check_time_slip_card_master_hash"},
        {Type.AIBattleStartMyRotation, "ai_my_rotation_rank_battle/start"},
        {Type.RankMatchFinishAIMyRotation, "ai_my_rotation_rank_battle/finish"},
        {Type.GatheringGetSelfWithoutInfo, "gathering/info_without_gathering"},
        {Type.GetCrystalPackInfoNotGetFinishedRewardList, "pack/info_not_get_finished_reward_list"}
    };

}

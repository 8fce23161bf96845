namespace Wizard
{
    /// <summary>
    /// The notices of the home answers (mypage/index and its refresh): what the home screen's
    /// badges, ribbons and panels advertise.
    /// </summary>
    public partial class MyPageNotifications : HeaderData
    {
        public MyPageNotificationsDetail data = new MyPageNotificationsDetail();
    }

    public class MyPageNotificationsDetail
    {
        public int ReceiveFriendApplyCount;
        public bool IsInviteGathering;
        public bool IsCompetitionBadge;
        public bool IsPracticePuzzleBadgeEnable;
        public RoomRuleInfo RoomRule = new RoomRuleInfo();
        public GatheringMyPageInfo GatheringMyPageInfo = new GatheringMyPageInfo();
        public CampaignBattleWin CampaignBattleWin = new CampaignBattleWin();
        public ShopNotification ShopNotification = new ShopNotification();
        public StoryNotification StoryNotification = new StoryNotification();
        public GuildNotification GuildNotification = new GuildNotification();
        public QuestOpenInfo QuestOpenInfo = new QuestOpenInfo();
    }
}

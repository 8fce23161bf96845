using LitJson;

namespace Wizard
{
    /// <summary>
    /// What the shop panels of the home screen advertise for sleeves, leader skins, card packs and
    /// build decks: a campaign, a sale ending soon, or something new. Read from the
    /// shop_notification of the home answers.
    /// </summary>
    public class ShopNotification
    {
        /// <summary>The appeal of one shop; an empty one advertises nothing.</summary>
        public class ShopAppealInfo
        {
            public bool IsNew;
            public bool NeedsCampaignDisplay;
            public bool IsCollaborationPanel;
            public RemainTime RemainTime;

            public ShopAppealInfo()
            {
            }

            public ShopAppealInfo(JsonData json, double serverTime)
            {
                IsNew = json.ContainsKey("is_new") && json["is_new"].ToBoolean();
                NeedsCampaignDisplay = json.ContainsKey("is_campaign") && json["is_campaign"].ToBoolean();
                IsCollaborationPanel = json.ContainsKey("is_collaboration") && json["is_collaboration"].ToBoolean();
                if (json.ContainsKey("end_time") && json["end_time"] != null)
                {
                    RemainTime = new RemainTime(json["end_time"].ToString(), serverTime);
                }
            }

            public bool HasAppeal
            {
                get { return IsNew || NeedsCampaignDisplay || RemainTime != null; }
            }
        }

        public ShopAppealInfo AppealSleeve { get; private set; } = new ShopAppealInfo();
        public ShopAppealInfo AppealLeaderSkin { get; private set; } = new ShopAppealInfo();
        public ShopAppealInfo AppealCardPack { get; private set; } = new ShopAppealInfo();
        public ShopAppealInfo AppealBuildDeck { get; private set; } = new ShopAppealInfo();

        /// <summary>Any shop advertises something (the footer's shop badge).</summary>
        public bool HasAnyAppeal
        {
            get { return AppealSleeve.HasAppeal || AppealLeaderSkin.HasAppeal || AppealCardPack.HasAppeal || AppealBuildDeck.HasAppeal; }
        }

        /// <summary>Reads data.shop_notification of a home answer; missing shops advertise nothing.</summary>
        public void SetShopNotification(JsonData responseData)
        {
            double serverTime = responseData["data_headers"]["servertime"].ToDouble();
            JsonData data = responseData["data"];
            JsonData notification;
            if (!data.TryGetValue("shop_notification", out notification) || notification == null || !notification.IsObject)
            {
                AppealSleeve = new ShopAppealInfo();
                AppealLeaderSkin = new ShopAppealInfo();
                AppealCardPack = new ShopAppealInfo();
                AppealBuildDeck = new ShopAppealInfo();
                return;
            }
            AppealSleeve = Read(notification, "sleeve", serverTime);
            AppealLeaderSkin = Read(notification, "leader_skin", serverTime);
            AppealCardPack = Read(notification, "card_pack", serverTime);
            AppealBuildDeck = Read(notification, "build_deck", serverTime);
        }

        private static ShopAppealInfo Read(JsonData notification, string key, double serverTime)
        {
            JsonData json;
            if (notification.TryGetValue(key, out json) && json != null && json.IsObject)
            {
                return new ShopAppealInfo(json, serverTime);
            }
            return new ShopAppealInfo();
        }
    }
}

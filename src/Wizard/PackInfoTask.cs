/*
 * Reads the pack shop list from the server into the shared Data.PackInfo.dataList, making one
 * PackConfig per entry of pack_config_list together with its banners and child gacha entries. It
 * also works out whether the footer badge should show. The API type comes from the caller, so one
 * parser can serve several endpoints that return this shape. SetParameter sends an empty parameter
 * object. PackFirstTransition uses a serial id saved in PlayerPrefs to track whether the latest
 * first-transition data has already been marked viewed.
 */
using LitJson;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard
{
    public class PackInfoTask : BaseTask
    {
        public bool isNewCardPack = false;
        /// <summary>
        /// After Parse, this is true if any child entry of any pack has AvailableCount above 0. If
        /// every count is 0 or -1, it stays false.
        /// </summary>
        public bool NeedsFooterBadgeIcon;

        public PackInfoTask(ApiType.Type apiType)
        {
            this.type = apiType;
        }

        /// <summary>
        /// Pairs a server serial id with a pack id. IsUpdate is true while the stored serial
        /// differs from this one, and SaveViewed stores this serial so that later IsUpdate calls
        /// return false. Example: with 4 stored and a serial of 5, IsUpdate returns true until
        /// SaveViewed writes 5.
        /// </summary>
        public class PackFirstTransition
        {
            private int _serialId = 0;

            public int PackId
            {
                get;
                private set;
            }

            public PackFirstTransition(int serialId, int packId)
            {
                this._serialId = serialId;
                this.PackId = packId;
            }

            public bool IsUpdate()
            {
                var _serial_id = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.PACK_FIRST_TRANSITION_SERIAL_ID);
                return this._serialId != _serial_id;
            }

            public void SaveViewed()
            {
                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.PACK_FIRST_TRANSITION_SERIAL_ID, this._serialId);
            }
        }

        /// <summary>
        /// Set only when the response carries pack_first_transition_data. Otherwise it keeps its
        /// earlier value, which is null on a fresh task.
        /// </summary>
        public PackFirstTransition PackFirstTransitionData
        {
            get;
            private set;
        }

        public List<NotificatonAnimation.Param> NotificatonAnimationParams
        {
            get;
            private set;
        }

        public AchievedInfo AchievedInfo
        {
            get;
            private set;
        }

        public class PackInfoTaskParam : BaseParam
        {
            public PackInfoTaskParam()
            {
            }
        }

        public void SetParameter()
        {
            PackInfoTaskParam taskSet = new PackInfoTaskParam();
            this.Params = taskSet;
        }

        protected override int Parse()
        {
            var result = base.Parse();
            if (result != ReturnCodeDef.Success)
            {
                return result;
            }

            // The shared list is cleared only after the base parse succeeds, so a failed call
            // leaves the previous pack list in place, while a successful one replaces it
            // wholesale.
            Data.PackInfo.dataList.Clear();

            var data = this.ResponseData["data"];

            // 商品情報
            var packConfigList = data["pack_config_list"];
            for (var configIndex = 0; configIndex < packConfigList.Count; configIndex++)
            {
                var configData = packConfigList[configIndex];

                PackConfig packConfig = new PackConfig();
                packConfig.PackId = configData["parent_gacha_id"].ToInt();
                packConfig.BasePackId = configData["base_pack_id"].ToInt();
                packConfig.GachaType = configData["gacha_type"].ToInt();
                packConfig.ExpirtyInfo = new ShopExpirtyInfo(configData["sales_period_info"]);
                // The detail text arrives with literal backslash-n pairs, which are turned into
                // real line breaks.
                if (configData["gacha_detail"] != null)
                {
                    var gachaDetail = configData["gacha_detail"].ToString();
                    packConfig.Description = gachaDetail.Replace("\\n", "\n");
                }

                // Enum.ToObject does not check that the number is a defined PackCategory member,
                // so an unknown value still converts.
                packConfig.Category = ((PackCategory)System.Enum.ToObject(typeof(PackCategory), configData["pack_category"].ToInt()));
                // Remaining time is measured against the server time in data_headers rather than
                // the device clock.
                packConfig.RemainTime = new RemainTime(configData["complete_date"].ToString(),
                                                this.ResponseData["data_headers"]["servertime"].ToDouble());
                packConfig.IsHideNotEnoughBuy = configData["is_hide"].ToBoolean();
                packConfig.OpenCount = configData["open_count"].ToInt();
                packConfig.OpenCountLimit = configData["open_count_limit"].ToInt();
                
                // ロテーションガチャ用のパックで、クラスを選択しているか（全体のクラスId）
                JsonData selectedClassIdData;
                // When an optional key read through TryGetValue is missing, the matching
                // PackConfig field keeps its default.
                if (configData.TryGetValue("selected_class_id", out selectedClassIdData))
                {
                    packConfig.SelectedClassId = selectedClassIdData.ToInt();
                }

                // 期間限定ガチャ用のパックの場合、残りステップアップ回数を取得
                JsonData remainStepupOpenCountData;
                if (configData.TryGetValue("set_number", out remainStepupOpenCountData))
                {
                    packConfig.RemainStepupOpenCount = remainStepupOpenCountData.ToInt();
                }
                JsonData totalStepupOpenCountData;
                if (configData.TryGetValue("total_set_number", out totalStepupOpenCountData))
                {
                    packConfig.TotalStepupOpenCount = totalStepupOpenCountData.ToInt();
                }

                // A special pack with an id of 90001 or above that GachaUI.IsTsStepupPackId does
                // not match takes its title from set name 90002. Any other pack uses its own id.
                // So special pack 90005 looks up "90002", and pack 10020 looks up "10020".
                var titleSetId = packConfig.IsSpecialCardPack && packConfig.PackId >= 90001 && !GachaUI.IsTsStepupPackId(packConfig.PackId) //課金特別なカードパック
                                ? 90002
                                : packConfig.PackId;
                packConfig.Title = Data.Master.CardSetNameMgr.Get(titleSetId.ToString()).LongName;
                // Both sleeve ids fall back to 3000011 when their key is absent.
                if (configData.Keys.Contains("sleeve_id"))
                {
                    packConfig.SleeveId = configData["sleeve_id"].ToInt();
                }
                else
                {
                    packConfig.SleeveId = 3000011;
                }

                packConfig.SpecialSleeveId = configData.Keys.Contains("special_sleeve_id")
                                            ? configData["special_sleeve_id"].ToInt() : 3000011;

                // The two override effect pack ids are written only when their value is not null,
                // and otherwise keep their defaults.
                if(configData["override_draw_effect_pack_id"] != null)
                {
                    packConfig.OverrideDrawEffectPackId = configData["override_draw_effect_pack_id"].ToInt();
                }

                if (configData["override_ui_effect_pack_id"] != null)
                {
                    packConfig.OverrideUIEffectPackId = configData["override_ui_effect_pack_id"].ToInt();
                }

                packConfig.TsExchangePosterId = configData.GetValueOrDefault("poster_type", 0);

                var bannerList = configData["cardpack_banner_list"];
                // Each banner's dialog_title is used as a key into Data.SystemText, so the stored
                // title is the looked-up text rather than the raw value.
                for (var bannerIndex = 0; bannerIndex < bannerList.Count; bannerIndex++)
                {
                    var banner = new PackBannerData();
                    banner.BannerFileName = bannerList[bannerIndex]["banner_name"].ToString();
                    banner.BannerTitle = Data.SystemText.Get(bannerList[bannerIndex]["dialog_title"].ToString());
                    packConfig.ListPackBanner.Add(banner);
                }

                // ガチャポイント情報を取得
                if (configData["gacha_point"] != null)
                {
                    packConfig.GachaPointData = new GachaPointData(configData["gacha_point"]);
                }

                packConfig.IsNew = configData["is_new"].ToBoolean();

                var childGachaInfoList = configData["child_gacha_info"];
                // Each child_gacha_info entry becomes one PackChildGachaInfo. Optional keys fall
                // back to defaults: a missing is_daily_single gives false, and a missing
                // purchase_limit_count gives 0.
                for (var childIndex = 0; childIndex < childGachaInfoList.Count; childIndex++)
                {
                    var childInfoData = childGachaInfoList[childIndex];
                    var childInfo = new PackChildGachaInfo();
                    childInfo.GachaId = childInfoData["gacha_id"].ToInt();
                    childInfo.PackType = (GachaUI.CardPackType)childInfoData["type_detail"].ToInt();
                    childInfo.Cost = childInfoData["cost"].ToInt();

                    // UserGoodsId keeps its default when item_id is absent.
                    if (childInfoData.Keys.Contains("item_id")) //通常ガチャは存在しない
                    {
                        childInfo.UserGoodsId = childInfoData["item_id"].ToLong();
                    }

                    if (childInfoData.Keys.Contains("is_daily_single"))
                    {
                        childInfo.IsDailySingle = childInfoData["is_daily_single"].ToBoolean();
                    }
                    else
                    {
                        childInfo.IsDailySingle = false;
                    }

                    // When their keys are missing, PackCountBuyPer gets 0 and CampaignName gets an
                    // empty string.
                    childInfo.PackCountBuyPer = childInfoData.GetValueOrDefault("daily_free_gacha_count", 0);
                    childInfo.CampaignName = childInfoData.GetValueOrDefault("campaign_name", "");

                    //購入可能数を取得 購入不可時は-1
                    childInfo.AvailableCount = childInfoData.GetValueOrDefault("purchase_limit_count", 0);

                    childInfo.OverrideIncreaseGachaPoint = childInfoData.GetValueOrDefault("override_increase_gacha_point", 0);

                    if (childInfoData.Keys.Contains("free_gacha_campaign_id"))
                    {
                        childInfo.FreeGachaCampaignId = childInfoData["free_gacha_campaign_id"].ToInt();
                    }

                    packConfig.ChildGachaInfoList.Add(childInfo);
                }

                packConfig.IsPrerelease = configData["is_pre_release"].ToBoolean();
                // Prerelease purchase info is built, using the server time, only for packs flagged
                // is_pre_release. For other packs it keeps its default.
                if (packConfig.IsPrerelease)
                {
                    packConfig.PrereleasePurchaseInfo = new PrereleasePurchaseInfo(
                        configData["pre_release_gacha_info"],
                        ResponseData["data_headers"]["servertime"].ToDouble());
                }

                // The whole config entry is handed to SetSpecialPackRewardsList after every other
                // field has been filled.
                packConfig.SetSpecialPackRewardsList(configData);

                Data.PackInfo.dataList.Add(packConfig);
            }

            if (this.ResponseData["data"].Keys.Contains("pack_first_transition_data"))
            {
                var firstTransitionData = this.ResponseData["data"]["pack_first_transition_data"];
                var serialId = firstTransitionData["serial_id"].ToInt();
                var packId = firstTransitionData["pack_id"].ToInt();

                this.PackFirstTransitionData = new PackFirstTransition(serialId, packId);
            }

            // フッターのバッジアイコン表示(true: 残り回数がある, false: 残り回数無し)
            NeedsFooterBadgeIcon = Data.PackInfo.dataList.Any(config => config.ChildGachaInfoList.Any(child => child.AvailableCount > 0));

            return result;
        }
    }
}

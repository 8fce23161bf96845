using LitJson;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// The API type is supplied by the caller, so this one parser serves every request type passed
    /// in.
    /// </summary>
    public class PackInfoTask : BaseTask
    {
        public bool isNewCardPack = false;
        public bool NeedsFooterBadgeIcon;

        public PackInfoTask(ApiType.Type apiType)
        {
            this.type = apiType;
        }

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

            /// <summary>
            /// Any difference from the stored serial counts as an update, not only a higher one.
            /// Seen stays true only until the server sends a new serial.
            /// </summary>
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

        /// <summary>
        /// Rebuilds the shared pack list from the reply and sets the footer badge flag from it.
        /// </summary>
        protected override int Parse()
        {
            var _check_point_0 = base.Parse();
            if (_check_point_0 != ReturnCodeDef.Success)
            {
                return _check_point_0;
            }

            // Cleared only after the result code succeeds. A failed call leaves the previous pack
            // list in place.
            Data.PackInfo.dataList.Clear();

            var _data_1 = this.ResponseData["data"];

            // 商品情報
            var _pack_config_list_2 = _data_1["pack_config_list"];
            for (var _i_config_list_index_3 = 0; _i_config_list_index_3 < _pack_config_list_2.Count; _i_config_list_index_3++)
            {
                var _data_config_list_4 = _pack_config_list_2[_i_config_list_index_3];

                PackConfig _ConfigSet_5 = new PackConfig();
                _ConfigSet_5.PackId = _data_config_list_4["parent_gacha_id"].ToInt();
                _ConfigSet_5.BasePackId = _data_config_list_4["base_pack_id"].ToInt();
                _ConfigSet_5.GachaType = _data_config_list_4["gacha_type"].ToInt();
                // Creates a ShopExpirtyInfo from the "sales_period_info" object.
                _ConfigSet_5.ExpirtyInfo = new ShopExpirtyInfo(_data_config_list_4["sales_period_info"]);
                if (_data_config_list_4["gacha_detail"] != null)
                {
                    var _gacha_detail_6 = _data_config_list_4["gacha_detail"].ToString();
                    // Turns the two-character sequence backslash-n from the server into real line
                    // breaks.
                    _ConfigSet_5.Description = _gacha_detail_6.Replace("\\n", "\n");
                }

                // Enum.ToObject does not validate the value, so an unknown category number becomes
                // an undefined PackCategory value.
                _ConfigSet_5.Category = ((PackCategory)System.Enum.ToObject(typeof(PackCategory), _data_config_list_4["pack_category"].ToInt()));
                // The remaining time is measured against the server time in the response header,
                // not the device clock.
                _ConfigSet_5.RemainTime = new RemainTime(_data_config_list_4["complete_date"].ToString(),
                                                this.ResponseData["data_headers"]["servertime"].ToDouble());
                _ConfigSet_5.IsHideNotEnoughBuy = _data_config_list_4["is_hide"].ToBoolean();
                _ConfigSet_5.OpenCount = _data_config_list_4["open_count"].ToInt();
                _ConfigSet_5.OpenCountLimit = _data_config_list_4["open_count_limit"].ToInt();
                
                // ロテーションガチャ用のパックで、クラスを選択しているか（全体のクラスId）
                JsonData selectedClassIdData;
                // Optional keys: when one is absent, the matching field keeps its default.
                if (_data_config_list_4.TryGetValue("selected_class_id", out selectedClassIdData))
                {
                    _ConfigSet_5.SelectedClassId = selectedClassIdData.ToInt();
                }

                // 期間限定ガチャ用のパックの場合、残りステップアップ回数を取得
                JsonData remainStepupOpenCountData;
                if (_data_config_list_4.TryGetValue("set_number", out remainStepupOpenCountData))
                {
                    _ConfigSet_5.RemainStepupOpenCount = remainStepupOpenCountData.ToInt();
                }
                JsonData totalStepupOpenCountData;
                if (_data_config_list_4.TryGetValue("total_set_number", out totalStepupOpenCountData))
                {
                    _ConfigSet_5.TotalStepupOpenCount = totalStepupOpenCountData.ToInt();
                }

                // Example: a special pack with id 90005 that is not a TS step-up pack takes its
                // title from set 90002. Any other pack uses its own id.
                var titleSetId = _ConfigSet_5.IsSpecialCardPack && _ConfigSet_5.PackId >= 90001 && !GachaUI.IsTsStepupPackId(_ConfigSet_5.PackId) //課金特別なカードパック
                                ? 90002
                                : _ConfigSet_5.PackId;
                _ConfigSet_5.Title = Data.Master.CardSetNameMgr.Get(titleSetId.ToString()).LongName;
                // Both sleeve fields fall back to 3000011 when their key is missing.
                if (_data_config_list_4.Keys.Contains("sleeve_id"))
                {
                    _ConfigSet_5.SleeveId = _data_config_list_4["sleeve_id"].ToInt();
                }
                else
                {
                    _ConfigSet_5.SleeveId = 3000011;
                }

                _ConfigSet_5.SpecialSleeveId = _data_config_list_4.Keys.Contains("special_sleeve_id")
                                            ? _data_config_list_4["special_sleeve_id"].ToInt() : 3000011;

                // The override ids are assigned only when the key holds a non-null value.
                if(_data_config_list_4["override_draw_effect_pack_id"] != null)
                {
                    _ConfigSet_5.OverrideDrawEffectPackId = _data_config_list_4["override_draw_effect_pack_id"].ToInt();
                }

                if (_data_config_list_4["override_ui_effect_pack_id"] != null)
                {
                    _ConfigSet_5.OverrideUIEffectPackId = _data_config_list_4["override_ui_effect_pack_id"].ToInt();
                }

                _ConfigSet_5.TsExchangePosterId = _data_config_list_4.GetValueOrDefault("poster_type", 0);

                var _cardpack_banner_list_3 = _data_config_list_4["cardpack_banner_list"];
                for (var _i_banner_index_5 = 0; _i_banner_index_5 < _cardpack_banner_list_3.Count; _i_banner_index_5++)
                {
                    var _bannerSet_6 = new PackBannerData();
                    _bannerSet_6.BannerFileName = _cardpack_banner_list_3[_i_banner_index_5]["banner_name"].ToString();
                    // "dialog_title" is a system text key, resolved to display text here.
                    _bannerSet_6.BannerTitle = Data.SystemText.Get(_cardpack_banner_list_3[_i_banner_index_5]["dialog_title"].ToString());
                    _ConfigSet_5.ListPackBanner.Add(_bannerSet_6);
                }

                // ガチャポイント情報を取得
                if (_data_config_list_4["gacha_point"] != null)
                {
                    _ConfigSet_5.GachaPointData = new GachaPointData(_data_config_list_4["gacha_point"]);
                }

                _ConfigSet_5.IsNew = _data_config_list_4["is_new"].ToBoolean();

                // Each child gacha entry is one purchase option of this pack, with its own cost
                // and limits.
                var _child_gacha_info_3 = _data_config_list_4["child_gacha_info"];
                for (var _i_child_index_5 = 0; _i_child_index_5 < _child_gacha_info_3.Count; _i_child_index_5++)
                {
                    var _childInfo_6 = _child_gacha_info_3[_i_child_index_5];
                    var _childInfoSet_7 = new PackChildGachaInfo();
                    _childInfoSet_7.GachaId = _childInfo_6["gacha_id"].ToInt();
                    _childInfoSet_7.PackType = (GachaUI.CardPackType)_childInfo_6["type_detail"].ToInt();
                    _childInfoSet_7.Cost = _childInfo_6["cost"].ToInt();

                    if (_childInfo_6.Keys.Contains("item_id")) //通常ガチャは存在しない
                    {
                        _childInfoSet_7.UserGoodsId = _childInfo_6["item_id"].ToLong();
                    }

                    // When the key is missing, false is set explicitly.
                    if (_childInfo_6.Keys.Contains("is_daily_single"))
                    {
                        _childInfoSet_7.IsDailySingle = _childInfo_6["is_daily_single"].ToBoolean();
                    }
                    else
                    {
                        _childInfoSet_7.IsDailySingle = false;
                    }

                    // Absent keys default to 0, or to an empty campaign name.
                    _childInfoSet_7.PackCountBuyPer = _childInfo_6.GetValueOrDefault("daily_free_gacha_count", 0);
                    _childInfoSet_7.CampaignName = _childInfo_6.GetValueOrDefault("campaign_name", "");

                    //購入可能数を取得 購入不可時は-1
                    _childInfoSet_7.AvailableCount = _childInfo_6.GetValueOrDefault("purchase_limit_count", 0);

                    _childInfoSet_7.OverrideIncreaseGachaPoint = _childInfo_6.GetValueOrDefault("override_increase_gacha_point", 0);

                    if (_childInfo_6.Keys.Contains("free_gacha_campaign_id"))
                    {
                        _childInfoSet_7.FreeGachaCampaignId = _childInfo_6["free_gacha_campaign_id"].ToInt();
                    }

                    _ConfigSet_5.ChildGachaInfoList.Add(_childInfoSet_7);
                }

                // Pre-release purchase info is read only for pre-release packs and otherwise stays
                // unset. It also uses the server time.
                _ConfigSet_5.IsPrerelease = _data_config_list_4["is_pre_release"].ToBoolean();
                if (_ConfigSet_5.IsPrerelease)
                {
                    _ConfigSet_5.PrereleasePurchaseInfo = new PrereleasePurchaseInfo(
                        _data_config_list_4["pre_release_gacha_info"],
                        ResponseData["data_headers"]["servertime"].ToDouble());
                }

                _ConfigSet_5.SetSpecialPackRewardsList(_data_config_list_4);

                // A config is added only after all its fields and child entries are filled.
                Data.PackInfo.dataList.Add(_ConfigSet_5);
            }

            // PackFirstTransitionData is assigned only when this key is present.
            if (this.ResponseData["data"].Keys.Contains("pack_first_transition_data"))
            {
                var _pack_first_transition_data = this.ResponseData["data"]["pack_first_transition_data"];
                var serialId = _pack_first_transition_data["serial_id"].ToInt();
                var packId = _pack_first_transition_data["pack_id"].ToInt();

                this.PackFirstTransitionData = new PackFirstTransition(serialId, packId);
            }

            // フッターのバッジアイコン表示(true: 残り回数がある, false: 残り回数無し)
            NeedsFooterBadgeIcon = Data.PackInfo.dataList.Any(config => config.ChildGachaInfoList.Any(child => child.AvailableCount > 0));

            return _check_point_0;
        }
    }
}

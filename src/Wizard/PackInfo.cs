/*
 * Holds the shop's card-pack data. PackInfo carries a list of PackConfig entries, and each entry
 * describes one pack with its category, purchase counts, child gacha entries, and prerelease and
 * gacha-point details. PackConfig derives layout flags from Category and picks which id names its
 * effect and UI resources. The texture path methods use that id to format asset names and resolve
 * them through the resources manager. Purchase reward lists are read from JSON by
 * SetSpecialPackRewardsList and by the PrereleasePurchaseInfo constructor. PackChildGachaInfo maps
 * free-campaign ids to icons and ribbons.
 */
using System.Collections.Generic;
using UnityEngine;
using Cute;
using LitJson;

namespace Wizard
{
	public class PackInfo : HeaderData
	{
		#region Properties
		public List<PackConfig> dataList { get { return m_dataList; } }
		/// <summary>
		/// Starts as an empty list rather than null, so callers can iterate dataList before
		/// anything is added.
		/// </summary>
		private List<PackConfig> m_dataList = new List<PackConfig> ();
		#endregion Properties
	}

	public class PackBannerData
	{
		public string BannerFileName { get; set; }
		public string BannerTitle { get; set; } 
	}

	public partial class PackConfig
	{
		#region Properties
		/// <summary>
		/// パックid
		/// </summary>
		public int PackId { get; set; }

		/// <summary>
		/// 基礎パックid.スペシャルパックにおいて、それを作ったもとになったパックの基礎パックに該当するパック
		/// </summary>
		public int BasePackId { get; set; }

		/// <summary>
		/// パックのガチャ区分
		/// </summary>
		public int GachaType { get; set; }

		/// <summary>
		/// パック名
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// パック説明文
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// スリーブid
		/// </summary>
		public int SleeveId { get; set; }

		/// <summary>
		/// スペシャルスリーブid
		/// </summary>
		public int SpecialSleeveId { get; set; }

		/// <summary>
		/// Window表示用カテゴリ
		/// </summary>
		public PackCategory Category { get; set; }

		/// <summary>
		/// パックのリソース名用パックID
		/// </summary>
		public int OverrideDrawEffectPackId { get; set; }

		/// <summary>
		/// パックのUIリソース名用パックID
		/// </summary>
		public int OverrideUIEffectPackId { get; set; }

		/// <summary>
		/// 購入回数をUI上に表示する際に、非表示にするかどうか
		/// </summary>
		public bool IsHideNotEnoughBuy { get; set; }

		/// <summary>
		/// 購入回数
		/// </summary>
		public int OpenCount { get; set; }

		/// <summary>
		/// 購入回数上限
		/// </summary>
		public int OpenCountLimit { get; set; }

		/// <summary>
		/// 残り時間
		/// </summary>
		public RemainTime RemainTime { get; set; }

		/// <summary>
		/// 残りステップアップ回数
		/// </summary>
		public int RemainStepupOpenCount { get; set; }

		/// <summary>
		/// 合計ステップアップ回数
		/// </summary>
		public int TotalStepupOpenCount { get; set; }

		/// <summary>
		/// NEWかどうか
		/// </summary>
		public bool IsNew { get; set; }

		/// <summary>
		/// t's交換所で差し替えるポスターのID
		/// </summary>
		public int TsExchangePosterId { get; set; }

		/// <summary>
		/// ガチャPOINT情報
		/// </summary>
		public GachaPointData GachaPointData { get; set; }

		/// <summary>
		/// The getter-only list keeps the same instance, and its contents drive EnableBuyPack,
		/// GetTicketId, CanFreeBuyInfo and the pack icon name.
		/// </summary>
		public List<PackChildGachaInfo> ChildGachaInfoList { get; } = new List<PackChildGachaInfo>();

		/// <summary>
		/// 特殊レイアウトを使用するかどうか
		/// </summary>
		public bool IsSpecialLayout
		{
			get
			{
				// True for the special, limited special, legend, free leader skin, rotation
				// starter and legend-and-leader-skin single categories. This flag feeds
				// IsUseLongPoster, IsUsePackPointLayout and GetGachaIdForEffectResource.
				return IsSpecialCardPack || IsLegendCardPack || Category == PackCategory.FreePackLeaderSkin || Category == PackCategory.RotationStarterCardPack || Category == PackCategory.LegendAndLeaderSkinSinglePack;
			}
		}

		/// <summary>
		///特殊レイアウトの場合、縦長の大きいポスターを使用するかどうか
		/// </summary>
		public bool IsUseLongPoster
		{
			get
			{
				// Mirrors IsSpecialLayout exactly, so any category added there also switches to
				// the long poster.
				return IsSpecialLayout;
			}
		}

		/// <summary>
		/// Gives false for special layouts and for prerelease packs, and true for every other pack.
		/// </summary>
		public bool IsUsePackPointLayout
		{
			get
			{
				// 特殊レイアウトは表記無し
				if (IsSpecialLayout)
				{
					return false;
				}

				// 限定ガチャ
				if (IsPrerelease)
				{
					return false;
				}

				return true;
			}
		}

		/// <summary>
		///スペシャル系パックかどうか
		/// </summary>
		public bool IsSpecialCardPack
		{
			get
			{
				return Category == PackCategory.SpecialCardPack || Category == PackCategory.LimitedSpecialCardPack;
			}
		}

		public bool IsNeedRemainTime
		{
			get
			{
				// Unlike IsSpecialLayout, this includes LeaderSkinPack and leaves out the legend
				// and rotation starter packs.
				return IsSpecialCardPack || Category == PackCategory.FreePackLeaderSkin || Category == PackCategory.LeaderSkinPack || Category == PackCategory.LegendAndLeaderSkinSinglePack;
			}
		}

		/// <summary>
		///伝説ボックスパックかどうか
		/// </summary>
		public bool IsLegendCardPack
		{
			get
			{
				return Category == PackCategory.LegendCardPack;
			}
		}
		/// <summary>
		///初期ローテーションボックスパックかどうか
		/// </summary>
		public bool IsRotationStarterCardPack
		{
			get
			{
				return Category == PackCategory.RotationStarterCardPack;
			}
		}

		public bool IsShowAppealImage
		{
			get
			{
				// Only the LeaderSkinPack category shows the appeal image.
				return Category == PackCategory.LeaderSkinPack;
			}
		}

		/// <summary>
		/// LeaderSkinPack always uses OverrideDrawEffectPackId, whatever the other checks say.
		/// Special layouts and pack ids flagged by the two GachaUI checks also take the override,
		/// and every other pack uses its own PackId. For example, a leader skin pack with PackId
		/// 100 and override 90 returns 90.
		/// </summary>
		public int GetGachaIdForEffectResource()
		{
			if (Category == PackCategory.LeaderSkinPack)
			{
				// リーダースキンボックスはガチャID取り合いを起こしているため、特例で分岐を追加
				return OverrideDrawEffectPackId;
			}
			if (IsSpecialLayout || GachaUI.IsAdditionalPackId(PackId) || GachaUI.IsTsSkinPickupPackId(PackId))
			{
				return OverrideDrawEffectPackId;
			}
			else
			{
				return PackId;
			}
		}

		/// <summary>
		/// Only special card packs swap in OverrideUIEffectPackId. A legend pack therefore names
		/// its draw effect after the override id but its UI assets after PackId.
		/// </summary>
		public int GetGachaIdForUIResource()
		{
			if (IsSpecialCardPack)
			{
				return OverrideUIEffectPackId;
			}
			else
			{
				return PackId;
			}
		}

		#region 限定ガチャ用
		/// <summary>
		/// 限定ガチャかどうか（0購入回数もここに該当するように作成しています）
		/// </summary>
		public bool IsPrerelease { get; set; }

		/// <summary>
		/// 限定ガチャ用パックの情報
		/// </summary>
		public PrereleasePurchaseInfo PrereleasePurchaseInfo { get; set; }

		/// <summary>
		/// スペシャルパック購入の特典リストが存在するかどうか
		/// </summary>
		public bool IsExistSpecialPackPurchaseRewards
		{
			get
			{
				return SpecialPackRewardsList != null;
			}
		}

		/// <summary>
		/// スペシャルパック購入の特典リスト
		/// </summary>
		public List<PurchaseRewardInfo> SpecialPackRewardsList { get; private set; }

		/// <summary>
		/// 有効期限情報
		/// </summary>
		public ShopExpirtyInfo ExpirtyInfo { get; set; }
		#endregion 限定ガチャ用
		#endregion Properties

		#region Methods
		/// <summary>
		/// スペシャルパック購入の特典リストを追加する
		/// </summary>
		/// <param name="parentJsonData">親（api shop/get_all_pack_info 内の情報）</param>
		public void SetSpecialPackRewardsList(JsonData parentJsonData)
		{
			// nullチェック
			if (!parentJsonData.Keys.Contains("gacha_purchase_reward"))
			{
				// Without the key, the method returns and leaves SpecialPackRewardsList as it was.
				// If it was never set, IsExistSpecialPackPurchaseRewards stays false.
				return;
			}

			// Every call that finds the key builds a new list, so calling it again replaces the
			// rewards instead of appending duplicates.
			SpecialPackRewardsList = new List<PurchaseRewardInfo>();
			JsonData json = parentJsonData["gacha_purchase_reward"];

			for (int i = 0; i < json.Count; i++)
			{
				JsonData data = json[i];
				PurchaseRewardInfo rewardInfo = new PurchaseRewardInfo();

				// 報酬情報リストの登録
				JsonData rewardData = data["reward_list"];
				// Each entry of reward_list becomes one ShopCommonRewardInfo, and an empty array
				// leaves RewardInfoList empty.
				for (int rewardIndex = 0; rewardIndex < rewardData.Count; rewardIndex++)
				{
					ShopCommonRewardInfo commonRewardInfo = new ShopCommonRewardInfo();
					commonRewardInfo.Type = rewardData[rewardIndex]["reward_type"].ToInt();
					commonRewardInfo.UserGoodsId = rewardData[rewardIndex]["reward_detail_id"].ToLong();
					commonRewardInfo.Num = rewardData[rewardIndex]["reward_number"].ToInt();

					rewardInfo.RewardInfoList.Add(commonRewardInfo);
				}

				// n十連目の購入特典
				int purchaseCount = data["purchase_count"].ToInt() / 10;
				// Integer division by 10 turns the purchase count into a count of ten-pack rounds
				// before it fills the Shop_0186 text. For example, 30 gives 3 and 25 gives 2.
				rewardInfo.PurchaseNthText = Data.SystemText.Get("Shop_0186", purchaseCount.ToString());

				// True/False
				rewardInfo.IsGet = data["is_received"].ToBoolean();

				SpecialPackRewardsList.Add(rewardInfo);
			}
		}

		/// <summary>
		/// ポスター表示用のパス取得
		/// </summary>
		public string GetPackPosterTexturePath(bool isFetch)
		{
			int id = GetGachaIdForUIResource();

			string posterName;
			// The prerelease poster takes precedence over an exchange poster, which takes
			// precedence over the plain one. For example, id 5 with TsExchangePosterId 3 and no
			// prerelease gives card_pack_5_poster_3.
			if (IsPrerelease)
			{
				posterName = string.Format("card_pack_{0}_poster_pre", id);
			}
			else if (TsExchangePosterId > 0)
			{
				posterName = string.Format("card_pack_{0}_poster_{1}", id, TsExchangePosterId);
			}
			else
			{
				posterName = string.Format("card_pack_{0}_poster", id);
			}

			return Toolbox.ResourcesManager.GetAssetTypePath(posterName, ResourcesManager.AssetLoadPathType.ShopCardPack, isFetch);
		}

		/// <summary>
		/// ポスター表示用のパス取得
		/// </summary>
		public string GetPackBounsPosterTexturePath(bool isFetch)
		{
			// The bonus poster has no prerelease or exchange variant, and it always uses the UI
			// resource id.
			string posterName = string.Format("card_pack_{0}_poster_bonus", GetGachaIdForUIResource());
			return Toolbox.ResourcesManager.GetAssetTypePath(posterName, ResourcesManager.AssetLoadPathType.ShopCardPack, isFetch);
		}

		/// <summary>
		/// タイトルアイコン表示用のパス取得
		/// </summary>
		public string GetPackTitleLogoTexturePath(bool isFetch)
		{
			int id = GetGachaIdForUIResource();

			// Prerelease packs load the logo name with the _pre suffix, and all other packs load
			// the plain logo.
			var titleLogo = IsPrerelease ?
				string.Format("card_pack_{0}_logo_01_pre", id) :
				string.Format("card_pack_{0}_logo_01", id);

			return Toolbox.ResourcesManager.GetAssetTypePath(titleLogo, ResourcesManager.AssetLoadPathType.ShopCardPack, isFetch);
		}

		/// <summary>
		/// タイトルアイコン表示用のパス取得
		/// </summary>
		public string GetPackIconTexturePath(bool isFetch)
		{
			// The icon is named after the ticket id rather than the UI id, so when a TICKET_MULTI
			// child exists its goods id names the icon.
			int id = GetTicketId();
			string iconFileName = string.Format("card_pack_{0}_icon", id);
			return Toolbox.ResourcesManager.GetAssetTypePath(iconFileName, ResourcesManager.AssetLoadPathType.ShopCardPack, isFetch);
		}

		/// <summary>
		/// 太鼓ロゴ表示用のパス取得
		/// </summary>
		public string GetPackDrumrollLogoTexturePath(bool isFetch)
		{
			int id = GetGachaIdForUIResource();
			string drumrollLogo = string.Format("card_pack_{0}_logo_02", id);
			return Toolbox.ResourcesManager.GetAssetTypePath(drumrollLogo, ResourcesManager.AssetLoadPathType.ShopCardPack, isFetch);
		}
		#endregion Methods

		/// <summary>
		/// 購入可能判定
		/// </summary>
		/// <returns>購入可能ならtrue</returns>
		public bool EnableBuyPack()
		{
			// Returns true as soon as any child entry can be bought, and returns false when the
			// list is empty.
			var isAble = false;

			for (int i = 0; i < ChildGachaInfoList.Count; i++)
			{
				// ショップ枠=スキンボックスは条件が異なる
				if (ChildGachaInfoList[i].PackType == GachaUI.CardPackType.FREE_PACK_WITH_SKIN
				 || ChildGachaInfoList[i].PackType == GachaUI.CardPackType.FREE_PACKS)
				{
					// イベント無料枠
					if (ChildGachaInfoList[i].AvailableCount > 0)
					{
						isAble = true;
						break;
					}
				}

				// CostGoodsCount queries PlayerStaticData on each read, so this result follows the
				// player's current item stock.
				if (ChildGachaInfoList[i].CostGoodsCount > 0)
				{
					isAble = true;
					break;
				}
			}

			return isAble;
		}

		/// <summary>
		/// チケットIDを取得
		/// </summary>
		public int GetTicketId()
		{
			var ticketId = PackId;
			// Find returns the first TICKET_MULTI child. Its long UserGoodsId is narrowed to int,
			// and PackId is kept when no such child exists.
			var ticketInfo = ChildGachaInfoList.Find(x => x.PackType == GachaUI.CardPackType.TICKET_MULTI);
			if (ticketInfo != null)
			{
				ticketId = (int)ticketInfo.UserGoodsId;
			}

			return ticketId;
		}

		/// <summary>
		/// Returns the first FREE_PACKS child or null. FREE_PACK_WITH_SKIN children are not matched
		/// here.
		/// </summary>
		public PackChildGachaInfo CanFreeBuyInfo()
		{
			foreach (var n in ChildGachaInfoList)
			{
				if (n.PackType == GachaUI.CardPackType.FREE_PACKS)
				{
					return n;
				}
			}
			return null;
		}

		/// <summary>
		/// Getter-only and initialized empty, so the banner list instance is never null.
		/// </summary>
		public List<PackBannerData> ListPackBanner { get; } = new List<PackBannerData>();
		public int SelectedClassId { get; set; } = 10;
	}

	public class PackChildGachaInfo
	{
		// 最終週間3週記念のイベント無料パックのID
		private const int CAMPAIGN_EVERYDAY_10_FREE_PACKS_ID = 15;

		// 最終週間3週記念の伝説ボックスパックのID
		private const int CAMPAIGN_LEGEND_AND_SKIN_ID = 16;

		// 8周年のイベント無料パックのID
		private const int CAMPAIGN_8TH_10_FREE_PACKS_ID = 24;

		// 8周年の伝説ボックスパックのID
		private const int CAMPAIGN_8TH_LEGEND_AND_SKIN_ID = 25;

		// 2024冬キャンペーンイベント無料パックのID
		private const int CAMPAIGN_2024_WINTER_FREE_PACKS_ID = 50;

		public int GachaId { get; set; }
		public GachaUI.CardPackType PackType { get; set; }
		public int Cost { get; set; }
		public long UserGoodsId { get; set; }
		/// <summary>
		/// Computed on every read from the player's item count for the goods id cast to int, and
		/// never stored.
		/// </summary>
		public int CostGoodsCount { get { return PlayerStaticData.GetItemNum((int)UserGoodsId); } }

		public bool IsDailySingle { get; set; }
		public int AvailableCount { get; set; }
		public int PackCountBuyPer { get; set; }
		public string CampaignName { get; set; }
		public int OverrideIncreaseGachaPoint { get; set; }

		public int? FreeGachaCampaignId { get; set; }
		/// <summary>
		/// Comparing the nullable id gives false when FreeGachaCampaignId is null. The winter
		/// campaign id is not part of this set.
		/// </summary>
		public bool IsShowAnniversaryIcon => FreeGachaCampaignId == CAMPAIGN_EVERYDAY_10_FREE_PACKS_ID
													|| FreeGachaCampaignId == CAMPAIGN_LEGEND_AND_SKIN_ID
													|| FreeGachaCampaignId == CAMPAIGN_8TH_10_FREE_PACKS_ID
													|| FreeGachaCampaignId == CAMPAIGN_8TH_LEGEND_AND_SKIN_ID;
		public string AnniversaryIconSpriteName
		{
			get
			{
				// Ids 15 and 16 map to icon_7th, ids 24 and 25 map to icon_8th, and null or any
				// other id gives an empty string.
				switch (FreeGachaCampaignId)
				{
					case CAMPAIGN_EVERYDAY_10_FREE_PACKS_ID:
					case CAMPAIGN_LEGEND_AND_SKIN_ID:
						return "icon_7th";
					case CAMPAIGN_8TH_10_FREE_PACKS_ID:
					case CAMPAIGN_8TH_LEGEND_AND_SKIN_ID:
						return "icon_8th";
					default:
						return string.Empty;
				}
			}
		}
		/// <summary>
		/// The pink ribbon appears only for the two legend-and-skin campaign ids.
		/// </summary>
		public bool IsShowPinkRibbon => FreeGachaCampaignId == CAMPAIGN_LEGEND_AND_SKIN_ID
										|| FreeGachaCampaignId == CAMPAIGN_8TH_LEGEND_AND_SKIN_ID;
		/// <summary>
		/// True only for the winter free-pack campaign id.
		/// </summary>
		public bool IsShowWinterUI => FreeGachaCampaignId == CAMPAIGN_2024_WINTER_FREE_PACKS_ID;

		public bool IsFreePack => PackType == GachaUI.CardPackType.FREE_PACKS;
	}

	public class PrereleasePurchaseInfo
	{
		public int CurrentCount { get; private set; }
		public int LimitCount { get; private set; }
		public int PreReleasePointCurent { get; private set; }
		public int PreReleasePointLimit { get; private set; }
		public int TicketRupyCountCurrent { get; private set; }
		public int TicketRupyCountLimit { get; private set; }
		/// <summary> ルピチケで交換できる限定ガチャ数 </summary>
		public int TicketRupyCountRemain
		{
			get
			{
				// Takes the smaller of the overall remaining count and the ticket-and-rupy
				// remaining count. For example, with LimitCount 10 and CurrentCount 4 the overall
				// remainder is 6, with ticket limit 5 and ticket current 2 that remainder is 3,
				// and the result is 3.
				int a = this.LimitCount - this.CurrentCount;
				int b = this.TicketRupyCountLimit - this.TicketRupyCountCurrent;
				return Mathf.Min(a, b);
			}
		}
		public RemainTime RemainTime { get; private set; }
		public List<PurchaseRewardInfo> RewardsList { get; private set; }

		/// <summary> 回数制限があるかどうか </summary>
		public bool IsCountLimitedPrerelease { get { return LimitCount != 0; } }

		#region Constructor
		/// <summary>
		/// Counters come from JSON, but the remaining time is built from
		/// Prerelease.Instance.EndTime and the given serverTime. Rewards are parsed the same way as
		/// in SetSpecialPackRewardsList.
		/// </summary>
		public PrereleasePurchaseInfo(JsonData json, double serverTime)
		{
			this.CurrentCount = json["purchase_count"].ToInt();
			this.LimitCount = json["purchase_limit_count"].ToInt();
			this.PreReleasePointCurent = json["pre_release_point"].ToInt();
			this.PreReleasePointLimit = json["pre_release_point_limit"].ToInt();
			this.TicketRupyCountCurrent = json["open_count_by_ticket_and_rupy"].ToInt();
			this.TicketRupyCountLimit = json["open_count_limit_by_ticket_and_rupy"].ToInt();
			this.RemainTime = new RemainTime(Prerelease.Instance.EndTime.ToString(), serverTime);

			this.RewardsList = new List<PurchaseRewardInfo>();

			JsonData json_rewards = json["purchase_reward_list"];

			for (int i = 0; i < json_rewards.Count; ++i)
			{
				JsonData data = json_rewards[i];

				PurchaseRewardInfo rewardInfo = new PurchaseRewardInfo();

				JsonData json_reward_list = data["reward_list"];
				for (int j = 0; j < json_reward_list.Count; ++j)
				{
					ShopCommonRewardInfo commonRewardInfo = new ShopCommonRewardInfo();

					commonRewardInfo.Type = json_reward_list[j]["reward_type"].ToInt();
					commonRewardInfo.UserGoodsId = json_reward_list[j]["reward_detail_id"].ToLong();
					commonRewardInfo.Num = json_reward_list[j]["reward_number"].ToInt();

					rewardInfo.RewardInfoList.Add(commonRewardInfo);
				}

				// n十連目の購入特典
				int purchaseCount = data["purchase_count"].ToInt();
				// Unlike SetSpecialPackRewardsList, the purchase count is used as-is and goes into
				// the Shop_0205 text.
				rewardInfo.PurchaseNthText = Data.SystemText.Get("Shop_0205", purchaseCount.ToString());

				// True/False
				rewardInfo.IsGet = data["is_received"].ToBoolean();

				this.RewardsList.Add(rewardInfo);
			}
		}
		#endregion Constructor

		/// <summary>
		/// 購入可能な回数を返す
		/// </summary>
		/// <returns></returns>
		public int GetAbleBuyPackNum()
		{
			// Counts only the overall limit and ignores the ticket-and-rupy cap that
			// TicketRupyCountRemain applies. For example, limit 10 and current 4 give 6.
			return LimitCount - CurrentCount;
		}
	}

	public class GachaPointData
	{

		public int GachaPoint { get; private set; }
		/// <summary> 交換に必要なポイント </summary>
		public int ExchangeableGachaPoint { get; private set; }
		/// <summary> 交換可能かどうか </summary>
		public bool IsExchangeableGachaPoint { get; private set; }
		/// <summary> 交換できるパックID </summary>
		public int GachaPointPackId { get; set; }
		/// <summary> 増加ガチャpointの数 </summary>
		public int IncreaseGachaPoint { get; set; }

		#region Constructor
		/// <summary>
		/// Reads five fields from one JSON object. GachaPointPackId and IncreaseGachaPoint can be
		/// overwritten later through their public setters.
		/// </summary>
		public GachaPointData(JsonData json)
		{
			this.GachaPoint = json["gacha_point"].ToInt();
			this.ExchangeableGachaPoint = json["exchangeable_gacha_point"].ToInt();
			this.IsExchangeableGachaPoint = json["is_exchangeable_gacha_point"].ToBoolean();
			this.GachaPointPackId = json["pack_id"].ToInt();
			this.IncreaseGachaPoint = json["increase_gacha_point"].ToInt();
		}
		#endregion Constructor
	}
}

using System;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The user's rank in each format as the load answer gave it (Data.Load.data._userRank): rank,
	/// battle and master points, master and grand master ranks, the promotion match being played,
	/// and the rank icon of a format.
	/// </summary>
	public partial class PlayerStaticData
	{
		public enum RankTexSize
		{
			S,
			L,
		}

		//! The first master rank; the grand master ranks follow it.
		public const int MASTER_RANK_ID = 25;

		//! Games played of the promotion match under way in the current format, and their wins and losses.
		public static int UserPromotionMatchCount
		{
			get { return RankOf(Data.CurrentFormat).user_promotion_match.match_count; }
			set { RankOf(Data.CurrentFormat).user_promotion_match.match_count = value; }
		}

		public static int UserPromotionWinCount
		{
			get { return RankOf(Data.CurrentFormat).user_promotion_match.win; }
			set { RankOf(Data.CurrentFormat).user_promotion_match.win = value; }
		}

		public static int UserPromotionLoseCount
		{
			get { return RankOf(Data.CurrentFormat).user_promotion_match.lose; }
			set { RankOf(Data.CurrentFormat).user_promotion_match.lose = value; }
		}

		//! Set while the result screen shows a promotion match.
		public static bool UserPromotionFlag { get; set; }

		private static Format _rankTextureFormat = Format.Rotation;

		private static UserRank RankOf(Format format)
		{
			UserRank[] ranks = Data.Load != null && Data.Load.data != null ? Data.Load.data._userRank : null;
			if (ranks == null || (int)format < 0 || (int)format >= ranks.Length || ranks[(int)format] == null)
			{
				return new UserRank();
			}
			return ranks[(int)format];
		}

		public static int UserRank(Format format) { return RankOf(format).rank; }
		public static int UserRankCurrentFormat() { return UserRank(Data.CurrentFormat); }
		public static int UserBattlePoint(Format format) { return RankOf(format).battle_point; }
		public static int UserBattlePointCurrentFormat() { return UserBattlePoint(Data.CurrentFormat); }
		public static int UserMasterPoint(Format format) { return RankOf(format).master_point; }
		public static int UserMasterPointCurrentFormat() { return UserMasterPoint(Data.CurrentFormat); }

		//! Of Rotation and Unlimited, the format the user ranks higher in (Rotation on a tie).
		public static Format HighRankFormat()
		{
			return UserRank(Format.Unlimited) > UserRank(Format.Rotation) ? Format.Unlimited : Format.Rotation;
		}

		public static int UserRankHighAllFormat() { return UserRank(HighRankFormat()); }
		public static int UserBattlePointHighFormat() { return UserBattlePoint(HighRankFormat()); }

		public static int UserMasterPointHighAllFormat()
		{
			return Math.Max(UserMasterPoint(Format.Rotation), UserMasterPoint(Format.Unlimited));
		}

		public static bool IsMasterRank(Format format) { return UserRank(format) >= MASTER_RANK_ID; }
		public static bool IsMasterRankCurrentFormat() { return IsMasterRank(Data.CurrentFormat); }
		public static bool IsGrandMasterRank(Format format) { return UserRank(format) > MASTER_RANK_ID; }
		public static bool IsGrandMasterRankCurrentFormat() { return IsGrandMasterRank(Data.CurrentFormat); }

		//! True at the highest rank of the rank table.
		public static bool IsMaxRank(Format format)
		{
			RankInfo last = LastRankInfo();
			return last != null && UserRank(format) >= last.RankId;
		}

		//! Points earned since the current rank was reached.
		public static int UserBattlePointEachRank(Format format)
		{
			RankInfo info = Data.Load.data.GetRankInfo(format, UserRank(format));
			return Math.Max(0, UserBattlePoint(format) - (info != null ? info.accumulate_point : 0));
		}

		public static int UserBattlePointEachRankCurrentFormat() { return UserBattlePointEachRank(Data.CurrentFormat); }

		//! Points still needed for the next rank; 0 at the highest rank.
		public static int UserNextRankExp(Format format)
		{
			if (IsMaxRank(format))
			{
				return 0;
			}
			RankInfo next = Data.Load.data.GetRankInfo(format, UserRank(format) + 1);
			return next == null ? 0 : Math.Max(0, next.accumulate_point - UserBattlePoint(format));
		}

		//! Whether the promotion match's game at index won (the results are bits, oldest first).
		public static bool UserPromotionIsWin(int index)
		{
			return (RankOf(Data.CurrentFormat).user_promotion_match.battle_result & (1 << index)) != 0;
		}

		/// <summary>Loads the rank icons of the format in both sizes for AttachUserRankTexture.</summary>
		public static void LoadUserRankTexture(Format format)
		{
			_rankTextureFormat = format;
			string rank = UserRank(format).ToString("00");
			LoadProfileTexture(rank, RankPathType(RankTexSize.S));
			LoadProfileTexture(rank, RankPathType(RankTexSize.L));
		}

		public static void AttachUserRankTexture(UITexture texture, RankTexSize size)
		{
			if (texture != null)
			{
				texture.mainTexture = LoadProfileTexture(UserRank(_rankTextureFormat).ToString("00"), RankPathType(size));
			}
		}

		/// <summary>The rank changed from beforeRank to afterRank: the icons of the new rank are loaded.</summary>
		public static void ReLoadUserRankTexture(string beforeRank, string afterRank, Format format)
		{
			if (beforeRank == afterRank)
			{
				return;
			}
			_rankTextureFormat = format;
			LoadProfileTexture(afterRank, RankPathType(RankTexSize.S));
			LoadProfileTexture(afterRank, RankPathType(RankTexSize.L));
		}

		private static Cute.ResourcesManager.AssetLoadPathType RankPathType(RankTexSize size)
		{
			return size == RankTexSize.S ? Cute.ResourcesManager.AssetLoadPathType.RankIcon_S : Cute.ResourcesManager.AssetLoadPathType.RankIcon_L;
		}

		private static RankInfo LastRankInfo()
		{
			if (Data.Load == null || Data.Load.data == null || Data.Load.data.RankInfoList.Count == 0)
			{
				return null;
			}
			return Data.Load.data.RankInfoList[Data.Load.data.RankInfoList.Count - 1];
		}
	}
}

/*
 * Maps a reward's goods type to the label text and the sort position it gets in a reward list. The
 * two switches cover the same types, so a type added to one should also be added to the other.
 * Master data is read to tell premium sleeves from normal ones in both methods, and premium
 * degrees from normal ones for the label only.
 */
using System;
using static Wizard.Data;
// using Data.Master;  (Data.Master is a field, not a namespace: its managers are reached through it below)

namespace Wizard
{
	public class GachaUtil
	{
		public static string GetRewardListGoodsTypeName (UserGoods userGoods)
		{
			switch (userGoods.GoodsType) {
			case UserGoods.Type.Sleeve:
				if (!Data.Master.SleeveMgr.Get (userGoods.Id).IsPremiumSleeve) {
					return SystemText.Get ("Shop_0227");
				} else {
					return SystemText.Get ("Shop_0230");
				}
			case UserGoods.Type.Emblem:
				return SystemText.Get ("Shop_0228");
			case UserGoods.Type.Degree:
				if (!Data.Master.DegreeMgr.Get ((int)userGoods.Id).IsPremium) {
					return SystemText.Get ("Shop_0231");
				} else {
					return SystemText.Get ("Shop_0250");
				}
			case UserGoods.Type.Skin:
				return SystemText.Get ("Shop_0229");
			case UserGoods.Type.MyPageBG:
				return SystemText.Get ("MyPage_0102");
			// An unknown type logs an error and returns an empty string instead of throwing.
			default:
				Debug.LogError (string.Format ("unsupported UserGoods.Type : {0}", userGoods.GoodsType), null);
				return string.Empty;
			}
		}

		public static int GetRewardListSortIndex (UserGoods userGoods)
		{
			switch (userGoods.GoodsType) {
			case UserGoods.Type.Sleeve:
				if (!Data.Master.SleeveMgr.Get (userGoods.Id).IsPremiumSleeve) {
					return 2;
				} else {
					return 3;
				}
			case UserGoods.Type.Emblem:
				return 1;
			case UserGoods.Type.Degree:
				return 4;
			case UserGoods.Type.Skin:
				return 0;
			case UserGoods.Type.MyPageBG:
				return 5;
			// An unknown type gets int.MaxValue, so an ascending sort places it after every known
			// type. Degrees always get 4, whether premium or not.
			default:
				Debug.LogError (string.Format ("unsupported UserGoods.Type : {0}", userGoods.GoodsType), null);
				return int.MaxValue;
			}
		}
	}
}

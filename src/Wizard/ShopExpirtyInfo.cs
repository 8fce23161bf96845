using System;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// When a product (pack, sleeve, battle pass, arena entry with crystals) stops being sold, as
	/// its sales_period_info tells: {end_time, is_display_end_time}. Without an end time no text
	/// is shown.
	/// </summary>
	public class ShopExpirtyInfo
	{
		public DateTime EndTime { get; private set; }

		public bool HasEndTime { get; private set; }

		/// <summary>
		/// Whether the purchase dialogs show the end of sales.
		/// </summary>
		public bool IsEnableText { get; private set; }

		public ShopExpirtyInfo()
		{
		}

		public ShopExpirtyInfo(JsonData data)
		{
			if (data == null || !data.IsObject)
			{
				return;
			}
			DateTime end;
			HasEndTime = DateTime.TryParse(data.GetValueOrDefault("end_time", string.Empty), out end);
			EndTime = end;
			IsEnableText = HasEndTime && data.GetValueOrDefault("is_display_end_time", true);
		}

		/// <summary>
		/// The end of sales in the player's local time.
		/// </summary>
		public string GetText()
		{
			return IsEnableText ? ConvertTime.ToLocal(EndTime, ConvertTime.FORMAT.TIME_DATE_LONG) : string.Empty;
		}
	}
}

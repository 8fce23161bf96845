using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// The player's data that tasks fill from the server's answers and screens read: one static
	/// member or nested holder per answer. Partial: each holder may sit in its own file.
	/// </summary>
	public partial class Data
	{
		/// <summary>
		/// Format the player is playing or building for now.
		/// </summary>
		public static Format CurrentFormat = Format.Rotation;

		/// <summary>
		/// Features under maintenance, from the last answer that listed them.
		/// </summary>
		public static List<NetworkDefine.MAINTENANCE_TYPE> MaintenanceCodeList = new List<NetworkDefine.MAINTENANCE_TYPE>();

		/// <summary>
		/// Deck format numbers as the APIs send them (deck_format).
		/// </summary>
		private static readonly Dictionary<Format, int> apiFormatNumbers = new Dictionary<Format, int>()
		{
			{Format.Rotation, 1},
			{Format.Unlimited, 2},
			{Format.None, 0},
			{Format.PreRotation, 3},
			{Format.Sealed, 4},
			{Format.MyRotation, 5},
			{Format.TwoPick, 10},
			{Format.Hof, 31},
			{Format.Windfall, 33},
			{Format.Avatar, 39},
			{Format.All, 100},
			{Format.Crossover, 104},
		};

		public static int FormatConvertApi(Format format)
		{
			int number;
			return apiFormatNumbers.TryGetValue(format, out number) ? number : 0;
		}

		/// <summary>
		/// The format an API number stands for; an unknown number is Format.None.
		/// </summary>
		public static Format ParseApiFormat(int apiFormat)
		{
			foreach (KeyValuePair<Format, int> pair in apiFormatNumbers)
			{
				if (pair.Value == apiFormat)
				{
					return pair.Key;
				}
			}
			return Format.None;
		}

		/// <summary>
		/// Replaces the maintenance list with the numbers the server listed.
		/// </summary>
		public static void UpdateMaintenance(JsonData maintenanceList)
		{
			MaintenanceCodeList = ParseMaintenance(maintenanceList);
		}

		/// <summary>
		/// Updates only the maintenance types of targets: each is set when received lists it and
		/// cleared when it does not; other types stay as they are.
		/// </summary>
		public static void UpdateMaintenance(List<NetworkDefine.MAINTENANCE_TYPE> targets, List<NetworkDefine.MAINTENANCE_TYPE> received)
		{
			foreach (NetworkDefine.MAINTENANCE_TYPE type in targets)
			{
				MaintenanceCodeList.Remove(type);
				if (received != null && received.Contains(type))
				{
					MaintenanceCodeList.Add(type);
				}
			}
		}

		public static List<NetworkDefine.MAINTENANCE_TYPE> ParseMaintenance(JsonData maintenanceList)
		{
			List<NetworkDefine.MAINTENANCE_TYPE> maintenanceTypeList = new List<NetworkDefine.MAINTENANCE_TYPE>();
			if (maintenanceList == null || !maintenanceList.IsArray)
			{
				return maintenanceTypeList;
			}
			for (int i = 0; i < maintenanceList.Count; i++)
			{
				maintenanceTypeList.Add((NetworkDefine.MAINTENANCE_TYPE)maintenanceList[i].ToInt());
			}
			return maintenanceTypeList;
		}

		/// <summary>
		/// The first free deck number, from deck/get_empty_deck_number.
		/// </summary>
		public static EmptyDeckInfo EmptyDeckInfo = new EmptyDeckInfo();

		/// <summary>
		/// The last mission list an answer carried.
		/// </summary>
		public class MissionInfoData
		{
			public MissionInfoDetail data = new MissionInfoDetail();
		}

		public static MissionInfoData MissionInfo = new MissionInfoData();

		/// <summary>
		/// One value per format, made by the factory on first read.
		/// </summary>
		public class FormatTable<T>
		{
			private readonly Dictionary<Format, T> values = new Dictionary<Format, T>();
			private readonly System.Func<Format, T> factory;

			public FormatTable(System.Func<Format, T> factory)
			{
				this.factory = factory;
			}

			public T this[Format format]
			{
				get
				{
					T value;
					if (!values.TryGetValue(format, out value))
					{
						value = factory(format);
						values[format] = value;
					}
					return value;
				}
				set { values[format] = value; }
			}
		}
	}
}

/*
 * Reads one campaign state from a response object and its headers. It then answers whether the
 * campaign runs now, and which sprite and sound a grade uses. Parse must run first, since
 * IsWithinPeriod estimates server time from the header's servertime plus the real seconds since
 * Parse.
 */
using LitJson;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// 宝箱アップグレードキャンペーン (Data.TreasureBoxCp)。勝利で思い出 (memory) がたまり、
	/// MaxMemory に届くと宝箱のグレードが上がる。期間中に受け取れる宝箱があれば、マイページで開封演出を出す。
	/// 応答の upgrade_treasure_box_info を Parse で読む。
	/// </summary>
	public class TreasureBoxCp
	{
		/// <summary>グレード (0..4) → 宝箱の絵の番号 (box_2pick_0N)</summary>
		public static readonly int[] GRADE_TO_TREASURE_BOX_ID = new int[] { 1, 2, 3, 4, 5 };

		/// <summary>グレード1..4 の宝箱を開ける演出の長さ (秒)。添字はグレード-1</summary>
		public static readonly float[] OPEN_TREASURE_BOX_TIME = new float[] { 2.0f, 2.5f, 3.0f, 3.5f };

		/// <summary>これ以上のグレードは特別な開封音</summary>
		private const int SPECIAL_SE_GRADE = 3;

		private const string TREASURE_SPRITE_NAME_FORMAT = "txt_treasure_box_grade_{0}";

		public int CurrentGrade { get; private set; }

		public int NextGrade { get; private set; }

		public int MaxGrade { get; private set; }

		public int CurrentMemory { get; private set; }

		public int MaxMemory { get; private set; }

		public long StartUnixTime { get; private set; }

		public long EndUnixTime { get; private set; }

		/// <summary>今の宝箱を開けた (このキャンペーンでは受け取り済み)</summary>
		public bool IsTreasureBoxOpened { get; private set; }

		/// <summary>開けられる宝箱がある (マイページで開封演出を出す)</summary>
		public bool IsReceivable { get; set; }

		/// <summary>応答を受け取った時点のサーバー時刻と端末の時刻</summary>
		private long _serverTime;
		private float _receivedRealtime;

		public void Parse(JsonData info, JsonData headers)
		{
			CurrentGrade = info.GetValueOrDefault("current_grade", 0);
			// The default max grade is the last index of the grade table, 4. The default next
			// grade is one above the current, or 0 once the current reaches the max; e.g. current
			// 4 with max 4 gives 0.
			MaxGrade = info.GetValueOrDefault("max_grade", GRADE_TO_TREASURE_BOX_ID.Length - 1);
			NextGrade = info.GetValueOrDefault("next_grade", CurrentGrade < MaxGrade ? CurrentGrade + 1 : 0);
			CurrentMemory = info.GetValueOrDefault("current_memory", 0);
			MaxMemory = info.GetValueOrDefault("max_memory", 0);
			StartUnixTime = ReadLong(info, "start_time");
			EndUnixTime = ReadLong(info, "end_time");
			IsTreasureBoxOpened = info.GetValueOrDefault("is_opened", 0) != 0;
			IsReceivable = info.GetValueOrDefault("is_receivable", 0) != 0;
			// Without headers the server time starts at 0, so the period check then uses only the
			// seconds since Parse.
			_serverTime = headers != null ? ReadLong(headers, "servertime") : 0;
			_receivedRealtime = Time.realtimeSinceStartup;
		}

		/// <summary>今がキャンペーン期間か (サーバー時刻で見る)</summary>
		public bool IsWithinPeriod()
		{
			// An end time of 0, read for an absent key, means no period, whatever the start.
			if (EndUnixTime == 0)
			{
				return false;
			}
			// Elapsed real time is cut to whole seconds. For example, servertime 1000 and 2.7 s
			// later gives now 1002, which is inside a period from 1000 to 1003; the end itself is
			// excluded.
			long now = _serverTime + (long)(Time.realtimeSinceStartup - _receivedRealtime);
			return StartUnixTime <= now && now < EndUnixTime;
		}

		public static string GetTreasureSpriteName(int grade)
		{
			return string.Format(TREASURE_SPRITE_NAME_FORMAT, grade);
		}

		public static Se.TYPE GetGradeSE(int grade)
		{
			// Grades 3 and up get the special open sound, so grade 2 gives the normal one.
			return grade >= SPECIAL_SE_GRADE ? Se.TYPE.SYS_BOX_OPEN_SP : Se.TYPE.SYS_2PICK_BOX_OPEN;
		}

		private static long ReadLong(JsonData json, string key)
		{
			JsonData value;
			// A missing or null key reads as 0.
			if (json.TryGetValue(key, out value) && value != null)
			{
				return value.ToLong();
			}
			return 0;
		}
	}
}

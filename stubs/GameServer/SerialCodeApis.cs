// Stand-in for the game's server, serial codes part: the codes it holds (serial_codes.txt beside this file: code, reward type, detail id, number, message), each giving its present to the present box once.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		public const string SERIAL_CODES_PATH = "stubs/GameServer/serial_codes.txt";

		//! The codes held, by code: their rows of the data file.
		private readonly Dictionary<string, string[]> serialCodes = ShippedTable(SERIAL_CODES_PATH).Where(cols => cols.Length > 3).ToDictionary(cols => cols[0].Trim(), cols => cols);
		//! The codes already used.
		private readonly HashSet<string> serialCodesUsed = new HashSet<string>();

		private void RegisterSerialCodes()
		{
			handlers["campaign/regist_serial_code"] = RegistSerialCode;
		}

		/// <summary>
		/// campaign/regist_serial_code {serial_code}: a held code not used yet puts its present in the
		/// user's present box and is used up; a used or unknown code is refused.
		/// </summary>
		private JsonObject RegistSerialCode(Call c)
		{
			string code = Str(c.Body, "serial_code").Trim();
			string[] row;
			if (!serialCodes.TryGetValue(code, out row) || !serialCodesUsed.Add(code))
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			GivePresent(c.User, int.Parse(row[1]), long.Parse(row[2]), int.Parse(row[3]), row.Length > 4 ? row[4] : "");
			return new JsonObject { ["is_complete"] = true, ["serial_code"] = code };
		}
	}
}

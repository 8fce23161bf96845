// Stand-in for the game's server, account part: social account links, transfer codes and passwords, account deletion reservations, kept per user in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		public const int CONNECT_LINK = 1;
		public const int CONNECT_UNLINK = 2;
		public const int CONNECT_TAKE_OVER = 3;
		public const int DELETE_RESERVE_DAYS = 30;

		public partial class User
		{
			//! Social accounts linked, by account type.
			public Dictionary<string, string> SocialAccounts = new Dictionary<string, string>();
			public string TransitionPassword;
			public DateTime? DeleteDeadline;
			//! After a take-over, the account this device moved to: its requests are that user's.
			public int MovedTo;
		}

		private void RegisterAccount()
		{
			handlers["account/update_social_account"] = UpdateSocialAccount;
			handlers["account/get_game_data_by_social_account"] = c => ChainedData(c, SocialOwner(c), null);
			// The stand-in keeps no iCloud data, so none verifies.
			handlers["account/check_icloud_user"] = c => new JsonObject { ["icloud_data_verified"] = false };
			handlers["account/get_facebook_nonce"] = c => new JsonObject { ["nonce"] = Guid.NewGuid().ToString("N") };
			handlers["account/publish_transition_code"] = PublishPassword;
			handlers["account/publish_account_transition_code_with_two"] = PublishPassword;
			handlers["account/get_account_transition_status_with_two"] = c => new JsonObject { ["status"] = c.User.TransitionPassword == null ? 0 : 1 };
			handlers["account/delete_account_transition_code_with_two"] = c => { c.User.TransitionPassword = null; return new JsonObject { ["status"] = 0 }; };
			handlers["account/get_game_data_by_transition_code"] = c => { User o = PasswordOwner(c); return ChainedData(c, o, o == null ? null : o.TransitionPassword); };
			handlers["account/update_transition_code"] = TakeOverByPassword;
			handlers["account/update_region_code"] = c => { c.User.CountryCode = Str(c.Body, "region_code", c.User.CountryCode); return new JsonObject(); };
			handlers["account_delete_reservation/reserve"] = c => { c.User.DeleteDeadline = DateTime.UtcNow.AddDays(DELETE_RESERVE_DAYS); return new JsonObject { ["account_delete_reservation_cancelable_deadline"] = Time(c.User.DeleteDeadline.Value) }; };
			handlers["account_delete_reservation/cancel"] = c => { c.User.DeleteDeadline = null; return new JsonObject(); };
			handlers["account/delete_user_data"] = c => { users.TryRemove(c.User.ViewerId, out _); return new JsonObject(); };
		}

		/// <summary>
		/// connect_type 1 links the social account to this user, 2 unlinks it, 3 moves this device
		/// to the user that holds the link (answered in the header as the viewer id).
		/// </summary>
		private JsonObject UpdateSocialAccount(Call c)
		{
			string type = Str(c.Body, "social_account_type");
			string id = Str(c.Body, "social_account_id");
			if (id == "")
			{
				id = Str(c.Body, "sns_token");
			}
			switch (Int(c.Body, "connect_type"))
			{
			case CONNECT_LINK:
				if (id == "" || (SocialOwner(c) != null && SocialOwner(c) != c.User))
				{
					c.ResultCode = RESULT_BAD_REQUEST;
					return null;
				}
				c.User.SocialAccounts[type] = id;
				break;
			case CONNECT_UNLINK:
				c.User.SocialAccounts.Remove(type);
				break;
			case CONNECT_TAKE_OVER:
				User owner = SocialOwner(c);
				if (owner == null)
				{
					c.ResultCode = RESULT_BAD_REQUEST;
					return null;
				}
				MoveDevice(c, owner);
				break;
			default:
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			return new JsonObject { ["achieved_info"] = new JsonObject(), ["social_account_list"] = new JsonObject(c.User.SocialAccounts.Select(p => new KeyValuePair<string, JsonNode>(p.Key, p.Value))) };
		}

		/// <summary>
		/// The device of the asking user now plays the owner's account.
		/// </summary>
		private static void MoveDevice(Call c, User owner)
		{
			if (owner != c.User)
			{
				c.User.MovedTo = owner.ViewerId;
				owner.MovedTo = 0;
			}
			owner.Udid = c.Udid;
			c.User = owner;
		}

		private User SocialOwner(Call c)
		{
			string type = Str(c.Body, "social_account_type");
			string id = Str(c.Body, "social_account_id");
			if (id == "")
			{
				id = Str(c.Body, "sns_token");
			}
			return id == "" ? null : users.Values.FirstOrDefault(u => u.SocialAccounts.TryGetValue(type, out string held) && held == id);
		}

		private User PasswordOwner(Call c)
		{
			User u;
			string password = Str(c.Body, "password");
			return users.TryGetValue(Int(c.Body, "input_viewer_id"), out u) && u.TransitionPassword != null && u.TransitionPassword == password ? u : null;
		}

		/// <summary>
		/// The user found (chained) beside the user asking (now): names and ranks; nothing found
		/// gives empty data.
		/// </summary>
		private JsonObject ChainedData(Call c, User other, string password)
		{
			if (other == null)
			{
				return new JsonObject();
			}
			JsonObject data = new JsonObject
			{
				["chained_viewer_id"] = other.ViewerId.ToString(),
				["name"] = other.Name,
				["rank"] = new JsonObject { ["1"] = "Rank 0", ["2"] = "Rank 0" },
				["now_name"] = c.User.Name,
				["now_rank"] = new JsonObject { ["1"] = "Rank 0", ["2"] = "Rank 0" },
			};
			if (password != null)
			{
				data["password"] = password;
			}
			return data;
		}

		private JsonObject PublishPassword(Call c)
		{
			// The password the player chose (the transfer code's), else one the server makes (the reservation's).
			string sent = Str(c.Body, "password");
			c.User.TransitionPassword = sent != "" ? sent : Guid.NewGuid().ToString("N").Substring(0, 8);
			return new JsonObject { ["password"] = c.User.TransitionPassword, ["status"] = 1 };
		}

		/// <summary>
		/// Moves this device to the user of the viewer id and password; the password is used up.
		/// </summary>
		private JsonObject TakeOverByPassword(Call c)
		{
			User owner = PasswordOwner(c);
			if (owner == null)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			owner.TransitionPassword = null;
			MoveDevice(c, owner);
			return new JsonObject { ["chained_viewer_id"] = owner.ViewerId };
		}
	}
}

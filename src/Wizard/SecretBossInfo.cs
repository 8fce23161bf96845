using LitJson;

namespace Wizard
{
	/// <summary>
	/// The secret (hidden) boss a boss rush opens: the character shown on its quest button.
	/// </summary>
	public class SecretBossInfo
	{
		public int CharaId { get; private set; }

		/// <summary>
		/// From {chara_id}.
		/// </summary>
		public SecretBossInfo(JsonData data)
		{
			CharaId = data.GetValueOrDefault("chara_id", 0);
		}
	}
}

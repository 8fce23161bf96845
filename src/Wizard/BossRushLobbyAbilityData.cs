using LitJson;

namespace Wizard
{
	/// <summary>
	/// An ability the player holds in a boss rush run: the card that shows it, its name, the
	/// skill it gives the player's side in battle, its text and whether the card is foil.
	/// </summary>
	public class BossRushLobbyAbilityData
	{
		public int DisplayCardId { get; private set; }
		public string Name { get; private set; }
		public string Skill { get; private set; }
		public string SkillDescText { get; private set; }
		public bool IsFoil { get; private set; }

		/// <summary>
		/// From {card_id, name, skill, skill_desc_text, is_foil}.
		/// </summary>
		public BossRushLobbyAbilityData(JsonData data)
		{
			DisplayCardId = data.GetValueOrDefault("card_id", 0);
			Name = data.GetValueOrDefault("name", string.Empty);
			Skill = data.GetValueOrDefault("skill", string.Empty);
			SkillDescText = data.GetValueOrDefault("skill_desc_text", string.Empty);
			IsFoil = data.GetValueOrDefault("is_foil", false);
		}
	}
}

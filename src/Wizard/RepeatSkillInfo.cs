namespace Wizard
{
	/// <summary>
	/// A skill a card repeats at a timing (on a target side), kept in the card's apply
	/// information; a removal waits as a reservation until the timing has passed.
	/// </summary>
	public class RepeatSkillInfo
	{
		public string Timing { get; private set; }
		public string Target { get; private set; }
		public SkillBase Skill { get; private set; }
		public bool IsRemoveReservation { get; set; }

		public RepeatSkillInfo(string timing, string target, SkillBase skill)
		{
			Timing = timing;
			Target = target;
			Skill = skill;
		}
	}
}

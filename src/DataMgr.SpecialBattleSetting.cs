public partial class DataMgr
{
	public partial class SpecialBattleSetting
	{
		/// <summary>The skills given to the player's leader, as the start answer wrote them.</summary>
		public string PlayerAttachSkillText { get { return PlayerAttachSkill; } }

		public string EnemyAttachSkillText { get { return EnemyAttachSkill; } }

		/// <summary>The life the player's leader starts the battle with (a story battle's is its max; a boss rush's is the run's, of PlayerMaxLife).</summary>
		public int PlayerStartMaxLife { get { return PlayerStartLife; } }

		/// <summary>The enemy's leader starts at its full life, so its start life is its max.</summary>
		public int EnemyStartMaxLife { get { return EnemyStartLife; } }

		public string IdOverrideInBattleLogText { get { return IdOverrideInBattleLog; } }

		public string TokenDrawEffectOverrideText { get { return PlayerTokenDrawEffectOverride; } }
	}
}

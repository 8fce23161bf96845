namespace Wizard
{
	/// <summary>
	/// One leader of the class character master: the leader (chara), the class it leads, the skin
	/// it shows and its name. The fields carry the master's column names so the JSON maps onto them.
	/// </summary>
	public class ClassCharacterMasterData
	{
		public int chara_id;
		public int class_id;
		public int skin_id;
		public string chara_name;
		public CardBasePrm.ClanType clan;
		public bool is_usable;
		public bool hide_class_name;
		public string _className;
		// The name of the class character's mesh and images.
		public string path;
		// The character keeps its pose when its class evolves.
		public bool IsNoEvolveShift;
		// The character is mirrored when it stands on the opponent's side.
		public bool IsOpponentReverse;

		// The colour set of a class's frames and names: one a class.
		public int ClassColorId { get { return (int)clan; } }

		/// <summary>
		/// Whether the user owns this leader, from the user's leader list.
		/// </summary>
		public bool IsAcquired { get; set; }

		/// <summary>
		/// Whether the skin is newly acquired and not yet looked at (the skin list marks it NEW).
		/// </summary>
		public bool IsNew { get; set; }

		/// <summary>The skin has been looked at: no longer NEW.</summary>
		// The player got the character (a leader skin): new until seen.
		public void Acquired()
		{
			if (!IsAcquired)
			{
				IsNew = true;
			}
			IsAcquired = true;
		}

		public void UnsetNew()
		{
			IsNew = false;
		}
	}
}

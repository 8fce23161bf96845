namespace Wizard
{
	public partial class QuestSelectionPage
	{
		/// <summary>What the quest selection opens on when it is entered (DataMgr.QuestFirstSelectType).</summary>
		public enum FirstSelectType
		{
			NONE,
			BOSS_RUSH,
		}
	}
}

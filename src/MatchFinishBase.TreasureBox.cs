/// <summary>
/// The treasure box campaign's upgrade shown after a battle (upgrade_treasure_box_info of the
/// finish answer).
/// </summary>
public partial class MatchFinishBase
{
	public Wizard.TreasureBoxCpResultInfo TreasureBoxCpResultInfo = new Wizard.TreasureBoxCpResultInfo();
}

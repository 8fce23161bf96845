/*
 * Holds two-pick candidates and the deck being built; the deck starts with zero cards, while
 * candidate cards and class ids stay null until set.
 */
using Wizard;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

/// <summary>
/// 2pickに向けての情報
/// </summary>
public class RoomTwoPickInfo
{
	public CandidateCardInfo candidateCardInfo;
	public int[] candidateClassIds;
	public CandidateChaos CandidateChaos;
	public Deck deckData;

	public RoomTwoPickInfo()
	{
		this.deckData = new Deck();
		this.deckData.cardIds = new int[0];

		CandidateChaos = new CandidateChaos();
	}
}

/*
 * A quest item with no behaviour beyond QuestItemBase.
 */
namespace Wizard
{
	public class QuestItem : QuestItemBase
	{
	}
}

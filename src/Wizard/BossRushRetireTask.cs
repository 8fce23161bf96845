/*
 * Sends the boss-rush retire request with no parameters and default parsing.
 */
namespace Wizard
{
  public class BossRushRetireTask : BaseTask
  {
    public BossRushRetireTask()
    {
      type = ApiType.Type.BossRushRetire;
    }
  }
}

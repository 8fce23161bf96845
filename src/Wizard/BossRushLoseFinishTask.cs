/*
 * Sends the boss-rush lose-finish request with no parameters and default parsing.
 */
namespace Wizard
{
  public class BossRushLoseFinishTask : BaseTask
  {
    public BossRushLoseFinishTask()
    {
      type = ApiType.Type.BossRushLoseFinish;
    }
  }
}

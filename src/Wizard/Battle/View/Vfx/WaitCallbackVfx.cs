/*
 * A waiting vfx that ends only when a caller invokes Callback.
 */
namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// コールバック関数を呼び出したら終了する待ち演出
	/// </summary>
	public class WaitCallbackVfx : VfxBase
	{
		public void Callback()
        {
            IsEnd = true;
        }
	}
}

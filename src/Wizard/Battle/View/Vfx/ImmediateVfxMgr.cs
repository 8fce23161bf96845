/*
 * A lazily created singleton that forwards each registered vfx to the current battle manager's
 * VfxMgr as an immediate vfx.
 */
namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// ユーザのアクションを起こさず、一瞬でフィールドに出す特殊な装置
	/// </summary>
	public class ImmediateVfxMgr
	{
		private static ImmediateVfxMgr _instance;

		public static ImmediateVfxMgr GetInstance()
		{
			if (_instance == null)
			{
				_instance = new ImmediateVfxMgr();
			}

			return _instance;
		}

		private ImmediateVfxMgr() { }

		public void Register(VfxBase vfx)
		{
			BattleManagerBase.GetIns().VfxMgr.RegisterImmediateVfx(vfx);
		}
	}
}

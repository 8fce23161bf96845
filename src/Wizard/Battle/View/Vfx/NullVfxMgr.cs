/*
 * A singleton VfxMgr whose Update, Cancel and immediate registration do nothing and which always
 * reports ended, so any vfx handed to it is dropped unplayed.
 */
namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Vfxを供給も再生もしない
	/// </summary>
	public class NullVfxMgr : VfxMgr
	{
		private static NullVfxMgr _instance;

		public static NullVfxMgr GetInstance()
		{
			if (_instance == null)
			{
				_instance = new NullVfxMgr();
			}

			return _instance;
		}

		private NullVfxMgr() { }

		public override void Update(float dt) { }
		public override void Cancel() { }
		public override bool IsEnd { get { return true; } }
		public override void RegisterImmediateVfx<T>(T vfx) { }
	}
}

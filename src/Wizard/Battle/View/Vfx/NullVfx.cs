/*
 * Both classes are do-nothing vfx singletons that report as already ended. NullVfx also reports
 * itself empty through IsVfxNonEmpty, so VfxWithLoading skips playing it as loading.
 * NotEmptyNullVfx keeps the base answer instead.
 */
namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// 何もしないVfx（nullではなく実体があるが、何もしない）
	/// </summary>
	public class NullVfx : VfxBase
	{
		private static NullVfx _instance;

		public static NullVfx GetInstance()
		{
			if (_instance == null)
			{
				_instance = new NullVfx();
			}

			return _instance;
		}

		/// <summary>
		/// Protected rather than private, so a subclass can still construct one.
		/// </summary>
		protected NullVfx() { }
		public override bool IsEnd { get { return true; } }
		public override bool IsVfxNonEmpty() { return false; }
	}

	/// <summary>
	/// 何もしないが、IsVfxNonEmpty() では空として扱われないVfx
	/// </summary>
	public class NotEmptyNullVfx : VfxBase
	{
		private static NotEmptyNullVfx _instance;

		public static NotEmptyNullVfx GetInstance()
		{
			if (_instance == null)
			{
				_instance = new NotEmptyNullVfx();
			}

			return _instance;
		}

		protected NotEmptyNullVfx() { }
		public override bool IsEnd { get { return true; } }
	}
}

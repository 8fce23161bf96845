namespace Wizard
{
	/// <summary>
	/// The sealed mode. Its data (pool, entry and my-page reply) lives in Data.ArenaData.
	/// </summary>
	public static class SealedController
	{
		/// <summary>
		/// Drops the sealed data held from the last reply, so a new my-page reply starts from an
		/// empty arena state.
		/// </summary>
		public static void RemoveDataAndAsset()
		{
			Data.ArenaData = new ArenaData();
		}
	}
}

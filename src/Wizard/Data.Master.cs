namespace Wizard
{
	public partial class Data
	{
		/// <summary>
		/// The master tables, read again by MasterDataMgr.Refresh at title start.
		/// </summary>
		public static MasterDataMgr Master = new MasterDataMgr();
	}
}

using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// The home's masters: sleeves (Master/sleeve) and the home backgrounds (Master/mypage_custom_bg),
	/// read the first time they are asked for.
	/// </summary>
	public partial class MasterDataMgr
	{
		private SleeveMgr _sleeveMgr;
		private Dictionary<string, MyPageCustomBGMasterData> _myPageCustomBGMaster;

		public SleeveMgr SleeveMgr
		{
			get
			{
				if (_sleeveMgr == null)
				{
					_sleeveMgr = new SleeveMgr();
					foreach (string[] row in LoadRows("sleeve"))
					{
						_sleeveMgr.Add(new Sleeve(row));
					}
				}
				return _sleeveMgr;
			}
		}

		/// <summary>The background settings by background id.</summary>
		public Dictionary<string, MyPageCustomBGMasterData> MyPageCustomBGMaster
		{
			get
			{
				if (_myPageCustomBGMaster == null)
				{
					_myPageCustomBGMaster = new Dictionary<string, MyPageCustomBGMasterData>();
					foreach (string[] row in LoadRows("mypage_custom_bg"))
					{
						MyPageCustomBGMasterData data = new MyPageCustomBGMasterData(row);
						_myPageCustomBGMaster[data.Id] = data;
					}
				}
				return _myPageCustomBGMaster;
			}
		}
	}
}

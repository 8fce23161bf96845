using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// The home's masters: sleeves (Master/sleeve), emblems, titles and the home backgrounds (Master/mypage_custom_bg),
	/// read the first time they are asked for.
	/// </summary>
	public partial class MasterDataMgr
	{
		private SleeveMgr _sleeveMgr;
		private EmblemMgr _emblemMgr;
		private DegreeMgr _degreeMgr;
		private Dictionary<string, MyPageCustomBGMasterData> _myPageCustomBGMaster;

		private Dictionary<string, Dictionary<ClassCharaPrm.EmotionType, EmotionVoiceData>> _emotionDicCache;

		/// <summary>The leader skins' voice lines by skin id (the emotion master DataMgr reads).</summary>
		public Dictionary<string, Dictionary<ClassCharaPrm.EmotionType, EmotionVoiceData>> _emotionDic
		{
			get { return _emotionDicCache ?? (_emotionDicCache = DataMgr.LoadEmotionMaster()); }
		}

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

		/// <summary>
		/// The emblems (Master/emblem). The default emblem (Data.Load.data.DefaultEmblemId) is always
		/// there, since EmblemMgr.Get falls back to it.
		/// </summary>
		public EmblemMgr EmblemMgr
		{
			get
			{
				if (_emblemMgr == null)
				{
					_emblemMgr = new EmblemMgr();
					long defaultId = Data.Load.data != null ? Data.Load.data.DefaultEmblemId : 0;
					bool hasDefault = false;
					foreach (string[] row in LoadRows("emblem"))
					{
						Emblem emblem = new Emblem(row);
						hasDefault |= emblem._id == defaultId;
						_emblemMgr.Add(emblem);
					}
					if (!hasDefault)
					{
						_emblemMgr.Add(new Emblem(new[] { defaultId.ToString() }));
					}
				}
				return _emblemMgr;
			}
		}

		/// <summary>The titles (Master/degree).</summary>
		public DegreeMgr DegreeMgr
		{
			get
			{
				if (_degreeMgr == null)
				{
					_degreeMgr = new DegreeMgr();
					foreach (string[] row in LoadRows("degree"))
					{
						_degreeMgr.Add(new Degree(row));
					}
				}
				return _degreeMgr;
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

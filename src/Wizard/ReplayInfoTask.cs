/*
 * Holds two tasks. ReplayInfoTask fetches the replay list into Data.ReplayInfo.Items and, when the
 * reply carries a maintenance list, passes it to Data.UpdateMaintenance. BattleReportTask sends a
 * report about one battle together with app, OS and device details, and needs nothing from the
 * reply beyond the base result.
 */
using System.Collections.Generic;
// using Wizard.Scripts.Network.Define; (no such namespace in the project)

namespace Wizard
{

	/// <summary>
	/// リプレイリストの情報取得リクエスト.
	/// </summary>
	public class ReplayInfoTask : BaseTask
	{
		public ReplayInfoTask()
		{
			type = ApiType.Type.ReplayInfo;
		}

		/// <summary>
		/// パラメータを設定する.
		/// </summary>
		public void SetParameter()
		{
			var param = new ReplayInfoTaskParam();
			Params = param;
		}

		protected override int Parse()
		{
			var result = base.Parse();

			if (result != ReturnCode.OK)
			{
				return result;
			}
			var replayInfoItemList = new List<ReplayInfoItem>();

			var replayListData = this.ResponseData["data"]["replay_list"];

			for ( int i = 0; i < replayListData.Count; i++ )
			{
				replayInfoItemList.Add(new ReplayInfoItem(replayListData[i]));
			}

			// The whole item list is replaced, in server order.
			Data.ReplayInfo.Items = replayInfoItemList;

			// Maintenance state is touched only when the key is present. The received ints are
			// cast to MAINTENANCE_TYPE and handed over with the fixed set of four replay-related
			// types.
			if ( ResponseData["data"].Keys.Contains( "feature_maintenance_list" ) )
			{
				var newMaintenance = new List<NetworkDefine.MAINTENANCE_TYPE>();
				var data = ResponseData["data"]["feature_maintenance_list"];

				for( int i=0; i < data.Count; i++ )
				{
					newMaintenance.Add( (NetworkDefine.MAINTENANCE_TYPE)data[i].ToInt());
				}

				Data.UpdateMaintenance( new List<NetworkDefine.MAINTENANCE_TYPE> () {
					NetworkDefine.MAINTENANCE_TYPE.REPLAY_ALL, NetworkDefine.MAINTENANCE_TYPE.NEWREPLAY_ALL,
					NetworkDefine.MAINTENANCE_TYPE.NEWREPLAY_EXCLUDE_ROTATION,
					NetworkDefine.MAINTENANCE_TYPE.NEWREPLAY_RECORD
				}, newMaintenance );
			}

			return result;
		}

		public class ReplayInfoTaskParam : BaseParam
		{

        }
	}

	public class BattleReportTask : BaseTask
	{
		public BattleReportTask()
		{
			type = ApiType.Type.BattleReport;
		}

		/// <summary>
		/// パラメータを設定する.
		/// </summary>
		public void SetParameter(long battle_id, int report_type, string report_text)
		{
			string osver = Cute.Toolbox.DeviceManager.GetOsVersion();
            string device = Cute.Toolbox.DeviceManager.GetDeviceName();
			// Builds the device text as the device name, a slash, then the graphics device name.
			device += "/" + Cute.Toolbox.DeviceManager.GetGraphicsDeviceName(false);
            
			var param = new BattleReportTaskParam();
			param.battle_id = battle_id;
			param.report_type = report_type;
			param.report_text = report_text;
			param.appver = Cute.Toolbox.DeviceManager.GetAppVersionName();
			param.osver = osver;
			param.device = device;

			Params = param;
		}

		/// <summary>
		/// Only the base result code matters here, and nothing from the reply is stored.
		/// </summary>
		protected override int Parse()
		{
			var result = base.Parse();

			return result;
		}


		public class BattleReportTaskParam : BaseParam
		{
			public long battle_id = 0;								//バトルID
			public int report_type = 0;                             //エラー種類 
			public string report_text = null;                       //エラーログ
			public string appver = null;					        // アプリバージョン
			public string osver = null;                             // OSのバージョン
			public string device = null;                            // デバイス名
		}
	}
}

/*
 * Reports the app version, platform kind, OS, model, device names, graphics device and an IPv4
 * address of this host. Two values are cached in fields: the version is read in Awake and read
 * again if still empty, and the address is looked up on first request and kept until
 * ClearIpAddress resets it.
 */
using System.Net;
using System.Net.Sockets;
using UnityEngine;

namespace Cute
{
	//! デバイスマネージャー: what the tasks send about the device.
	public class DeviceManager : MonoBehaviour, IManager
	{
		/// <summary>
		/// The numbers are explicit, so 3 and 4 go unused; GetDeviceType reports every platform
		/// other than iPhone and Android as PC (5).
		/// </summary>
		public enum DeviceType
		{
			iOS = 1,
			Android = 2,
			PC = 5,
		}

		private string _versionName = "";
		/// <summary>
		/// Null means not looked up yet; an empty string means the lookup ran and found nothing or
		/// threw, and that result is kept rather than retried.
		/// </summary>
		private string _ipAddress = null;

		void Awake()
		{
			SetVersionName();
		}

		//! アプリのバージョン名を取り込む.
		public void SetVersionName()
		{
			_versionName = Application.version;
		}

		public string GetAppVersionName()
		{
			if (string.IsNullOrEmpty(_versionName))
			{
				SetVersionName();
			}
			return _versionName;
		}

		public DeviceType GetDeviceType()
		{
			switch (Application.platform)
			{
				case RuntimePlatform.IPhonePlayer:
					return DeviceType.iOS;
				case RuntimePlatform.Android:
					return DeviceType.Android;
				default:
					return DeviceType.PC;
			}
		}

		public string GetOsVersion()
		{
			return SystemInfo.operatingSystem;
		}

		public string GetModelName()
		{
			return SystemInfo.deviceModel;
		}

		public string GetDeviceName()
		{
			return SystemInfo.deviceName;
		}

		public string GetDeviceUniqueIdentifier()
		{
			return SystemInfo.deviceUniqueIdentifier;
		}

		public string GetGraphicsDeviceName(bool withVersion)
		{
			return withVersion ? SystemInfo.graphicsDeviceName + " " + SystemInfo.graphicsDeviceVersion : SystemInfo.graphicsDeviceName;
		}

		//! 通信キャリア: a PC has none.
		public string GetCarrier()
		{
			return "";
		}

		//! 端末のIPアドレス (first IPv4 address of this host), looked up once until cleared.
		public string GetIpAddress()
		{
			if (_ipAddress == null)
			{
				_ipAddress = "";
				try
				{
					foreach (IPAddress address in Dns.GetHostAddresses(Dns.GetHostName()))
					{
						if (address.AddressFamily == AddressFamily.InterNetwork)
						{
							_ipAddress = address.ToString();
							break;
						}
					}
				}
				catch (System.Exception e)
				{
					Debug.LogWarning("GetIpAddress: " + e.Message);
				}
			}
			return _ipAddress;
		}

		public void ClearIpAddress()
		{
			_ipAddress = null;
		}
	}
}

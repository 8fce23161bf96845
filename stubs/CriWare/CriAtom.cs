// Stand-in for CRI ADX2 (CriWare.CriAtom and its cue sheets, categories and bus analyser): keeps the registered cue sheets and volumes, plays no sound.
using System.Collections.Generic;
using UnityEngine;

namespace CriWare
{
	public class CriAtom : MonoBehaviour
	{
		private static readonly Dictionary<string, CriAtomCueSheet> cueSheets = new Dictionary<string, CriAtomCueSheet>();
		private static bool busAnalyzer;
		private static string dspBusSetting;

		/// <summary>Registers a cue sheet; an already registered name gives the one it has.</summary>
		public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile, CriFsBinder binder = null)
		{
			CriAtomCueSheet sheet;
			if (cueSheets.TryGetValue(name, out sheet))
			{
				return sheet;
			}
			sheet = new CriAtomCueSheet { name = name, acbFile = acbFile, awbFile = awbFile, acb = new CriAtomExAcb(name) };
			cueSheets[name] = sheet;
			return sheet;
		}

		public static CriAtomCueSheet GetCueSheet(string name)
		{
			CriAtomCueSheet sheet;
			return name != null && cueSheets.TryGetValue(name, out sheet) ? sheet : null;
		}

		public static void RemoveCueSheet(string name)
		{
			CriAtomCueSheet sheet;
			if (name != null && cueSheets.TryGetValue(name, out sheet))
			{
				cueSheets.Remove(name);
				sheet.acb.Dispose();
			}
		}

		public static CriAtomExAcb GetAcb(string cueSheetName)
		{
			CriAtomCueSheet sheet = GetCueSheet(cueSheetName);
			return sheet != null ? sheet.acb : null;
		}

		public static void AttachDspBusSetting(string settingName)
		{
			dspBusSetting = settingName;
		}

		public static void SetBusAnalyzer(bool sw)
		{
			busAnalyzer = sw;
		}

		/// <summary>Nothing sounds, so every level reads 0.</summary>
		public static CriAtomExAsr.BusAnalyzerInfo GetBusAnalyzerInfo(string busName)
		{
			return new CriAtomExAsr.BusAnalyzerInfo { numChannels = 2, peakLevels = new float[8] };
		}

		public static void SetCategoryVolume(string name, float volume)
		{
			CriAtomExCategory.SetVolume(name, volume);
		}
	}

	public class CriAtomCueSheet
	{
		public string name = "";
		public string acbFile = "";
		public string awbFile = "";
		public CriAtomExAcb acb;
	}

	/// <summary>File-system binder handle; no files are bound here.</summary>
	public class CriFsBinder
	{
	}

	public static class CriAtomExCategory
	{
		private static readonly Dictionary<string, float> volumes = new Dictionary<string, float>();
		private static readonly HashSet<string> muted = new HashSet<string>();

		public static void SetVolume(string name, float volume)
		{
			volumes[name] = volume;
		}

		public static void Mute(string name, bool mute)
		{
			if (mute) muted.Add(name); else muted.Remove(name);
		}
	}

	public static class CriAtomExAsr
	{
		public struct BusAnalyzerInfo
		{
			public int numChannels;
			public float[] peakLevels;
		}
	}

	public static class CriAtomEx
	{
		public struct CueInfo
		{
			public int id;
			public string name;
			/// <summary>Milliseconds.</summary>
			public long length;
		}

		/// <summary>With no audio data a cue has no real length: every cue lasts this long (ms).</summary>
		public const long PlaceholderCueLength = 1000;
	}

	/// <summary>A loaded ACB: it has no data, so it reports one cue of the placeholder length.</summary>
	public class CriAtomExAcb : System.IDisposable
	{
		private bool disposed;
		public string Name { get; private set; }

		public CriAtomExAcb(string name)
		{
			Name = name;
		}

		public bool GetCueInfo(int index, out CriAtomEx.CueInfo info)
		{
			info = new CriAtomEx.CueInfo { id = index, name = Name, length = CriAtomEx.PlaceholderCueLength };
			return !disposed && index == 0;
		}

		public void Dispose()
		{
			disposed = true;
		}
	}
}

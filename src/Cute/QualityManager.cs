/*
 * Sets the engine's target frame rate and screen resolution, and grades the device from
 * SystemInfo: graphics memory gives one of four GPU levels, and system memory gives one of two
 * memory levels.
 */
using UnityEngine;

namespace Cute
{
	//! クオリティマネージャー: frame rate, resolution and the device's quality levels.
	public class QualityManager : MonoBehaviour, IManager
	{
		//! GPU性能の段階 (0..3).
		public enum GPUQualityLevel
		{
			Low = 0,
			Middle = 1,
			High = 2,
			Highest = 3,
		}

		//! メモリ量の段階 (0..1).
		public enum MemoryQualityLevel
		{
			Low = 0,
			High = 1,
		}

		private const int HIGH_MEMORY_MB = 3000;
		private const int HIGH_GRAPHICS_MEMORY_MB = 1024;

		/// <summary>
		/// The engine's frame rate changes only through SetFrameRate.
		/// </summary>
		private int _frameRate = 30;

		public int GetFrameRate()
		{
			return _frameRate;
		}

		public void SetFrameRate(int frameRate)
		{
			_frameRate = frameRate;
			Application.targetFrameRate = frameRate;
		}

		public GPUQualityLevel GetGPUQualityLevel()
		{
			int memory = SystemInfo.graphicsMemorySize;
			// The thresholds are 2048, 1024 and 512 MB, so a GPU reporting 1536 MB fails this test
			// and passes the next, giving High.
			if (memory >= HIGH_GRAPHICS_MEMORY_MB * 2)
			{
				return GPUQualityLevel.Highest;
			}
			if (memory >= HIGH_GRAPHICS_MEMORY_MB)
			{
				return GPUQualityLevel.High;
			}
			if (memory >= HIGH_GRAPHICS_MEMORY_MB / 2)
			{
				return GPUQualityLevel.Middle;
			}
			return GPUQualityLevel.Low;
		}

		public MemoryQualityLevel GetMemoryQualityLevel()
		{
			return SystemInfo.systemMemorySize >= HIGH_MEMORY_MB ? MemoryQualityLevel.High : MemoryQualityLevel.Low;
		}

		//! 解像度変更.
		public void ChangeResolution(int width, int height, bool fullscreen)
		{
			Screen.SetResolution(width, height, fullscreen);
		}
	}
}

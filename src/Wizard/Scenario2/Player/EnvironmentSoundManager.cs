/*
 * Starts and stops environment sounds by id through the game's sound manager, filling null fade
 * times with defaults. The "Sub_se" category volume is set through CRI Atom. Each id played is
 * tracked so StopAll can fade all of them out.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Scenario2.MasterData;

namespace Wizard.Scenario2.Player
{
	public class EnvironmentSoundManager
	{
		private static readonly string CATEGORY_NAME = "Sub_se";

		private readonly List<string> _notStopIds = new List<string>();

		private readonly float _defaultFadeInTime;

		private readonly float _defaultFadeOutTime;

		public EnvironmentSoundManager(float defaultVolume, float defaultFadeInTime, float defaultFadeOutTime)
		{
			this._defaultFadeInTime = defaultFadeInTime;
			this._defaultFadeOutTime = defaultFadeOutTime;
			SetVolume(defaultVolume);
		}

		public void SetVolume(float volume)
		{
			CriWare.CriAtom.SetCategoryVolume(CATEGORY_NAME, volume);
		}

		public void Play(string id, float startTime, float? fadeInTime)
		{
			if (!fadeInTime.HasValue)
			{
				fadeInTime = _defaultFadeInTime;
			}
			GameMgr.GetIns().GetSoundMgr().PlayEnvSound(id, fadeInTime.Value, (long)(startTime * 1000f));
			// An id played twice is listed twice, and each Stop removes one entry.
			_notStopIds.Add(id);
		}

		public void Stop(string id, float? fadeOutTime, bool isSkip)
		{
			if (!fadeOutTime.HasValue)
			{
				fadeOutTime = _defaultFadeOutTime;
			}
			GameMgr.GetIns().GetSoundMgr().StopEnvSound(id, fadeOutTime.Value, isSkip);
			_notStopIds.Remove(id);
		}

		public void StopAll(float? fadeOutTime)
		{
			// Stop removes the id at index 0 on each pass, so the loop ends after one call per
			// entry.
			while (_notStopIds.Any())
			{
				Stop(_notStopIds[0], fadeOutTime, false);
			}
		}
	}
}

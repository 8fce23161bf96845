/*
 * Plays, stops and cross-fades background music through the game's sound manager. Any fade time
 * left null is filled from defaults given at construction. The "Sub_bgm" category volume is set
 * through CRI Atom.
 */
using Wizard.Scenario2.MasterData;

namespace Wizard.Scenario2.Player
{
	public class BgmManager
	{
		private static readonly string CATEGORY_NAME = "Sub_bgm";

		private readonly float _defaultFadeInTimeWhenPlayTop;

		private readonly float _defaultFadeInTimeWhenPlayMiddle;

		private readonly float _defaultFadeOutTime;

		private readonly float _defaultCrossFadeOutTime;

		private readonly float _defaultCrossFadeInTime;

		public BgmManager(float defaultVolume, float defaultFadeInTimeWhenPlayTop, float defaultFadeInTimeWhenPlayMiddle, float defaultFadeOutTime, float defaultCrossFadeOutTime, float defaultCrossFadeInTime)
		{
			this._defaultFadeInTimeWhenPlayTop = defaultFadeInTimeWhenPlayTop;
			this._defaultFadeInTimeWhenPlayMiddle = defaultFadeInTimeWhenPlayMiddle;
			this._defaultFadeOutTime = defaultFadeOutTime;
			this._defaultCrossFadeOutTime = defaultCrossFadeOutTime;
			this._defaultCrossFadeInTime = defaultCrossFadeInTime;
			SetVolume(defaultVolume);
		}

		public void SetVolume(float volume)
		{
			CriWare.CriAtom.SetCategoryVolume(CATEGORY_NAME, volume);
		}

		public void Play(string id, float startTime, float? fadeInTime)
		{
			// Playing from the top and from a midpoint use different default fade-ins, and only an
			// exact 0 counts as the top.
			if (!fadeInTime.HasValue)
			{
				if (startTime == 0f)
				{
					fadeInTime = _defaultFadeInTimeWhenPlayTop;
				}
				else
				{
					fadeInTime = _defaultFadeInTimeWhenPlayMiddle;
				}
			}
			// Start time is given in seconds and passed as whole milliseconds, truncated: 1.2345 s
			// becomes 1234 ms.
			GameMgr.GetIns().GetSoundMgr().PlayBGM(id, fadeInTime.Value, (long)(startTime * 1000f));
		}

		public void Stop(float? fadeOutTime)
		{
			if (!fadeOutTime.HasValue)
			{
				fadeOutTime = _defaultFadeOutTime;
			}
			GameMgr.GetIns().GetSoundMgr().StopBGM(null, fadeOutTime.Value);
		}

		/// <summary>
		/// Cross-fade ignores the top-or-middle distinction and uses its own out and in defaults.
		/// </summary>
		public void CrossFade(string id, float startTime, float? fadeOutTime, float? fadeInTime)
		{
			if (!fadeOutTime.HasValue)
			{
				fadeOutTime = _defaultCrossFadeOutTime;
			}
			if (!fadeInTime.HasValue)
			{
				fadeInTime = _defaultCrossFadeInTime;
			}
			GameMgr.GetIns().GetSoundMgr().PlayCrossFadeBGM(id, fadeOutTime.Value, fadeInTime.Value, (long)(startTime * 1000f));
		}
	}
}

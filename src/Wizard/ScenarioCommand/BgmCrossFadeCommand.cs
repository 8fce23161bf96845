/*
 * Starts a cross-faded BGM change for a track found by ID and fills any unset fade time from the
 * scenario defaults. The mode is ignored, so this also runs when skipping.
 */
namespace Wizard.ScenarioCommand
{
  public class BgmCrossFadeCommand : CommandBase
  {
    public BgmCrossFadeCommandArgs Args { get; }
    public BgmCrossFadeCommand(CommandCtorParam param) : base(param, typeof(BgmCrossFadeCommandArgs))
    {
      Args = (BgmCrossFadeCommandArgs)BaseArgs;
    }

    protected override void DerivedExecute(CommandExecutionMode mode)
    {
      var bgmName = GetBgmName(Args.ID);
      CrossFadePlayBgm(bgmName, Args.FadeOutTimeSec, Args.FadeInTimeSec, Args.StartTimeSec);
    }

    private string GetBgmName(string id)
    {
      return ScenarioSystem.BgmList[id];
    }

    private void CrossFadePlayBgm(string bgmName, float? fadeOutTimeSec, float? fadeInTimeSec, float startTimeSec)
    {
      if (fadeOutTimeSec is null)
        fadeOutTimeSec = ScenarioSystem.BgmCrossFade_FadeOutTime;

      if (fadeInTimeSec is null)
        fadeInTimeSec = ScenarioSystem.BgmCrossFade_FadeInTime;

      // The start offset is converted from seconds to milliseconds and truncated by the cast: 1.5
      // gives 1500, and 0.0015 gives 1.
      GameMgr.GetIns().GetSoundMgr().PlayCrossFadeBGM(bgmName, fadeOutTimeSec.Value, fadeInTimeSec.Value, (long)(startTimeSec * 1000));
    }
  }
}

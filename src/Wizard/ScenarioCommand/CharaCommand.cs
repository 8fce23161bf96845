/*
 * Applies one scenario row to a character found by ID. The args class parses the row into nullable
 * fields, and each Set step changes the character only when its field was given. Some steps act
 * later rather than now. The valid period and valid time register handlers that hide the character
 * on a scenario event or a timer. The on-end-voice motion and face wait for the voice-end callback
 * unless the command runs in skip mode. The scale string also serves as a still flag, read by both
 * SetScale and SetIsStill.
 */
using System;
using UnityEngine;

namespace Wizard.ScenarioCommand
{
  public class CharaCommand : CommandBase
  {
    public CharaCommandArgs Args { get; }
    public CharaCommand(CommandCtorParam param) : base(param, typeof(CharaCommandArgs))
    {
      Args = (CharaCommandArgs)BaseArgs;
    }

    protected override void DerivedExecute(CommandExecutionMode mode)
    {
      var chara = GetCharaData(Args.ID);

      SetActive(chara, Args.IsDisplay);
      SetValidPeriod(chara, Args.ValidPeriod);
      SetValidTime(chara, Args.ValidTimeSec);
      SetPos(chara, Args.PosX, Args.PosY, Args.PosZ);
      SetPosOffset(chara, Args.PosOffsetX, Args.PosOffsetY, Args.PosOffsetZ);
      SetLayer(chara, Args.Layer);
      SetDir(chara, Args.Dir);
      SetScale(chara, Args.ScaleString);
      SetMotion(mode, chara, Args.Motion);
      SetFace(chara, Args.Face);
      // In skip mode the on-end-voice steps run at once, after SetMotion and SetFace, so their
      // values win. For example, with Motion "a" and MotionOnEndVoice "b", the character ends on
      // "b".
      SetMotionOnEndVoice(mode, chara, Args.MotionOnEndVoice);
      SetFaceOnEndVoice(mode, chara, Args.FaceOnEndVoice);
      // The still flag comes from the same scale string, so it changes only when a scale was
      // given.
      SetIsStill(chara, Args.ScaleString);
    }

    private Wizard.ScenarioData.CharaData GetCharaData(string id)
    {
      return ScenarioSystem.CharaList[id];
    }

    private void SetActive(Wizard.ScenarioData.CharaData chara, ScenarioFormat.SHOW? isDisplay)
    {
      if (isDisplay is not null)
      {
        chara.SetActive(isDisplay is ScenarioFormat.SHOW.ON);
      }
    }

    private void SetValidPeriod(Wizard.ScenarioData.CharaData chara, ScenarioFormat.CHARA_VALID_PERIOD? validPeriod)
    {
      if (validPeriod is not null)
      {
        switch (validPeriod)
        {
          case ScenarioFormat.CHARA_VALID_PERIOD.メッセージが終わるまで:
            // Each execution adds another handler, and the handler hides the character through
            // SetActive when the event fires.
            ScenarioSystem.OnEndMessageCallback += () => SetActive(chara, ScenarioFormat.SHOW.OFF);
            break;
          case ScenarioFormat.CHARA_VALID_PERIOD.次に遷移するまで:
            ScenarioSystem.OnTransNextCallback += () => SetActive(chara, ScenarioFormat.SHOW.OFF);
            break;

          // This is reached when the parsed integer cast to an enum value with no case here, so
          // the error shows up at execution rather than during parsing.
          default: throw new ArgumentOutOfRangeException(nameof(validPeriod));
        }
      }
    }

    private void SetValidTime(Wizard.ScenarioData.CharaData chara, float? timeSec)
    {
      if (timeSec is not null)
      {
        // The character is hidden once the timer for timeSec seconds completes. Like the period
        // handlers, the timer only hides the character and never shows it.
        ScenarioSystem.TimerMgr.Add(
          new Timer(timeSec.Value, () => SetActive(chara, ScenarioFormat.SHOW.OFF))
        );
      }
    }

    private void SetPos(Wizard.ScenarioData.CharaData chara, float? x, float? y, float? z)
    {
      if (x is not null || y is not null || z is not null)
      {
        chara.SetPos(x, y, z, false);
      }
    }

    private void SetPosOffset(Wizard.ScenarioData.CharaData chara, float? x, float? y, float? z)
    {
      if (x is not null || y is not null || z is not null)
      {
        chara.SetPosOffset(x, y, z);
      }
    }

    private void SetLayer(Wizard.ScenarioData.CharaData chara, ScenarioFormat.CHARA_LAYER? layer)
    {
      if (layer is not null)
      {
        chara.SetLayer(layer.Value);
      }
    }

    private void SetDir(Wizard.ScenarioData.CharaData chara, ScenarioFormat.DIR? dir)
    {
      if (dir is not null)
      {
        chara.SetDir(dir.Value);
      }
    }

    private void SetScale(Wizard.ScenarioData.CharaData chara, string scaleString)
    {
      if (scaleString is not null)
      {
        var scale = GetScale(scaleString);
        chara.SetScale(scale);
      }
    }

    private float GetScale(string scaleString)
    {
      // "CHARA_STILL_SCALE" selects the view's still scale. Any other text must parse as a number:
      // for example, "1.2" gives 1.2, and non-numeric text throws.
      return scaleString switch
      {
        "CHARA_STILL_SCALE" => ScenarioView.GetCharaStillScale(),

        _ => float.Parse(scaleString)
      };
    }

    private void SetMotion(CommandExecutionMode mode, Wizard.ScenarioData.CharaData chara, string motion)
    {
      if (motion is not null)
      {
        // Skip mode uses the character's skip variant for setting a motion.
        if (mode == CommandExecutionMode.Skip)
        {
          chara.SetMotionOnSkip(motion);
        }
        else
        {
          chara.SetMotion(motion);
        }
      }
    }

    private void SetFace(Wizard.ScenarioData.CharaData chara, string face)
    {
      if (face is not null)
      {
        chara.SetFace(face);
        // When the character reports IsSpeakFace for the new face, it is also added to the
        // scenario's speaking list.
        if (chara.IsSpeakFace)
        {
          ScenarioSystem.SpeakingCharaList.Add(chara);
        }
      }
    }

    private void SetMotionOnEndVoice(CommandExecutionMode mode, Wizard.ScenarioData.CharaData chara, string motion)
    {
      if (motion is not null)
      {
        // The lambda captures mode, so a deferred call takes the same branch in SetMotion that
        // this execution did.
        Action action = () => SetMotion(mode, chara, motion);

        // Skip mode applies the change now. Otherwise the change waits on the voice-end callback,
        // added alongside any handlers already there.
        if (mode == CommandExecutionMode.Skip) action();
        else ScenarioSystem.OnEndVoiceCallback += action;
      }
    }

    private void SetFaceOnEndVoice(CommandExecutionMode mode, Wizard.ScenarioData.CharaData chara, string face)
    {
      if (face is not null)
      {
        Action action = () => SetFace(chara, face);

        if (mode == CommandExecutionMode.Skip) action();
        else ScenarioSystem.OnEndVoiceCallback += action;
      }
    }

    private void SetIsStill(Wizard.ScenarioData.CharaData chara, string scaleString)
    {
      if (scaleString is not null)
      {
        // The flag is true only for the exact text "CHARA_STILL_SCALE", so a numeric scale clears
        // it.
        chara.SetIsStill(scaleString == "CHARA_STILL_SCALE");
      }
    }
  }

  public class CharaCommandArgs : CommandArgsBase
  {
    public string ID { get; private set; }
    public ScenarioFormat.SHOW? IsDisplay { get; private set; }
    public ScenarioFormat.CHARA_VALID_PERIOD? ValidPeriod { get; private set; }
    public float? ValidTimeSec { get; private set; }
    public float? PosX { get; private set; }
    public float? PosY { get; private set; }
    public float? PosZ { get; private set; }
    public float? PosOffsetX { get; private set; }
    public float? PosOffsetY { get; private set; }
    public float? PosOffsetZ { get; private set; }
    public ScenarioFormat.CHARA_LAYER? Layer { get; private set; }
    public ScenarioFormat.DIR? Dir { get; private set; }
    public string ScaleString { get; private set; }
    public string Face { get; private set; }
    public string Motion { get; private set; }
    public string FaceOnEndVoice { get; private set; }
    public string MotionOnEndVoice { get; private set; }

    public CharaCommandArgs(System.Collections.Generic.Dictionary<int, string> argDatas)
    {
      // The entries are positional and not in property order: PosZ comes after the delay time, and
      // the offset axes come last. Each parse throws on malformed text, and an argument that is
      // never set leaves its property null, so the command skips that step.
      var argActs = new Action<string>[]
      {
        value => ID = value,
        value => IsDisplay = (ScenarioFormat.SHOW)int.Parse(value),
        value => ValidPeriod = (ScenarioFormat.CHARA_VALID_PERIOD)int.Parse(value),
        value => ValidTimeSec = float.Parse(value),
        value => PosX = float.Parse(value),
        value => PosY = float.Parse(value),
        value => Layer = (ScenarioFormat.CHARA_LAYER)int.Parse(value),
        value => Dir = (ScenarioFormat.DIR)int.Parse(value),
        value => ScaleString = value,
        value => Face = value,
        value => Motion = value,
        value => FaceOnEndVoice = value,
        value => MotionOnEndVoice = value,
        value => SetDelayTime(value),
        value => PosZ = float.Parse(value),
        value => SetIsCancelDelayExec(value),
        value => PosOffsetX = float.Parse(value),
        value => PosOffsetY = float.Parse(value),
        value => PosOffsetZ = float.Parse(value)
      };

      SetArgs(argActs, argDatas);
    }
  }
}

/*
 * Applies one scenario row to a background or character effect found by type and ID. It works like
 * the character command: fields are parsed from the row as nullables and each is applied only when
 * present. Showing depends on the mode. In skip mode a hide always applies, but a show applies
 * only to looping effects. The valid period and valid time register handlers that later hide the
 * effect, and the effect can be attached to or detached from a character it follows.
 */
using System;
using UnityEngine;

namespace Wizard.ScenarioCommand
{
  public class EffectCommand : CommandBase
  {
    public EffectCommandArgs Args { get; }
    public EffectCommand(CommandCtorParam param) : base(param, typeof(EffectCommandArgs))
    {
      Args = (EffectCommandArgs)BaseArgs;
    }

    protected override void DerivedExecute(CommandExecutionMode mode)
    {
      // The effect is resolved once, and every step below acts on that same object.
      var effect = GetEffectData(Args.Type, Args.ID);

      // Active state and visibility are set by separate calls, and both can be given in one row.
      SetActive(mode, effect, Args.IsDisplay);
      SetVisibility(effect, Args.Visibility);
      SetValidPeriod(mode, effect, Args.ValidPeriod);
      SetValidTime(mode, effect, Args.ValidTimeSec);
      SetPos(effect, Args.PosX, Args.PosY, Args.PosZ);
      SetPosOffset(effect, Args.PosOffsetX, Args.PosOffsetY, Args.PosOffsetZ);
      SetDir(effect, Args.Dir);
      SetScale(effect, Args.ScaleString);
      SetFollowChara(effect, Args.FollowCharaId);
      SetLayer(effect, Args.Layer);
    }

    private Wizard.ScenarioData.PrefabData GetEffectData(ScenarioFormat.PREFAB_TYPE? type, string id)
    {
      // Only the background-effect type reads the background list. Any other type, including an
      // unset one, reads the character-effect list.
      return type == ScenarioFormat.PREFAB_TYPE.背景エフェクト ? ScenarioSystem.BgEffectList[id] : ScenarioSystem.CharaEffectList[id];
    }

    private void SetActive(CommandExecutionMode mode, Wizard.ScenarioData.PrefabData effect, ScenarioFormat.SHOW? isDisplay)
    {
      if (isDisplay is not null)
      {
        var isActive = isDisplay is ScenarioFormat.SHOW.ON;

        // When skipping, OFF always hides. ON shows a looping effect and leaves a non-looping one
        // unchanged.
        if (mode == CommandExecutionMode.Skip)
        {
          if (isActive == false || (isActive && effect.IsLoop == true))
          {
            effect.SetActive(isActive);
          }
        }
        else
        {
          // Outside skip mode the requested state is applied as given.
          effect.SetActive(isActive);
        }
      }
    }

    private void SetVisibility(Wizard.ScenarioData.PrefabData effect, ScenarioFormat.VISIBILITY? visibility)
    {
      if (visibility is not null)
      {
        // Only VISIBILITY.ON makes the effect visible, and any other given value hides it.
        effect.SetVisibility(visibility is ScenarioFormat.VISIBILITY.ON);
      }
    }

    private void SetValidPeriod(CommandExecutionMode mode, Wizard.ScenarioData.PrefabData effect, ScenarioFormat.PREFAB_VALID_PERIOD? validPeriod)
    {
      if (validPeriod is not null)
      {
        switch (validPeriod)
        {
          case ScenarioFormat.PREFAB_VALID_PERIOD.メッセージが終わるまで:
            // The handler captures this execution's mode, but it only hides, and a hide applies in
            // either mode.
            ScenarioSystem.OnEndMessageCallback += () => SetActive(mode, effect, ScenarioFormat.SHOW.OFF);
            break;
          case ScenarioFormat.PREFAB_VALID_PERIOD.次に遷移するまで:
            ScenarioSystem.OnTransNextCallback += () => SetActive(mode, effect, ScenarioFormat.SHOW.OFF);
            break;

          // An integer outside the two handled periods throws here, at execution time.
          default: throw new ArgumentOutOfRangeException(nameof(validPeriod));
        }
      }
    }

    private void SetValidTime(CommandExecutionMode mode, Wizard.ScenarioData.PrefabData effect, float? timeSec)
    {
      if (timeSec is not null)
      {
        // The timer hides the effect after timeSec seconds, and no handler here shows it again.
        ScenarioSystem.TimerMgr.Add(
          new Timer(timeSec.Value, () => SetActive(mode, effect, ScenarioFormat.SHOW.OFF))
        );
      }
    }

    private void SetPos(Wizard.ScenarioData.PrefabData effect, float? x, float? y, float? z)
    {
      if (x is not null || y is not null || z is not null)
      {
        effect.SetPos(x, y, z, false);
      }
    }

    private void SetPosOffset(Wizard.ScenarioData.PrefabData effect, float? x, float? y, float? z)
    {
      if (x is not null || y is not null || z is not null)
      {
        effect.SetPosOffset(x, y, z);
      }
    }

    private void SetDir(Wizard.ScenarioData.PrefabData effect, ScenarioFormat.DIR? dir)
    {
      if (dir is not null)
      {
        effect.SetDir(dir.Value);
      }
    }

    private void SetScale(Wizard.ScenarioData.PrefabData effect, string scaleString)
    {
      if (scaleString is not null)
      {
        var scale = GetScale(scaleString);
        effect.SetScale(scale);
      }
    }

    private float GetScale(string scaleString)
    {
      // Effects reuse the character still scale for the text "CHARA_STILL_SCALE". Any other text
      // must parse as a number or it throws.
      return scaleString switch
      {
        "CHARA_STILL_SCALE" => ScenarioView.GetCharaStillScale(),

        _ => float.Parse(scaleString)
      };
    }

    private void SetFollowChara(Wizard.ScenarioData.PrefabData effect, string charaId)
    {
      if (charaId is not null)
      {
        // "-" clears the follow target by passing null, and any other ID is looked up in the
        // character list.
        effect.SetFollowTargetChara(charaId != "-" ? ScenarioSystem.CharaList[charaId] : null);
      }
    }

    private void SetLayer(Wizard.ScenarioData.PrefabData effect, ScenarioFormat.CHARA_LAYER? layer)
    {
      if (layer is not null)
      {
        // Effect layers use the same enum as character layers.
        effect.SetLayer(layer.Value);
      }
    }
  }

  public class EffectCommandArgs : CommandArgsBase
  {
    public ScenarioFormat.PREFAB_TYPE? Type { get; private set; }
    public string ID { get; private set; }
    public ScenarioFormat.SHOW? IsDisplay { get; private set; }
    public ScenarioFormat.VISIBILITY? Visibility { get; private set; }
    public ScenarioFormat.PREFAB_VALID_PERIOD? ValidPeriod { get; private set; }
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
    public string FollowCharaId { get; private set; }

    public EffectCommandArgs(System.Collections.Generic.Dictionary<int, string> argDatas)
    {
      // The entries are positional. Two empty lambdas hold slots and discard their values, and
      // visibility, PosZ and the offsets come after the delay time. Malformed numbers throw, and
      // unset arguments stay null, so the command skips that step.
      var argActs = new Action<string>[]
      {
        value => Type = (ScenarioFormat.PREFAB_TYPE)int.Parse(value),
        value => ID = value,
        value => IsDisplay = (ScenarioFormat.SHOW)int.Parse(value),
        value => ValidPeriod = (ScenarioFormat.PREFAB_VALID_PERIOD)int.Parse(value),
        value => ValidTimeSec = float.Parse(value),
        value => PosX = float.Parse(value),
        value => PosY = float.Parse(value),
        value => Dir = (ScenarioFormat.DIR)int.Parse(value),
        value => ScaleString = value,
        value => FollowCharaId = value,
        value => {},
        value => {},
        value => Layer = (ScenarioFormat.CHARA_LAYER)int.Parse(value),
        value => SetDelayTime(value),
        value => Visibility = (ScenarioFormat.VISIBILITY)int.Parse(value),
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

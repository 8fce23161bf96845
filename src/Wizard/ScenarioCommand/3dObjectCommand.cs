/*
 * Applies one scenario row to a 3D object found by ID. The args class parses the row's strings
 * into nullable fields. The command then passes each field that was given to the object and leaves
 * the rest unchanged. Execution ignores the mode, so skipping applies the same changes as normal
 * play.
 */
using Wizard.ScenarioData;

namespace Wizard.ScenarioCommand
{
  public class _3dObjectCommand : CommandBase
  {
    public _3dObjectCommandArgs Args { get; }
    public _3dObjectCommand(CommandCtorParam param) : base(param, typeof(_3dObjectCommandArgs))
    {
      Args = (_3dObjectCommandArgs)BaseArgs;
    }

    /// <summary>
    /// The steps run in a fixed order: visibility first, then position, rotation and scale.
    /// </summary>
    protected override void DerivedExecute(CommandExecutionMode mode)
    {
      var objectData = Get3dObjectData(Args.ID);

      SetActive(objectData, Args.IsDisplay);
      SetPos(objectData, Args.PosX, Args.PosY, Args.PosZ);
      SetRotate(objectData, Args.RotateX, Args.RotateY, Args.RotateZ);
      SetScale(objectData, Args.Scale);
    }

    private _3dObjectData Get3dObjectData(string id)
    {
      // The lookup is an indexed access with no existence check in this class.
      return ScenarioSystem._3dObjectList[id];
    }

    private void SetActive(_3dObjectData objectData, ScenarioFormat.SHOW? isDisplay)
    {
      if (isDisplay is not null)
      {
        objectData.SetActive(isDisplay == ScenarioFormat.SHOW.ON);
      }
    }

    private void SetPos(_3dObjectData objectData, float? x, float? y, float? z)
    {
      // One given axis is enough to make the call, and the null axes are passed through as they
      // are.
      if (x is not null || y is not null || z is not null)
      {
        objectData.SetPos(x, y, z, false);
      }
    }

    private void SetRotate(_3dObjectData objectData, float? x, float? y, float? z)
    {
      if (x is not null || y is not null || z is not null)
      {
        objectData.SetRotate(x, y, z, false);
      }
    }

    private void SetScale(_3dObjectData objectData, float? scale)
    {
      if (scale is not null)
      {
        objectData.SetScale(scale.Value);
      }
    }
  }

  public class _3dObjectCommandArgs : CommandArgsBase
  {
    public string ID { get; private set; }
    public ScenarioFormat.SHOW? IsDisplay { get; private set; }
    public float? PosX { get; private set; }
    public float? PosY { get; private set; }
    public float? PosZ { get; private set; }
    public float? RotateX { get; private set; }
    public float? RotateY { get; private set; }
    public float? RotateZ { get; private set; }
    public float? Scale { get; private set; }

    /// <summary>
    /// Each lambda parses one argument string, and int.Parse and float.Parse throw on malformed
    /// text. An argument that is never set leaves its property null, so the command skips that
    /// step. The empty lambda holds a slot and discards its value.
    /// </summary>
    public _3dObjectCommandArgs(System.Collections.Generic.Dictionary<int, string> argDatas)
    {
      var argActs = new System.Action<string>[]
      {
        value => ID = value,
        value => IsDisplay = (ScenarioFormat.SHOW)int.Parse(value),
        value => {},
        value => PosX = float.Parse(value),
        value => PosY = float.Parse(value),
        value => PosZ = float.Parse(value),
        value => RotateX = float.Parse(value),
        value => RotateY = float.Parse(value),
        value => RotateZ = float.Parse(value),
        value => Scale = float.Parse(value),
        value => SetDelayTime(value),
        value => SetIsCancelDelayExec(value)
      };

      SetArgs(argActs, argDatas);
    }
  }
}

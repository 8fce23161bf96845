using System.Collections.Generic;

/// <summary>
/// A counted action of one side kept for the record (e.g. one more buff given to followers).
/// </summary>
public class RegisterPlayerParameter : RegisterActionBase
{
    public RegisterActionBase.ActionBaseParameter Parameter { get; private set; }

    public int Value { get; private set; }

    public RegisterPlayerParameter(RegisterActionBase.ActionBaseParameter parameter, int value, bool isPlayer)
        : base(isPlayer)
    {
        Parameter = parameter;
        Value = value;
    }

    public override Dictionary<string, object> ToRecord()
    {
        return new Dictionary<string, object>
        {
            { "type", Parameter.ToString() },
            { "value", Value },
            { "is_player", IsPlayer },
        };
    }
}

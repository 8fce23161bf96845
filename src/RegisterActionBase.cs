using System.Collections.Generic;

/// <summary>
/// One action of a network battle kept for the battle's record (the replay script): what kind
/// of action it is, its value, and which side did it.
/// </summary>
public abstract class RegisterActionBase
{
    /// <summary>The kinds of counted action a record keeps.</summary>
    public enum ActionBaseParameter
    {
        buffUnit,
        playCard,
    }

    public bool IsPlayer { get; private set; }

    protected RegisterActionBase(bool isPlayer)
    {
        IsPlayer = isPlayer;
    }

    /// <summary>The action as the record writes it.</summary>
    public abstract Dictionary<string, object> ToRecord();
}

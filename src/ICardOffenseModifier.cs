/// <summary>
/// Computes an offense value from a given one and exposes an IsClearBeforeModifier flag.
/// </summary>
public interface ICardOffenseModifier
{
	bool IsClearBeforeModifier
	{
		get;
	}

	int CalcOffense(int offense);
}

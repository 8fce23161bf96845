/// <summary>
/// Computes an EP value from a base EP and exposes an IsClearBeforeModifier flag.
/// </summary>
public interface ICardEpModifier
{
	bool IsClearBeforeModifier
	{
		get;
	}

	int CalcEp(int baseEp);
}

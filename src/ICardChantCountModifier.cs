/// <summary>
/// Computes a chant count from a base cost; it can be cloned and exposes IsClearBeforeModifier.
/// </summary>
public interface ICardChantCountModifier
{
	bool IsClearBeforeModifier
	{
		get;
	}

	int CalcChantCount(int baseCost);

	ICardChantCountModifier Clone();
}

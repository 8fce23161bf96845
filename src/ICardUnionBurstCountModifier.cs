/// <summary>
/// Computes a union burst count from a given count; it can be cloned and exposes
/// IsClearBeforeModifier.
/// </summary>
public interface ICardUnionBurstCountModifier
{
	bool IsClearBeforeModifier
	{
		get;
	}

	int CalcUnionBurstCount(int count);

	ICardUnionBurstCountModifier Clone();
}

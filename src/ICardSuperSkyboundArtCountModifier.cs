/// <summary>
/// Computes a super skybound art count from a given count; it can be cloned and exposes
/// IsClearBeforeModifier.
/// </summary>
public interface ICardSuperSkyboundArtCountModifier
{
	bool IsClearBeforeModifier
	{
		get;
	}

	int CalcSuperSkyboundArtCount(int count);

	ICardSuperSkyboundArtCountModifier Clone();
}

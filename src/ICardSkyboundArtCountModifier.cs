/// <summary>
/// Computes a skybound art count from a given count; it can be cloned and exposes
/// IsClearBeforeModifier.
/// </summary>
public interface ICardSkyboundArtCountModifier
{
	bool IsClearBeforeModifier
	{
		get;
	}

	int CalcSkyboundArtCount(int count);

	ICardSkyboundArtCountModifier Clone();
}

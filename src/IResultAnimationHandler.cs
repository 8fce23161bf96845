/// <summary>
/// Exposes a ResultAnimationAgent through a read-only property and can be destroyed.
/// </summary>
public interface IResultAnimationHandler
{
	ResultAnimationAgent m_resultAnimationAgent
	{
		get;
	}

	void Destroy();
}

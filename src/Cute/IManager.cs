namespace Cute
{
	/// <summary>
	/// A framework manager that Toolbox holds. Each one lives as a component on a persistent object
	/// made by BootSystem and registers itself in Toolbox once it is ready.
	/// </summary>
	public interface IManager
	{
	}
}

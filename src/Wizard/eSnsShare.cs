/*
 * Share targets with explicit values; ALL is 255, every bit of a byte set.
 */
namespace Wizard
{
	public enum eSnsShare
	{
		LINE = 1,
		TWITTER = 2,
		ALL = 255
	}
}

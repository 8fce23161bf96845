/*
 * Declares an empty class with no fields or methods of its own.
 */
namespace Wizard
{
	public class EncryptData
	{
	}
}

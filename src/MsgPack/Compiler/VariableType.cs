/*
 * Marks whether an emitted variable is a method local or an argument.
 */
namespace MsgPack.Compiler
{
	public enum VariableType
	{
		Local = 0,
		Arg = 1,
	}
}

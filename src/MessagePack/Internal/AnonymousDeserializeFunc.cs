/*
 * Defines the deserializer delegate shape with custom formatters and a consumed-byte count.
 */
namespace MessagePack.Internal
{
	internal delegate T AnonymousDeserializeFunc<T>(object[] customFormatters, byte[] bytes, int offset, IFormatterResolver resolver, out int readSize);
}

using System;

namespace MessagePack.Decoders
{
	/// <summary>
	/// Each Read decodes one value starting at bytes[offset] and sets readSize to the number of
	/// bytes it consumed, so the caller advances offset by readSize before the next read.
	/// </summary>
	internal interface IByteDecoder
	{
		/// <summary>Reads a Byte.</summary>
		byte Read(byte[] bytes, int offset, out int readSize);
	}

	internal interface ISByteDecoder
	{
		/// <summary>Reads a SByte.</summary>
		sbyte Read(byte[] bytes, int offset, out int readSize);
	}

	/// <summary>
	/// Takes no buffer and gives no readSize, so the caller must advance offset itself.
	/// </summary>
	internal interface IBooleanDecoder
	{
		/// <summary>Reads a Boolean.</summary>
		bool Read();
	}

	internal interface IInt16Decoder
	{
		/// <summary>Reads a Int16.</summary>
		short Read(byte[] bytes, int offset, out int readSize);
	}

	internal interface IUInt16Decoder
	{
		/// <summary>Reads a UInt16.</summary>
		ushort Read(byte[] bytes, int offset, out int readSize);
	}

	internal interface IInt32Decoder
	{
		/// <summary>Reads a Int32.</summary>
		int Read(byte[] bytes, int offset, out int readSize);
	}

	internal interface IUInt32Decoder
	{
		/// <summary>Reads a UInt32.</summary>
		uint Read(byte[] bytes, int offset, out int readSize);
	}

	internal interface IInt64Decoder
	{
		/// <summary>Reads a Int64.</summary>
		long Read(byte[] bytes, int offset, out int readSize);
	}

	internal interface IUInt64Decoder
	{
		/// <summary>Reads a UInt64.</summary>
		ulong Read(byte[] bytes, int offset, out int readSize);
	}

	internal interface ISingleDecoder
	{
		/// <summary>Reads a Single.</summary>
		float Read(byte[] bytes, int offset, out int readSize);
	}

	internal interface IDoubleDecoder
	{
		/// <summary>Reads a Double.</summary>
		double Read(byte[] bytes, int offset, out int readSize);
	}

	internal interface IDateTimeDecoder
	{
		/// <summary>Reads a DateTime.</summary>
		DateTime Read(byte[] bytes, int offset, out int readSize);
	}

	// Header

	internal interface IArrayHeaderDecoder
	{
		/// <summary>Reads a array header.</summary>
		uint Read(byte[] bytes, int offset, out int readSize);
	}

	/// <summary>
	/// Returns the entry count; each entry is a key followed by a value, so twice that many items
	/// follow the header.
	/// </summary>
	internal interface IMapHeaderDecoder
	{
		/// <summary>Reads a map header.</summary>
		uint Read(byte[] bytes, int offset, out int readSize);
	}

	// Ext

	internal interface IExtHeaderDecoder
	{
		/// <summary>Reads a extension header.</summary>
		ExtensionHeader Read(byte[] bytes, int offset, out int readSize);
	}

	/// <summary>
	/// Unlike IExtHeaderDecoder, this reads the body too, so readSize covers header and body.
	/// </summary>
	internal interface IExtDecoder
	{
		/// <summary>Reads a extension header + body, you can create extension result(message-pack standard library does not have bytes type so use this interface).</summary>
		ExtensionResult Read(byte[] bytes, int offset, out int readSize);
	}

	// String like types(string, bytearray(as bin string))

	internal interface IStringDecoder
	{
		/// <summary>Reads a string.</summary>
		string Read(byte[] bytes, int offset, out int readSize);
	}

	/// <summary>
	/// Same input as IStringDecoder, but yields the encoded bytes as a segment instead of a string.
	/// </summary>
	internal interface IStringSegmentDecoder
	{
		/// <summary>Reads a string as segment.</summary>
		ArraySegment<byte> Read(byte[] bytes, int offset, out int readSize);
	}

	internal interface IBytesDecoder
	{
		/// <summary>Reads a bytestring.</summary>
		byte[] Read(byte[] bytes, int offset, out int readSize);
	}

	internal interface IBytesSegmentDecoder
	{
		/// <summary>Reads a bytestring as segment.</summary>
		ArraySegment<byte> Read(byte[] bytes, int offset, out int readSize);
	}

	// Read

	internal interface IReadNextDecoder
	{
		// declare only return read offset.

		int Read(byte[] bytes, int offset);
	}
}

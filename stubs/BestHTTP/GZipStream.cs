// Stand-in for BestHTTP's bundled zlib (BestHTTP.Decompression.Zlib.GZipStream.UncompressBuffer): gunzips with .NET's GZipStream.
using System.IO;
using System.IO.Compression;

namespace BestHTTP.Decompression.Zlib
{
	public static class GZipStream
	{
		public static byte[] UncompressBuffer(byte[] compressed)
		{
			using (MemoryStream input = new MemoryStream(compressed))
			using (System.IO.Compression.GZipStream gzip = new System.IO.Compression.GZipStream(input, CompressionMode.Decompress))
			using (MemoryStream output = new MemoryStream())
			{
				gzip.CopyTo(output);
				return output.ToArray();
			}
		}
	}
}

// Stand-in for the Unity build of ZXing.Net (ZXing.BarcodeWriter and BarcodeReader over Color32 pixels): the ZXing.Net package encodes and decodes, this only turns its bit matrix into pixels and pixels into its luminance source.
using UnityEngine;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing
{
	public class BarcodeWriter : BarcodeWriter<Color32[]>
	{
		public BarcodeWriter()
		{
			Renderer = new Color32Renderer();
		}
	}

	public class BarcodeReader : BarcodeReaderGeneric
	{
		/// <summary>Decodes width*height pixels laid out as a texture gives them.</summary>
		public Result Decode(Color32[] rawColor32, int width, int height)
		{
			byte[] rgba = new byte[rawColor32.Length * 4];
			for (int i = 0; i < rawColor32.Length; i++)
			{
				rgba[i * 4] = rawColor32[i].r;
				rgba[i * 4 + 1] = rawColor32[i].g;
				rgba[i * 4 + 2] = rawColor32[i].b;
				rgba[i * 4 + 3] = rawColor32[i].a;
			}
			return Decode(new RGBLuminanceSource(rgba, width, height, RGBLuminanceSource.BitmapFormat.RGBA32));
		}
	}

	/// <summary>Black modules on white; rows bottom-up, as a texture's pixels are.</summary>
	public class Color32Renderer : IBarcodeRenderer<Color32[]>
	{
		public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content)
		{
			return Render(matrix, format, content, null);
		}

		public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
		{
			Color32 black = new Color32(0, 0, 0, 255);
			Color32 white = new Color32(255, 255, 255, 255);
			Color32[] pixels = new Color32[matrix.Width * matrix.Height];
			for (int y = 0; y < matrix.Height; y++)
			{
				for (int x = 0; x < matrix.Width; x++)
				{
					pixels[(matrix.Height - 1 - y) * matrix.Width + x] = matrix[x, y] ? black : white;
				}
			}
			return pixels;
		}
	}
}

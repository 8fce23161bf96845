/// <summary>
/// The depth-of-field and bloom settings the 3D screens' post effect takes: which layers blur,
/// how the bloom is laid on the picture and what the focus follows.
/// </summary>
public class DepthBlurAndBloom
{
	public enum DofQuality
	{
		OnlyBackground,
		BackgroundAndForeground,
	}

	public enum BloomBlendMode
	{
		Screen,
		Add,
	}

	public enum DofFocalType
	{
		Transform,
		Position,
		Point,
	}
}

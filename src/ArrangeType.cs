/// <summary>
/// 手札の並べ方
/// </summary>
public enum ArrangeType
{
	/// <summary>扇状</summary>
	Fan,
	/// <summary>平行</summary>
	Flat,
}

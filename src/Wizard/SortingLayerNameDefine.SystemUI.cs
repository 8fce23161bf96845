namespace Wizard
{
	public static partial class SortingLayerNameDefine
	{
		/// <summary>The sorting layer of the system UI, named as its layer (LayerNameDefine.SYSTEM_UI).</summary>
		public static readonly string SYSTEM_UI_LAYER = LayerNameDefine.SYSTEM_UI;
	}
}

using UnityEngine;

public partial class SpecialCrystalDialog
{
	/// <summary>The dialog at the top of the list, with nothing to call on cancel or finish.</summary>
	public static void Create(GameObject prefab)
	{
		Create(prefab, null, null, null);
	}
}

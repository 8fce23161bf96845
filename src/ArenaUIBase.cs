/// <summary>
/// Gives arena UI subclasses shared entry offsets: 1500 units right, 500 units right and 900 units
/// left.
/// </summary>
public class ArenaUIBase : UIBase
{
    public static readonly UnityEngine.Vector3 LEADER_ENTRY_POSITION = UnityEngine.Vector3.right * 1500f;
    public static readonly UnityEngine.Vector3 BATTLE_BUTTON_ENTRY_POSITION = UnityEngine.Vector3.right * 500f;
    public static readonly UnityEngine.Vector3 WINDOW_ENTRY_POSITION = UnityEngine.Vector3.left * 900f;
}

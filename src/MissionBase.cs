/*
 * Holds inspector references to a mission scroll view and its list item template.
 */
using UnityEngine;

public class MissionBase : MonoBehaviour
{
    [SerializeField]
    public UIScrollView MissionScrollView;
    [SerializeField]
    public NguiObjs ListItemObjs;
}

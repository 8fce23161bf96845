/*
 * Exposes the scroll view and grid for replay turn-move entries.
 */
using UnityEngine;

/** リプレイ巻き戻しパネル */
public class ReplayMoveTurnPanel : MonoBehaviour
{
    [SerializeField]
    public UIScrollView ScrollView;

    [SerializeField]
    public UIGrid LogGrid;
}

using UnityEngine;
using Cute;
/// <summary>
/// Story card panel.
/// </summary>
public class StoryCardPanel : MyPageCardPanel
{
    [SerializeField]
    GameObject _appealRibbon = null;
    /// <summary>
    /// キャンペーンの帯バナー表示非表示
    /// </summary>
    /// <param name="inDisp">表示するときはtrue </param>
    public void DispAppealRibbon(bool inDisp)
    {
        // Callers must pass true to show the ribbon and false to hide it. The ribbon field must be
        // assigned in the inspector.
        _appealRibbon.SetActive(inDisp);
    }

    [SerializeField]
    GameObject _appealBadge;
    /// <summary>
    /// キャンペーンマークバナー表示非表示
    /// </summary>
    /// <param name="inDisp">表示するときはtrue </param>
    public void DispAppealBadge(bool inDisp)
    {
        _appealBadge.SetActive(inDisp);
    }
}

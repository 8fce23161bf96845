/*
 * Toggles the official-account icon on the battle start user panel. The sprite is set in the
 * inspector and must be assigned.
 */
using UnityEngine;

/// <summary>
/// バトルスタート　ユーザー情報管理クラス
/// </summary>
public class BattleStartUserPanel : MonoBehaviour
{
    [SerializeField]
    private UISprite _officialUserIconSprite = null;

    /// <summary>
    /// 公式アカウント用アイコンのアクティブ状態を設定する
    /// </summary>
    public void SetActiveOfficialUserIconSprite(bool isActive)
    {
        _officialUserIconSprite.gameObject.SetActive(isActive);
    }
}

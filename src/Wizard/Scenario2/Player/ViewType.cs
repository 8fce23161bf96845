namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// Normal_UiHidden is Normal with the usual UI hidden.
    /// </summary>
    public enum ViewType
    {
        Normal, // 通常
        Normal_UiHidden, // 通常のUIを非表示
        Animation, // アニメーション（キャラクター演出）
        Movie, // Movie（戦闘・先読み）
    }
}

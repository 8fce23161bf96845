namespace Wizard.Battle.View
{
    /// <summary>
    /// The Unity layers battle objects are drawn on (the numbers of Global.Layer where they
    /// share one); Hud is Unity's UI layer.
    /// </summary>
    public enum ObjectLayer
    {
        Hud = 5,
        Field = 8,
        BattleCard = 9,
        CutinCard = 10,
    }
}

namespace Wizard.Battle.Card
{
    /// <summary>
    /// A clan as a skill's target text names it: the card clans, and PLAYER for the clan of the
    /// skill owner's leader.
    /// </summary>
    public enum CLAN
    {
        ALL = 0,
        FOREST = 1,
        ROYAL = 2,
        WITCH = 3,
        DRAGON = 4,
        NECRO = 5,
        VAMPIRE = 6,
        BISHOP = 7,
        NEMESIS = 8,
        NONE = 10,
        PLAYER = 100,
    }
}

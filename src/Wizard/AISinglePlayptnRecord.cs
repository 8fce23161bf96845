namespace Wizard
{
    /// <summary>
    /// One line of play the AI chose (a play pattern), handed along to its target selection; the
    /// scripted tutorial AI picks its targets from its script instead.
    /// </summary>
    public class AISinglePlayptnRecord
    {
    }
}

/// <summary>
/// The result of the tutorial's battles, which the title's scene switch keeps while the
/// tutorial goes on. The tutorial's results bring no rewards, missions or experience to report.
/// </summary>
public class TutorialResultReporter
{
}

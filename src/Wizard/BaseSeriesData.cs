namespace Wizard
{
    /// <summary>
    /// A series of the shop's master data (sleeve series, build deck series): its id, name,
    /// introduction and the pictures of its title and drum roll item.
    /// </summary>
    public class BaseSeriesData
    {
        public int Id { get; protected set; }
        public string Name { get; protected set; }
        public string Introduction { get; protected set; }
        public string TitlePath { get; protected set; }
        public string DrumrollPath { get; protected set; }
    }
}

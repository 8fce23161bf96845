/*
 * Per-command flags the controller reads to end steps, stop skipping, mark the last command and
 * resolve tag jumps.
 */
namespace Wizard.ScenarioCommand
{
    public class CommandInfo
    {
        public bool IsNull { get; set; }
        public bool IsEnd { get; set; }
        public ScenarioSkipEndType SkipEndType { get; set; }
        public string Tag { get; set; }
        public string NextTag { get; set; }
        public string TextId { get; set; }
    }
}

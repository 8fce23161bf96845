using ScenarioFormat = Wizard.ScenarioFormat;

namespace Wizard.ScenarioData
{
    /// <summary>
    /// Holds a message's name display position, its name text id and the speaking character id.
    /// </summary>
    public class MessageData
    {
        public ScenarioFormat.NAME_DISP_POS Pos { get; private set; }
        public string NameTextId { get; private set; }
        public string CharaId { get; private set; }

        public MessageData(
            ScenarioFormat.NAME_DISP_POS pos,
            string nameTextId,
            string charaId)
        {
            Pos = pos;
            NameTextId = nameTextId;
            CharaId = charaId;
        }
    }
}

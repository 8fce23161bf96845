/*
 * API task that deletes tournament decks: SetParameter packs the tournament id, the list of deck
 * numbers and the format, converted to its API integer, into the request params.
 */
using Wizard;

public class ConventionDeckDeleteTask : BaseTask
{
    public ConventionDeckDeleteTask()
    {
        type = ApiType.Type.ConventionDeckDelete;
    }

    public void SetParameter(string tournament_id, int[] deck_no, Format format)
    {
        ConventionDeckDeleteTaskParam param = new ConventionDeckDeleteTaskParam();
        param.tournament_id = tournament_id;
        param.deck_no_list = deck_no;
        param.deck_format = Wizard.Data.FormatConvertApi(format);
        Params = param;
    }

    public class ConventionDeckDeleteTaskParam : BaseParam
    {
        public string tournament_id;
        public int[] deck_no_list;
        public int deck_format;
    }
}

/*
 * Stores a CSV row's first two columns, unparsed, as key and value class-id strings.
 */
using Master = Wizard.MasterDataMgr;
namespace Wizard
{
    public class CrossOverClassInfomationOrder : Master.ReadFromCsv
    {
        public string KeyClassIds;
        public string ValueClassIds;

        #pragma warning disable
        public void ReadCsvColumns(string[] columns)
        {
            KeyClassIds = columns[0];
            ValueClassIds = columns[1];
        }
    }
}

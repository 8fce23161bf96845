/*
 * Reads one CSV row into an integer id and a pipe-separated list of class ids.
 */
using System.Linq;
using System.Collections.Generic;
using Master = Wizard.MasterDataMgr;

namespace Wizard
{
    public class ClassInfomationOrder : Master.ReadFromCsv
    {
        public int ChaosId;
        public List<int> ClassIds;

        #pragma warning disable
        public void ReadCsvColumns(string[] columns)
        {
            int.TryParse(columns[0], out ChaosId);
            // For example "3|5" gives [3, 5].
            ClassIds = columns[1].Split(new char[] { '|' }).Select(int.Parse).ToList();
        }
    }
}

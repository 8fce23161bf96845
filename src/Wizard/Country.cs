using System.Collections.Generic;
// using Master; (no such namespace; nothing here used it)
using Cute;

namespace Wizard
{
    public class Country
    {
        public readonly string _countryId;
        public readonly string _categoryText;

        int index = -1;

        public Country(string[] columns, Dictionary<string, string> textDic)
        {
            // Reads column 0 then column 1; a key missing from textDic throws.
            _countryId = columns[++index];
            _categoryText = textDic[columns[++index]];
        }
    }
}

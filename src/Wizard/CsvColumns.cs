/*
 * Wraps one split CSV row and hands its columns out in order, one per read.
 */
namespace Wizard
{
    public  class CsvColumns
    {
        string[] _columnArray;
        string _fileName;
        /// <summary>
        /// Starting at -1 makes the first NextValue read return column 0, and reading past the last
        /// column throws.
        /// </summary>
        int _index=-1;

        public CsvColumns(string[] columns,string fileName)
        {
            _columnArray = columns;
            _fileName = fileName;
        }

        public string NextValue
        {
            get 
            {
                _index++;
                return _columnArray[_index];
            }
            
        }
    }
}

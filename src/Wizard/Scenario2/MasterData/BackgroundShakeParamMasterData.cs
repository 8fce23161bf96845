/*
 * Builds a read-only lookup of background shake entries from CSV text. The constructor parses the
 * text, skips the first row as a header, and builds a BackgroundShakeData from each remaining row,
 * keyed by its Id. The finished dictionary is then wrapped read-only, so lookups afterwards cannot
 * change it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Wizard.Scenario2.MasterData
{
    //--------------------------------------------------
    // 背景揺れパラメータマスタ
    //--------------------------------------------------

    public class BackgroundShakeParamMasterData
    {
        /// <summary>
        /// Filled once in the constructor and never modified after that.
        /// </summary>
        private readonly ReadOnlyDictionary<string, BackgroundShakeData> _dataDict;

        //--------------------------------------------------
        // Init
        //--------------------------------------------------
        
        public BackgroundShakeParamMasterData(string originalData)
        {
            _dataDict = ToReadOnlyDict(CreateDataDict(originalData));
        }

        //--------------------------------------------------
        // Create
        //--------------------------------------------------

        private static Dictionary<string, BackgroundShakeData> CreateDataDict(string originalData)
        {
            var dict = new Dictionary<string, BackgroundShakeData>();

            // Each element of the result is treated as one row, and each row is an ArrayList of
            // cell values.
            var rows = Cute.Utility.ConvertCSV(originalData, true);

            //! フィールド名はいらない
            for (var index = 1; index < rows.Count; ++index)
            {
                // The row's cells are copied into a string[] and passed whole to
                // BackgroundShakeData, which decides how to read them.
                var data = new BackgroundShakeData(((ArrayList)(rows[index])).ToArray(typeof(string)) as string[]);
                // Dictionary.Add throws on a repeated Id, so a duplicate row makes the whole
                // constructor fail.
                dict.Add(data.Id, data);
            }

            return dict;
        }

        //--------------------------------------------------
        // Get
        //--------------------------------------------------

        public BackgroundShakeData GetData(string id)
        {
            BackgroundShakeData data;
            // An unknown id leaves data at its default value, so GetData does not throw on a miss;
            // a null id still throws ArgumentNullException from the dictionary.
            _dataDict.TryGetValue(id, out data);
            return data;
        }

        public bool Contains(string id)
        {
            return _dataDict.ContainsKey(id);
        }

        //--------------------------------------------------
        // Utility
        //--------------------------------------------------

        private static ReadOnlyDictionary<T, U> ToReadOnlyDict<T, U>(Dictionary<T, U> dict)
        {
            return new ReadOnlyDictionary<T, U>(dict);
        }
    }
}

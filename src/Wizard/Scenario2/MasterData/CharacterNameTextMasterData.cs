/*
 * Builds a read-only map from name-text id to display text from CSV text. Column 0 is the key and
 * column 1 the text. Unlike the background shake master, the loop here reads every row, including
 * the first one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Wizard.Scenario2.MasterData
{
    //--------------------------------------------------
    // キャラクター名テキストマスタ
    //--------------------------------------------------

    public class CharacterNameTextMasterData
    {
        /// <summary>
        /// Filled once in the constructor and read-only from then on.
        /// </summary>
        private readonly ReadOnlyDictionary<string, string> _textDict;

        //--------------------------------------------------
        // Init
        //--------------------------------------------------

        public CharacterNameTextMasterData(string originalData)
        {
            _textDict = ToReadOnlyDict(CreateTextDict(originalData));
        }

        //--------------------------------------------------
        // Create
        //--------------------------------------------------

        private static Dictionary<string, string> CreateTextDict(string originalData)
        {
            var dict = new Dictionary<string, string>();
            var rows = Cute.Utility.ConvertCSV(originalData, true);
            // Every parsed row becomes an entry, with no header row skipped.
            foreach (ArrayList row in rows)
            {
                var columns = row.ToArray(typeof(String)) as String[];
                // A row with fewer than two cells throws IndexOutOfRangeException here; any cells
                // past the second are ignored.
                var nameTextId = columns[0];
                var nameText = columns[1];
                // A repeated id throws ArgumentException, so one duplicate aborts construction.
                dict.Add(nameTextId, nameText);
            }
            return dict;
        }

        //--------------------------------------------------
        // Get
        //--------------------------------------------------

        public string GetText(string id)
        {
            string text;
            // A missing id returns null, since TryGetValue leaves the string at its default.
            _textDict.TryGetValue(id, out text);
            return text;
        }

        public bool Contains(string id)
        {
            return _textDict.ContainsKey(id);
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

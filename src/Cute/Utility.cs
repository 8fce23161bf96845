using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Cute
{
    /// <summary>
    /// Helpers shared by the loaders of the text tables (scenario parameters, subtitles, card
    /// lists).
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Parses CSV text into a list of rows; each row is an ArrayList of string fields.
        /// Fields are separated by commas and rows by newlines (\n, \r\n or \r). A field that
        /// starts with a double quote runs to the closing quote and may hold commas and newlines;
        /// a doubled quote inside it stands for one quote. Blank lines are dropped when
        /// skipEmptyLine is true; a newline at the very end of the text never adds a row.
        /// </summary>
        public static ArrayList ConvertCSV(string text, bool skipEmptyLine = false)
        {
            var result = new ArrayList();
            foreach (var row in Parse(text, skipEmptyLine))
            {
                result.Add(new ArrayList(row));
            }
            return result;
        }

        /// <summary>The same rows as ConvertCSV, each as a string array.</summary>
        public static List<string[]> ConvertCSV_Array(string text, bool skipEmptyLine = false)
        {
            var result = new List<string[]>();
            foreach (var row in Parse(text, skipEmptyLine))
            {
                result.Add(row.ToArray());
            }
            return result;
        }

        private static List<List<string>> Parse(string text, bool skipEmptyLine)
        {
            var rows = new List<List<string>>();
            if (string.IsNullOrEmpty(text))
            {
                return rows;
            }
            // A byte order mark left at the start of a text asset would end up in the first field.
            int i = text[0] == '\uFEFF' ? 1 : 0;
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;      // inside a quoted field
            bool wasQuoted = false;   // the current field was written in quotes
            int length = text.Length;

            while (i < length)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c == '"')
                    {
                        if (i + 1 < length && text[i + 1] == '"')
                        {
                            field.Append('"');
                            i += 2;
                            continue;
                        }
                        quoted = false;
                        i++;
                        continue;
                    }
                    field.Append(c);
                    i++;
                    continue;
                }

                if (c == '"' && field.Length == 0 && !wasQuoted)
                {
                    quoted = true;
                    wasQuoted = true;
                    i++;
                    continue;
                }
                if (c == ',')
                {
                    row.Add(field.ToString());
                    field.Length = 0;
                    wasQuoted = false;
                    i++;
                    continue;
                }
                if (c == '\r' || c == '\n')
                {
                    EndRow(rows, row, field, wasQuoted, skipEmptyLine);
                    row = new List<string>();
                    field.Length = 0;
                    wasQuoted = false;
                    i += (c == '\r' && i + 1 < length && text[i + 1] == '\n') ? 2 : 1;
                    continue;
                }
                field.Append(c);
                i++;
            }

            // The last row, unless the text ended with a newline.
            if (row.Count > 0 || field.Length > 0 || wasQuoted)
            {
                EndRow(rows, row, field, wasQuoted, skipEmptyLine);
            }
            return rows;
        }

        private static void EndRow(List<List<string>> rows, List<string> row, StringBuilder field, bool wasQuoted, bool skipEmptyLine)
        {
            bool blank = row.Count == 0 && field.Length == 0 && !wasQuoted;
            if (blank && skipEmptyLine)
            {
                return;
            }
            row.Add(field.ToString());
            rows.Add(row);
        }
    }
}

/*
 * Test helpers: Load fills AccessToData's static data and variable views from named string
 * columns, and Rows flattens the rows of an HTML table into text for comparison.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using FarStat;

namespace FarStat.Tests
{
    /// <summary>Puts columns into AccessToData as MainWindow.LoadData(DataTable) does.</summary>
    internal static class Data
    {
        public static DataTable Load(params (string Name, string[] Values)[] columns)
        {
            var table = new DataTable();
            foreach (var column in columns) table.Columns.Add(column.Name);
            // Every column needs as many values as the longest, because each row reads index r
            // from all of them.
            for (int r = 0; r < columns.Max(c => c.Values.Length); r++)
                table.Rows.Add(columns.Select(c => (object)c.Values[r]).ToArray());
            AccessToData.SetDataView(table);
            AccessToData.ResetVariables();
            AccessToData.SetVariabeSView(columns.Select(c => c.Name).ToList());
            return table;
        }

        /// <summary>Each table row of the HTML as its cells' text joined by "|"; a line break is a space.</summary>
        public static List<string> Rows(string html)
        {
            // Inner tags and &nbsp become spaces and runs of whitespace collapse, so
            // <tr><td>a<br>b</td><td>1</td></tr> gives "a b|1".
            return Regex.Matches(html, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline)
                .Select(row => string.Join("|", Regex.Matches(row.Groups[1].Value, "<t[dh][^>]*>(.*?)</t[dh]>", RegexOptions.Singleline)
                    .Select(cell => Regex.Replace(Regex.Replace(cell.Groups[1].Value, "<[^>]+>|&nbsp", " "), @"\s+", " ").Trim())))
                .ToList();
        }
    }
}

using System.Collections.Generic;
using System.Data;
using System.Linq;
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
            for (int r = 0; r < columns.Max(c => c.Values.Length); r++)
                table.Rows.Add(columns.Select(c => (object)c.Values[r]).ToArray());
            AccessToData.SetDataView(table);
            AccessToData.ResetVariables();
            AccessToData.SetVariabeSView(columns.Select(c => c.Name).ToList());
            return table;
        }
    }
}

/*
 * Part of the stand-in for the ACE 12.0 Excel provider (Windows only): each table is a sheet of
 * the workbook named by Data Source, its column names in the first row (HDR=Yes). The workbook is
 * read on Open and written on Close through the MiniExcel package; every cell is kept as text.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiniExcelLibs;

namespace System.Data.OleDb
{
    internal sealed class ExcelWorkbook : ITableStore
    {
        private readonly string path;
        private Dictionary<string, DataTable> sheets;
        private bool changed;

        public ExcelWorkbook(string path) { this.path = path; }

        public void Open()
        {
            sheets = new Dictionary<string, DataTable>(StringComparer.OrdinalIgnoreCase);
            changed = false;
            if (!File.Exists(path)) return;
            foreach (string sheet in MiniExcel.GetSheetNames(path))
            {
                var table = new DataTable(sheet);
                foreach (IDictionary<string, object> cells in MiniExcel.Query(path, useHeaderRow: false, sheetName: sheet))
                {
                    var values = cells.Values.Select(v => Convert.ToString(v)).ToList();
                    if (table.Columns.Count == 0) values.ForEach(v => table.Columns.Add(v));
                    else table.Rows.Add(values.Take(table.Columns.Count).ToArray());
                }
                sheets[sheet] = table;
            }
        }

        public void Close()
        {
            if (changed) MiniExcel.SaveAs(path, sheets.ToDictionary(s => s.Key, s => (object)s.Value), overwriteFile: true);
        }

        public IEnumerable<string> TableNames() { return sheets.Keys; }

        public void CreateTable(string name, List<(string Name, string Type)> columns)
        {
            if (sheets.ContainsKey(name)) throw new InvalidOperationException("Table '" + name + "' already exists.");
            var table = new DataTable(name);
            columns.ForEach(c => table.Columns.Add(c.Name));
            sheets[name] = table;
            changed = true;
        }

        public void Insert(string name, List<string> values)
        {
            sheets[name].Rows.Add(values.ToArray());
            changed = true;
        }

        public DataTable Select(string name) { return sheets[name].Copy(); }
    }
}

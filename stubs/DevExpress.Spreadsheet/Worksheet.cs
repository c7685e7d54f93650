/*
 * Stand-in for the DevExpress spreadsheet document (DevExpress.Spreadsheet), a commercial library
 * that is not served. Not a rebuild: one worksheet of text cells with only the members FarStat
 * calls. Rows and columns count from 0; .xlsx files are read through the MiniExcel package.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using MiniExcelLibs;

namespace DevExpress.Spreadsheet
{
    public enum DocumentFormat { OpenXml }

    public class CellValue
    {
        private readonly string text;

        internal CellValue(string text) { this.text = text ?? ""; }

        public override string ToString() { return text; }
    }

    public class Cell
    {
        private readonly Worksheet sheet;
        private readonly int row, column;

        internal Cell(Worksheet sheet, int row, int column) { this.sheet = sheet; this.row = row; this.column = column; }

        public CellValue Value { get { return new CellValue(sheet.GetText(row, column)); } }
    }

    public class CellCollection
    {
        private readonly Worksheet sheet;
        internal CellCollection(Worksheet sheet) { this.sheet = sheet; }
        public Cell this[int row, int column] { get { return new Cell(sheet, row, column); } }
    }

    public class Row
    {
        private readonly Worksheet sheet;
        private readonly int row;
        internal Row(Worksheet sheet, int row) { this.sheet = sheet; this.row = row; }
        public Cell this[int column] { get { return new Cell(sheet, row, column); } }
    }

    public class RowCollection
    {
        private readonly Worksheet sheet;
        internal RowCollection(Worksheet sheet) { this.sheet = sheet; }
        public Row this[int row] { get { return new Row(sheet, row); } }
    }

    /// <summary>The cells from the first one (row 0, column 0) to RowCount x ColumnCount.</summary>
    public class Range
    {
        private readonly Worksheet sheet;
        internal Range(Worksheet sheet, int rowCount, int columnCount) { this.sheet = sheet; RowCount = rowCount; ColumnCount = columnCount; }
        public int RowCount { get; }
        public int ColumnCount { get; }
        public void Clear() { sheet.Clear(this); }
    }

    public class Worksheet
    {
        private readonly Dictionary<(int Row, int Column), string> cells = new Dictionary<(int, int), string>();

        public Worksheet()
        {
            Cells = new CellCollection(this);
            Rows = new RowCollection(this);
        }

        /// <summary>Raised when Import, Clear or a load changed the cells, so a view can redraw.</summary>
        internal event EventHandler Changed;

        public CellCollection Cells { get; }
        public RowCollection Rows { get; }

        internal string GetText(int row, int column)
        {
            return cells.TryGetValue((row, column), out var text) ? text : "";
        }

        internal void SetText(int row, int column, string text)
        {
            if (string.IsNullOrEmpty(text)) cells.Remove((row, column));
            else cells[(row, column)] = text;
        }

        /// <summary>From the first cell to the last filled one; an empty sheet gives 1 x 1.</summary>
        public Range GetUsedRange()
        {
            if (cells.Count == 0) return new Range(this, 1, 1);
            return new Range(this, cells.Keys.Max(k => k.Row) + 1, cells.Keys.Max(k => k.Column) + 1);
        }

        public void Clear(Range range)
        {
            foreach (var key in cells.Keys.Where(k => k.Row < range.RowCount && k.Column < range.ColumnCount).ToList())
                cells.Remove(key);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Writes the values down a column (vertical) or along a row.</summary>
        public void Import(IEnumerable list, int firstRow, int firstColumn, bool isVertical)
        {
            int i = 0;
            foreach (object value in list)
            {
                SetText(isVertical ? firstRow + i : firstRow, isVertical ? firstColumn : firstColumn + i, Convert.ToString(value));
                i++;
            }
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Writes the table's rows, its column names first when addHeader.</summary>
        public void Import(DataTable table, bool addHeader, int firstRow, int firstColumn)
        {
            int row = firstRow;
            if (addHeader)
            {
                for (int c = 0; c < table.Columns.Count; c++) SetText(row, firstColumn + c, table.Columns[c].ColumnName);
                row++;
            }
            foreach (DataRow dataRow in table.Rows)
            {
                for (int c = 0; c < table.Columns.Count; c++) SetText(row, firstColumn + c, Convert.ToString(dataRow[c]));
                row++;
            }
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Replaces the cells with the first sheet of an .xlsx workbook.</summary>
        public void LoadDocument(Stream stream, DocumentFormat format)
        {
            cells.Clear();
            int row = 0;
            foreach (IDictionary<string, object> values in MiniExcel.Query(stream, useHeaderRow: false, excelType: ExcelType.XLSX))
            {
                int column = 0;
                foreach (object value in values.Values)
                    SetText(row, column++, Convert.ToString(value));
                row++;
            }
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}

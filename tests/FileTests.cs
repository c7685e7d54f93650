/*
 * Checks file round trips through Convertor: .sav files are read with SpssReader into
 * AccessToData, then saved and read again, while dbf and xlsx tables are written to a folder and
 * loaded back. Each test instance creates its own temporary folder and Dispose deletes it with all
 * its files. Tables are compared by column names and by each row's values joined as text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using DevExpress.Spreadsheet;
using FarStat.Business;
using SpssLib.DataReader;
using SpssLib.SpssDataset;
using Xunit;

namespace FarStat.Tests
{
    public class FileTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test writes into a fresh uniquely named
        /// folder under the temp path.
        /// </summary>
        private readonly string folder = Directory.CreateTempSubdirectory("farstat").FullName;

        public void Dispose() { Directory.Delete(folder, true); }

        /// <summary>As MainWindow.open_Click, LoadVariables and LoadData put a .sav file into AccessToData.</summary>
        private static void OpenSav(string path)
        {
            using (Stream stream = File.OpenRead(path))
            {
                var reader = new SpssReader(stream);
                AccessToData.ResetVariables();
                // Variables are set before the table is built, and AddDataColumns must give the
                // table a column per variable so each record value below lands under its
                // variable's name.
                AccessToData.SetVariabeSView(reader.Variables);
                var table = new DataTable();
                AccessToData.AddDataColumns(reader, ref table);
                foreach (SpssLib.SpssDataset.Record record in reader.Records)
                {
                    DataRow row = table.NewRow();
                    foreach (Variable variable in reader.Variables) row[variable.Name] = record.GetValue(variable);
                    table.Rows.Add(row);
                }
                // The filled table replaces the data view only after every record is copied.
                AccessToData.SetDataView(table);
            }
        }

        private static DataTable Table()
        {
            var table = new DataTable();
            table.Columns.Add("id");
            table.Columns.Add("name");
            table.Rows.Add("1", "O'Brien");
            table.Rows.Add("2.5", "eve long name");
            return table;
        }

        private static void AssertSameTable(DataTable expected, DataTable actual)
        {
            Assert.Equal(expected.Columns.Cast<DataColumn>().Select(c => c.ColumnName), actual.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // Values compare by their string form, so a column's type is not checked: a double 2.5
            // and the text "2.5" match.
            Assert.Equal(expected.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)), actual.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));
        }

        [Fact]
        public void Opening_a_sav_file_gives_its_cases_labels_and_missing_score()
        {
            OpenSav("data/sample.sav");

            Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, AccessToData.GetDataColByName("id"));
            // The sixth case's missing score is expected to read as an empty string.
            Assert.Equal(new[] { "12.5", "15.25", "9.75", "20", "17.5", "" }, AccessToData.GetDataColByName("score"));
            Assert.Equal("eve long name", AccessToData.GetDataColByName("name")[4]);
            VariableView score = AccessToData.GetVariableViewByName("score");
            Assert.Equal(("Test score", "Numeric", 2, "Scale", "Right"), (score.Label, score.Type, score.Decimals, score.Measure, score.Align));
            VariableView grp = AccessToData.GetVariableViewByName("grp");
            // Value labels are checked both as the {value,label} text and as the Values
            // dictionary.
            Assert.Equal("{1,control}{2,treatment}", grp.Value);
            Assert.Equal(new Dictionary<double, string> { [1] = "control", [2] = "treatment" }, grp.Values);
            Assert.Equal(("String", 16, "Left"), (AccessToData.GetVariableViewByName("name").Type, AccessToData.GetVariableViewByName("name").Width, AccessToData.GetVariableViewByName("name").Align));
        }

        [Fact]
        public void Saving_as_sav_and_opening_again_gives_the_same_variables_and_values()
        {
            OpenSav("data/sample.sav");
            var before = AccessToData.GetVariableSView().Select(v => (v.Name, v.Type, v.Width, v.Decimals, v.Label, v.Value, v.Align, v.Measure)).ToList();
            // Copy keeps the first read's values, as OpenSav below puts a new table into the data
            // view.
            var data = AccessToData.GetDataView().Copy();
            string path = Path.Combine(folder, "saved.sav");

            new Convertor().SaveDataTableAsSpssFile(path, AccessToData.GetDataView(), AccessToData.GetVariableSView());
            OpenSav(path);

            Assert.Equal(before, AccessToData.GetVariableSView().Select(v => (v.Name, v.Type, v.Width, v.Decimals, v.Label, v.Value, v.Align, v.Measure)).ToList());
            AssertSameTable(data, AccessToData.GetDataView());
        }

        [Fact]
        public void Saving_variables_without_a_type_writes_text_columns_as_strings_and_the_rest_as_numbers()
        {
            // n holds a number and "."; t holds "a" beside "2", so after the save n is expected as
            // Numeric with "." read back empty, and t as String keeping "2" as text.
            Data.Load(("n", new[] { "1.5", "." }), ("t", new[] { "a", "2" }));
            string path = Path.Combine(folder, "untyped.sav");

            new Convertor().SaveDataTableAsSpssFile(path, AccessToData.GetDataView(), AccessToData.GetVariableSView());
            OpenSav(path);

            Assert.Equal(new[] { "Numeric", "String" }, AccessToData.GetVariableSView().Select(v => v.Type));
            Assert.Equal(new[] { "1.5", "" }, AccessToData.GetDataColByName("n"));
            Assert.Equal(new[] { "a", "2" }, AccessToData.GetDataColByName("t"));
        }

        [Fact]
        public void Saving_as_dbf_twice_and_opening_gives_the_same_columns_and_rows()
        {
            var convertor = new Convertor();
            convertor.SaveDataTableAsDbfFile(folder, "data", Table());
            // A second save to the same name must give the same table as one save, not two sets of
            // rows.
            convertor.SaveDataTableAsDbfFile(folder, "data", Table());

            AssertSameTable(Table(), convertor.LoadDbfFileIntoDataTable(folder, "data"));
        }

        [Fact]
        public void Saving_as_xlsx_and_opening_the_sheet_as_the_program_does_gives_the_same_table()
        {
            Assert.True(new Convertor().ConvertToXlsx(folder, "book", Table()));

            // As open_Click loads the workbook, then sprDataView_DocumentLoaded reads it with GetData.
            var sheet = new Worksheet();
            using (Stream stream = File.OpenRead(Path.Combine(folder, "book.xlsx")))
                sheet.LoadDocument(stream, DocumentFormat.OpenXml);
            var used = sheet.GetUsedRange();
            // One list per sheet column, top row first: for this table
            // [["id","1","2.5"],["name","O'Brien","eve long name"]], the top row being the column
            // names the asserts expect.
            var columns = Enumerable.Range(0, used.ColumnCount).Select(c => Enumerable.Range(0, used.RowCount).Select(r => Convert.ToString(sheet.Cells[r, c].Value)).ToList()).ToList();

            AssertSameTable(Table(), new Convertor().LoadSheetColumnsIntoDataTable(columns));
        }
    }
}

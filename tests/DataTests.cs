/*
 * Drives AccessToData as the Data View and Variable View handlers do: a DevExpress Worksheet
 * receives each typed value, and UpdateDataView gets the column, the row, that cell's value and
 * the sheet's used range. AccessToData is static, so every test first reloads or resets it, and
 * the assembly runs tests one at a time.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.Spreadsheet;
using FarStat.Business;
using Xunit;

namespace FarStat.Tests
{
    public class DataTests
    {
        [Fact]
        public void Typing_in_the_Data_View_grows_the_data_and_clearing_the_last_cell_shrinks_it()
        {
            Data.Load(("A", new[] { "1", "2" }));
            var sheet = new Worksheet();
            // The final true imports the list down a column, here into A1:A2.
            sheet.Import(new List<object> { "1", "2" }, 0, 0, true);

            // As sprDataView_CellValueChanged hands a typed value on: "7" in row 3 of column B.
            sheet.Import(new List<object> { "7" }, 2, 1, true);
            // Column comes before row, so (1, 2) is B3; the asserts expect a new column B padded
            // with empty strings above the 7, and a new variable B.
            AccessToData.UpdateDataView(1, 2, sheet.Cells[2, 1].Value, sheet.GetUsedRange());

            Assert.Equal(new[] { "", "", "7" }, AccessToData.GetDataColByName("B"));
            Assert.Equal(new[] { "A", "B" }, AccessToData.GetVariableSView().Select(v => v.Name));

            sheet.Clear(sheet.GetUsedRange());
            sheet.Import(new List<object> { "1", "2" }, 0, 0, true);
            // B3 is now empty and the used range ends at A2, so the third row and variable B are
            // expected to go.
            AccessToData.UpdateDataView(1, 2, sheet.Cells[2, 1].Value, sheet.GetUsedRange());

            Assert.Equal(2, AccessToData.GetDataView().Rows.Count);
            Assert.Equal(new[] { "A" }, AccessToData.GetVariableSView().Select(v => v.Name));

            // Clearing a's last value while b's stays stores it as empty.
            Data.Load(("a", new[] { "1", "2", "3" }), ("b", new[] { "4", "5", "6" }));
            sheet.Clear(sheet.GetUsedRange());
            sheet.Import(new List<object> { "1", "2" }, 0, 0, true);
            sheet.Import(new List<object> { "4", "5", "6" }, 0, 1, true);
            // Column b's 6 keeps the used range at three rows, so the row stays and only a's cell
            // empties.
            AccessToData.UpdateDataView(0, 2, sheet.Cells[2, 0].Value, sheet.GetUsedRange());
            Assert.Equal(new[] { "1", "2", "" }, AccessToData.GetDataColByName("a"));
        }

        [Fact]
        public void Columns_made_by_typing_take_the_variables_names()
        {
            // As the program starts (an empty table, variable A) and after a cleared sheet.
            AccessToData.ResetData();
            AccessToData.ResetVariables();
            AccessToData.GetVariableSView();
            AccessToData.UpdateNameOfVariableSView("A", "age", "Name");
            AccessToData.GetVariableViewNewRow();
            var sheet = new Worksheet();
            // Tuples are (row, column, text): 5 and 7 fill age, then 1 and 3 create B and C, with
            // C padded to the two existing rows as "3", "".
            foreach (var (row, column, text) in new[] { (0, 0, "5"), (1, 0, "7"), (0, 1, "1"), (0, 2, "3") })
            {
                sheet.Import(new List<object> { text }, row, column, true);
                AccessToData.UpdateDataView(column, row, sheet.Cells[row, column].Value, sheet.GetUsedRange());
            }

            Assert.Equal(new[] { "age", "B", "C" }, AccessToData.GetDataView().Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new[] { "age", "B", "C" }, AccessToData.GetVariableSView().Select(v => v.Name));
            Assert.Equal(new[] { "5", "7" }, AccessToData.GetDataColByName("age"));
            Assert.Equal(new[] { "3", "" }, AccessToData.GetDataColByName("C"));
        }

        [Fact]
        public void Renaming_a_variable_from_its_header_renames_its_data_unless_the_name_is_taken()
        {
            Data.Load(("A", new[] { "1", "2" }), ("B", new[] { "3", "4" }));

            // As sprDataView_LostFocus does, then setNewNameToGrd through the Variable View.
            Assert.True(AccessToData.updateDataViewColName("A", "age"));
            AccessToData.UpdateNameOfVariableSView("A", "age", "Name");

            Assert.Equal(new[] { "1", "2" }, AccessToData.GetDataColByName("age"));
            Assert.Equal(new[] { "age", "B" }, AccessToData.GetVariableSView().Select(v => v.Name));
            // The rename is refused with false when the new name is already a column, leaving B's
            // data in place.
            Assert.False(AccessToData.updateDataViewColName("B", "age"));
            Assert.Equal(new[] { "3", "4" }, AccessToData.GetDataColByName("B"));
        }

        [Fact]
        public void Editing_a_row_of_the_Variable_View_and_adding_a_row()
        {
            Data.Load(("A", new[] { "1" }));

            // The column names view_CellValueChanged and the Type dialog hand on.
            foreach (var (value, column) in new[] { ("Test", "Lable"), ("8", "Width"), ("1", "Decimals"), ("9", "Missing"), ("10", "Columns"), ("Right", "Align"), ("Scale", "Measure"), ("Numeric", "Type") })
                AccessToData.UpdateVariableSView(value, column, "A");
            // The asserts expect the returned list to end with a new variable B after A.
            var rows = AccessToData.GetVariableViewNewRow();

            VariableView a = AccessToData.GetVariableViewByName("A");
            // Width and Decimals are handed on as text but read back as the numbers 8 and 1;
            // Missing and Columns stay strings.
            Assert.Equal(("Test", 8, 1, "9", "10", "Right", "Scale", "Numeric"), (a.Label, a.Width, a.Decimals, a.Missing, a.Columns, a.Align, a.Measure, a.Type));
            Assert.Equal(new[] { "A", "B" }, rows.Select(v => v.Name));
        }
    }
}

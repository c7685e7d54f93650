/*
 * Stand-in for the DevExpress WPF spreadsheet control, a commercial library that is not served.
 * Not a rebuild: the active worksheet's cells shown on a stock WPF DataGrid. A value a person
 * types sets the cell and raises CellValueChanged as the cell's edit ends (Tab, Enter, a click
 * elsewhere, or the focus leaving the grid); a value typed in the last shown row or column shows
 * more, keeping the cell being edited. Import, Clear and LoadDocument redraw the grid and raise
 * none. Each column header is a HeaderItem carrying the column's letter.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using DevExpress.Spreadsheet;
using DevExpress.Xpf.Spreadsheet.Internal;
using DevExpress.XtraSpreadsheet;

namespace DevExpress.Xpf.Spreadsheet
{
    public class SpreadsheetControl : UserControl
    {
        private readonly DataGrid grid = new DataGrid
        {
            AutoGenerateColumns = false,
            CanUserAddRows = false,
            CanUserDeleteRows = false,
            CanUserSortColumns = false,
            CanUserReorderColumns = false,
            SelectionUnit = DataGridSelectionUnit.Cell,
        };

        public SpreadsheetControl()
        {
            Content = grid;
            grid.LoadingRow += (s, e) => e.Row.Header = e.Row.GetIndex() + 1;
            grid.SelectedCellsChanged += (s, e) => SelectionChanged?.Invoke(this, EventArgs.Empty);
            // The row's BindingGroup would hold the value until the row is left.
            grid.CellEditEnding += (s, e) =>
            {
                BindingExpression binding = e.EditingElement.GetBindingExpression(TextBox.TextProperty);
                if (e.EditAction == DataGridEditAction.Commit && binding != null && binding.IsDirty) binding.UpdateSource();
            };
            grid.IsKeyboardFocusWithinChanged += (s, e) =>
            {
                if (!(bool)e.NewValue) grid.CommitEdit(DataGridEditingUnit.Row, true);
            };
            // Many imports in a row (one a case when a file loads) redraw once.
            ActiveWorksheet.Changed += (s, e) =>
            {
                if (redrawPending) return;
                redrawPending = true;
                Dispatcher.BeginInvoke(new Action(Redraw));
            };
            Redraw();
        }

        private bool redrawPending;
        private ObservableCollection<SheetRow> rows;

        public Worksheet ActiveWorksheet { get; } = new Worksheet();

        public event EventHandler DocumentLoaded;
        public event EventHandler SelectionChanged;
        public event EventHandler<SpreadsheetCellEventArgs> CellValueChanged;

        public void LoadDocument(Stream stream, DocumentFormat format)
        {
            ActiveWorksheet.LoadDocument(stream, format);
            DocumentLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Shows the used range with room to type beyond it.</summary>
        private void Redraw()
        {
            redrawPending = false;
            var used = ActiveWorksheet.GetUsedRange();
            rows = new ObservableCollection<SheetRow>();
            Show(Math.Max(100, used.RowCount + 50), Math.Max(26, used.ColumnCount + 5));
            grid.ItemsSource = rows;
        }

        /// <summary>Shows at least this many rows and columns, adding to those shown.</summary>
        private void Show(int rowCount, int columnCount)
        {
            for (int c = grid.Columns.Count; c < columnCount; c++)
                grid.Columns.Add(new DataGridTextColumn { Header = new HeaderItem { Caption = ColumnCaption(c) }, Binding = new Binding("[" + c + "]") });
            for (int r = rows.Count; r < rowCount; r++)
                rows.Add(new SheetRow(this, r));
        }

        private static string ColumnCaption(int column)
        {
            return (column < 26 ? "" : ColumnCaption(column / 26 - 1)) + (char)('A' + column % 26);
        }

        private void OnCellTyped(int row, int column, string text)
        {
            ActiveWorksheet.SetText(row, column, text);
            CellValueChanged?.Invoke(this, new SpreadsheetCellEventArgs(row, column, ActiveWorksheet.Cells[row, column].Value));
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => Show(row + 2, column + 2)));
        }

        private sealed class SheetRow
        {
            private readonly SpreadsheetControl owner;
            private readonly int row;

            public SheetRow(SpreadsheetControl owner, int row) { this.owner = owner; this.row = row; }

            public string this[int column]
            {
                get { return owner.ActiveWorksheet.Cells[row, column].Value.ToString(); }
                set { if ((value ?? "") != this[column]) owner.OnCellTyped(row, column, value); }
            }
        }
    }
}

namespace DevExpress.Xpf.Spreadsheet.Internal
{
    /// <summary>A column header: shows its Content, which is its letter Caption unless a style sets another.</summary>
    public class HeaderItem : ContentControl
    {
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register(
            nameof(Caption), typeof(string), typeof(HeaderItem), new PropertyMetadata((d, e) => d.CoerceValue(ContentProperty)));

        static HeaderItem()
        {
            ContentProperty.OverrideMetadata(typeof(HeaderItem), new FrameworkPropertyMetadata(null, null, (d, value) => value ?? ((HeaderItem)d).Caption));
        }

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }
    }
}

namespace DevExpress.XtraSpreadsheet
{
    public class SpreadsheetCellEventArgs : EventArgs
    {
        public SpreadsheetCellEventArgs(int rowIndex, int columnIndex, CellValue value)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
            Value = value;
        }

        public int RowIndex { get; }
        public int ColumnIndex { get; }
        public CellValue Value { get; }
    }

    public class CustomDrawColumnHeaderEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }
}

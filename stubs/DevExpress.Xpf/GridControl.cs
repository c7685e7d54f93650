/*
 * Stand-in for the DevExpress WPF grid, a commercial library that is not served. Not a rebuild: a
 * stock WPF DataGrid with one text column per GridColumn, bound to its FieldName. A row handle is
 * the row's index. An edited value is first checked by the column's Validate handlers; it reaches
 * the row as the cell's edit ends (Tab, Enter, a click elsewhere, or the focus leaving the grid),
 * and the view raises CellValueChanged through the dispatcher, once the grid's edit is done. The
 * focused row and column are kept when the focus leaves the grid: the first ones until a cell is
 * picked. The view's GotFocus comes each time a cell gets the focus, after the CellValueChanged of
 * the edit that moved it. A mouse event finds its cell by the mouse position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace DevExpress.Xpf.Grid
{
    public enum NewItemRowPosition { None, Top, Bottom }

    public class GridCell
    {
        public GridCell(string property) { Property = property; }
        public string Property { get; }
    }

    public class GridCellValidationEventArgs : EventArgs
    {
        public GridCellValidationEventArgs(GridCell cell, object value) { Cell = cell; Value = value; }
        public GridCell Cell { get; }
        public object Value { get; }
        public bool IsValid { get; set; } = true;
    }

    public class RowEventArgs : EventArgs
    {
        public RowEventArgs(object row) { Row = row; }
        public object Row { get; }
    }

    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(GridColumn column, object row, object value, object oldValue)
        {
            Column = column;
            Row = row;
            Value = value;
            OldValue = oldValue;
        }

        public GridColumn Column { get; }
        public object Row { get; }
        public object Value { get; }
        public object OldValue { get; }
    }

    public class GridColumn
    {
        public string FieldName { get; set; }
        public object Header { get; set; }
        public object HeaderCaption { get { return Header ?? FieldName; } }
        public string Name { get; set; }
        public int VisibleIndex { get; internal set; }
        public event EventHandler<GridCellValidationEventArgs> Validate;

        internal DataGridColumn Column;

        internal void OnValidate(GridCellValidationEventArgs e) { Validate?.Invoke(this, e); }
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        public GridColumn this[string fieldName] { get { return this.FirstOrDefault(c => c.FieldName == fieldName); } }
    }

    public class TableView
    {
        internal GridControl Grid;

        public int FocusedRowHandle { get { return Grid.FocusedRowHandle; } }
        /// <summary>
        /// Only stored: the DataGrid has CanUserAddRows off, so this stub never shows a new-item
        /// row, unlike DevExpress, which shows one at the top or bottom when this is Top or Bottom.
        /// </summary>
        public NewItemRowPosition NewItemRowPosition { get; set; }
        public IList<GridColumn> VisibleColumns { get { return Grid.Columns; } }
        public IList SelectedRows { get { return Grid.SelectedItems; } }
        /// <summary>
        /// Only stored: this stub draws no group panel, unlike DevExpress's TableView, which shows
        /// one unless ShowGroupPanel is false.
        /// </summary>
        public bool ShowGroupPanel { get; set; }
        public bool AutoWidth { get; set; }

        public event EventHandler<RowEventArgs> RowUpdated;
        public event EventHandler<CellValueChangedEventArgs> CellValueChanged;
        public event RoutedEventHandler GotFocus;

        public GridColumn GetColumnByMouseEventArgs(MouseEventArgs e) { return Grid.ColumnAt(Grid.HitAt(e)); }
        public int GetRowHandleByMouseEventArgs(MouseEventArgs e) { return Grid.RowHandleAt(Grid.HitAt(e)); }

        internal void OnRowUpdated(RowEventArgs e) { RowUpdated?.Invoke(this, e); }
        internal void OnCellValueChanged(CellValueChangedEventArgs e) { CellValueChanged?.Invoke(this, e); }
        internal void OnGotFocus(RoutedEventArgs e) { GotFocus?.Invoke(this, e); }
    }

    public class GridControl : ContentControl
    {
        private readonly DataGrid grid = new DataGrid
        {
            AutoGenerateColumns = false,
            CanUserAddRows = false,
            CanUserDeleteRows = false,
            SelectionUnit = DataGridSelectionUnit.FullRow,
        };
        private TableView view;

        public GridControl()
        {
            Content = grid;
            grid.CellEditEnding += OnCellEditEnding;
            grid.RowEditEnding += (s, e) =>
            {
                if (e.EditAction == DataGridEditAction.Commit)
                    Dispatcher.BeginInvoke(new Action(() => view?.OnRowUpdated(new RowEventArgs(e.Row.Item))));
            };
            grid.GotFocus += (s, e) =>
            {
                if (Ancestor<DataGridCell>(e.OriginalSource) != null)
                    Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => view?.OnGotFocus(new RoutedEventArgs(GotFocusEvent, this))));
            };
            grid.IsKeyboardFocusWithinChanged += (s, e) =>
            {
                if (!(bool)e.NewValue) grid.CommitEdit(DataGridEditingUnit.Row, true);
            };
            // The stock DataGrid clears its current cell when the focus leaves it.
            grid.CurrentCellChanged += (s, e) =>
            {
                if (!grid.CurrentCell.IsValid) return;
                focusedRow = grid.Items.IndexOf(grid.CurrentCell.Item);
                focusedColumn = Columns.FirstOrDefault(c => c.Column == grid.CurrentCell.Column);
            };
        }

        private int focusedRow;
        private GridColumn focusedColumn;

        public GridColumnCollection Columns { get; } = new GridColumnCollection();

        public TableView View
        {
            get { return view; }
            set { view = value; view.Grid = this; }
        }

        public object ItemsSource
        {
            get { return grid.ItemsSource; }
            set
            {
                grid.CommitEdit(DataGridEditingUnit.Row, true);
                grid.ItemsSource = (IEnumerable)value;
            }
        }

        public GridColumn CurrentColumn { get { return focusedColumn ?? Columns.FirstOrDefault(); } }

        public int VisibleRowCount { get { return grid.Items.Count; } }

        internal int FocusedRowHandle { get { return Math.Min(focusedRow, grid.Items.Count - 1); } }

        internal IList SelectedItems { get { return grid.SelectedItems; } }

        /// <summary>
        /// In this stub the visible index is always the handle itself, unlike DevExpress, where the
        /// two differ once rows are sorted or grouped.
        /// </summary>
        public int GetRowVisibleIndexByHandle(int rowHandle) { return rowHandle; }

        public object GetFocusedRow() { return FocusedRowHandle < 0 ? null : grid.Items[FocusedRowHandle]; }

        public object GetCellValue(int rowHandle, GridColumn column)
        {
            object row = grid.Items[rowHandle];
            return row.GetType().GetProperty(column.FieldName).GetValue(row);
        }

        public void SetCellValue(int rowHandle, GridColumn column, object value)
        {
            grid.CommitEdit(DataGridEditingUnit.Row, true);
            object row = grid.Items[rowHandle];
            PropertyInfo property = row.GetType().GetProperty(column.FieldName);
            property.SetValue(row, value == null ? null : Convert.ChangeType(value, property.PropertyType));
            grid.Items.Refresh();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            for (int i = 0; i < Columns.Count; i++)
            {
                GridColumn column = Columns[i];
                column.VisibleIndex = i;
                column.Column = new DataGridTextColumn
                {
                    Header = column.HeaderCaption,
                    Binding = new Binding(column.FieldName),
                    Width = view != null && view.AutoWidth ? new DataGridLength(1, DataGridLengthUnitType.Star) : DataGridLength.Auto,
                };
                grid.Columns.Add(column.Column);
            }
        }

        private void OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (e.EditAction != DataGridEditAction.Commit) return;
            GridColumn column = Columns.First(c => c.Column == e.Column);
            var args = new GridCellValidationEventArgs(new GridCell(column.FieldName), (e.EditingElement as TextBox)?.Text);
            column.OnValidate(args);
            if (!args.IsValid)
            {
                e.Cancel = true;
                return;
            }
            object row = e.Row.Item;
            PropertyInfo property = row.GetType().GetProperty(column.FieldName);
            object oldValue = property.GetValue(row);
            // The row's BindingGroup would hold the value until the row is left.
            BindingExpression binding = e.EditingElement.GetBindingExpression(TextBox.TextProperty);
            if (binding != null && binding.IsDirty) binding.UpdateSource();
            // Below DataBind, so that it does not run inside the row commit's flush of the dispatcher.
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                object value = property.GetValue(row);
                if (!Equals(value, oldValue)) view?.OnCellValueChanged(new CellValueChangedEventArgs(column, row, value, oldValue));
            }));
        }

        /// <summary>The element under the mouse: a double-click's source may already be swapped for the editor.</summary>
        internal DependencyObject HitAt(MouseEventArgs e)
        {
            return VisualTreeHelper.HitTest(grid, e.GetPosition(grid))?.VisualHit;
        }

        internal GridColumn ColumnAt(object source)
        {
            DataGridCell cell = Ancestor<DataGridCell>(source);
            return cell == null ? null : Columns.FirstOrDefault(c => c.Column == cell.Column);
        }

        internal int RowHandleAt(object source)
        {
            DataGridRow row = Ancestor<DataGridRow>(source);
            return row == null ? -1 : row.GetIndex();
        }

        private static T Ancestor<T>(object source) where T : DependencyObject
        {
            var element = source as DependencyObject;
            while (element != null && !(element is T))
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            return element as T;
        }
    }
}

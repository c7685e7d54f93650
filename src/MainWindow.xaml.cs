/*
 * Runs the main window of a statistics program: a spreadsheet control (sprDataView) shows the case
 * data and a grid (GrdVarView) lists the variables, while AccessToData holds the shared DataTable
 * and the variable collection that both views are rebuilt from. Opening a .sav, .xlsx or .dbf file
 * first asks CleanSheet whether existing data may be dropped, then fills the sheet, the stored
 * table, the header captions and the variable list; saving reads the stored table and variables
 * back and hands them to Convertor. Cell edits and header or grid renames are pushed back into
 * AccessToData, and prevVariableView keeps copies of the variables so a rename that would
 * duplicate a name can be rolled back. Menu GotFocus handlers enable the analysis items only when
 * the sheet holds data, and each analysis opens as a modal dialog.
 */
using DevExpress.Spreadsheet;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors.Settings;
using FarStat.Business;
using FarStat.Presentation;
using SpssLib.DataReader;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static FarStat.Types;
using Microsoft.Win32;
using SpssLib.SpssDataset;
using System.Collections.ObjectModel;

namespace FarStat
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Header text captured in txtHeader_GotFocus before a header edit; a non-null oldName
        /// tells sprDataView_LostFocus that a rename is in progress, and both fields are reset to
        /// null once it is handled.
        /// </summary>
        public string oldName = null;
        public string newName = null;
        /// <summary>
        /// Field-by-field copies of the variable list, refreshed in view_GotFocus and after renames
        /// made while no data columns exist; view_CellValueChanged restores these copies when a new
        /// name would clash with another variable.
        /// </summary>
        private List<VariableView> prevVariableView = new List<VariableView>();
        public MainWindow()
        {
            InitializeComponent(); 
            // The grid is bound to the store's collection; later code sets ItemsSource to null and
            // back whenever the store's collection is replaced or changed.
            GrdVarView.ItemsSource =AccessToData.GetVariableSView();
        }

        private void Save_Click(object sender, EventArgs e)
        {
            // FilterIndex is 1-based, so 2 preselects the SPSS (*.sav) entry.
            SaveFileDialog saveFileDialog = new SaveFileDialog()
            {
                Filter = "excel files(*.xlsx)|*.xlsx|SPSS files (*.sav)|*.sav|DBaseFiles IV(*.dbf)|*.dbf|All files (*.*)|*.*",
                FilterIndex = 2,
                RestoreDirectory = true
            };

            if (saveFileDialog.ShowDialog() == true)
            {
                // The extension is compared lowercased; any extension other than these three, such
                // as one picked under All files, saves nothing.
                var extension = Path.GetExtension(saveFileDialog.FileName);
                if (extension.ToLower() ==".sav")
                {
                    // Appending "\\" + SafeFileName and then taking the directory strips only that
                    // appended part, so the chosen file path itself is passed on: "C:\d\x.sav"
                    // becomes "C:\d\x.sav\x.sav" and then "C:\d\x.sav".
                    var path = Path.GetDirectoryName(saveFileDialog.FileName + "\\" + saveFileDialog.SafeFileName);
                    WriteToSpss(AccessToData.GetDataView(),AccessToData.GetVariableSView(),path);
                }
                if (extension.ToLower() == ".xlsx")
                {
                    // Excel and DBF output are written only when the stored table has at least one
                    // row; with an empty table nothing is written and no message is shown.
                    DataTable dataTable = GetDataTable();
                    if (dataTable != null)
                    {
                        if (dataTable.Rows != null)
                        {
                            if (dataTable.Rows.Count > 0)
                            {
                                Convertor Convertor = new Convertor();
                                // Convertor takes the folder and the bare file name separately;
                                // Replace removes the extension text, so "report.xlsx" becomes
                                // "report".
                                Convertor.ConvertToXlsx(Path.GetDirectoryName(saveFileDialog.FileName), saveFileDialog.SafeFileName.Replace(extension, ""), dataTable);
                            }
                        }
                    }
                }
                if (extension.ToLower() == ".dbf")
                {
                    DataTable dataTable = GetDataTable();
                    if (dataTable != null)
                    {
                        if (dataTable.Rows != null)
                        {
                            if (dataTable.Rows.Count > 0)
                            {
                                Convertor Convertor = new Convertor();
                                Convertor.SaveDataTableAsDbfFile(Path.GetDirectoryName(saveFileDialog.FileName), saveFileDialog.SafeFileName.Replace(extension, ""), dataTable);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Passes the stored data and the variable definitions to Convertor, which writes the .sav
        /// file at path.
        /// </summary>
        private void WriteToSpss(DataTable dataView, ObservableCollection<VariableView> variableView , string path)
        {
            new Convertor().SaveDataTableAsSpssFile(path, dataView, variableView);
        }

        /// <summary>
        /// Rebuilds the data from whatever sheet was just loaded: GetData reads the used range
        /// column by column, Convertor turns it into a table, and the raw sheet is cleared so
        /// LoadData can import that table in its place.
        /// </summary>
        private void sprDataView_DocumentLoaded(object sender, EventArgs e)
        {
            // The loaded sheet becomes the data: its first row holds the variable names.
            DataTable dataTable = new Convertor().LoadSheetColumnsIntoDataTable(GetData());
            // Clearing before LoadData keeps the original sheet text, including the name row, from
            // staying next to the imported rows.
            sprDataView.ActiveWorksheet.Clear(sprDataView.ActiveWorksheet.GetUsedRange());
            LoadData(dataTable);
        }



        private void open_Click(object sender, EventArgs e)
        {
            System.IO.Stream FileStream = null;
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                InitialDirectory = @"c:\",
                Filter = "excel files(*.xlsx)|*.xlsx|SPSS files (*.sav)|*.sav|DBaseFiles IV(*.dbf)|*.dbf|All files (*.*)|*.*",
                FilterIndex = 2,
                RestoreDirectory = true
            };

            if (openFileDialog.ShowDialog() == true)
            {
                try
                {
                    // The dialog's stream is disposed by the using block; the SPSS branch reads
                    // from it, while the .xlsx and .dbf branches open the file again by path.
                    if ((FileStream = openFileDialog.OpenFile()) != null)
                    {
                        using (FileStream)
                        {
                            var extension = Path.GetExtension(openFileDialog.FileName);
                            var openfilename = Path.GetFileName(openFileDialog.FileName);
                            if (extension.ToLower() == ".sav")
                            {
                                
                                // When the user declines to discard current data the method
                                // returns early, so nothing is loaded and the title stays
                                // unchanged.
                                if (!CleanSheet()) return;
                                SpssReader SPSSFile = new SpssReader(FileStream);
                                // Captions are set from the SPSS variables first, then the
                                // variable list, and last the data rows, which LoadData writes to
                                // the sheet and the stored table.
                                SetHeaders(SPSSFile.Variables);
                                LoadVariables(SPSSFile);
                                LoadData(SPSSFile);
                            }
                            else if(extension.ToLower() ==".xlsx")
                            {
                                // Create a FileStream object to load the document.            

                                using (System.IO.FileStream input = new System.IO.FileStream(openFileDialog.FileName, System.IO.FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                {
                                    // The cleanup prompt runs after the file has been opened for
                                    // reading, so declining closes the stream without loading it.
                                    if (!CleanSheet()) return;
                                    sprDataView.LoadDocument(input, DevExpress.Spreadsheet.DocumentFormat.OpenXml);
                                }

                            }
                            else if(extension.ToLower()==".dbf")
                            {
                                if (!CleanSheet()) return;
                                Convertor convertor = new Convertor();
                                // Convertor receives the folder and the file name without its
                                // extension, the same split used when saving.
                                DataTable dt =convertor.LoadDbfFileIntoDataTable(Path.GetDirectoryName(openFileDialog.FileName), openFileDialog.SafeFileName.Replace(extension,""));
                                LoadData(dt);
                            }
                            // Only the text before the first dot is used, so "survey.v2.sav" gives
                            // the title "FarStat-survey".
                            this.Title = "FarStat-" + openFileDialog.SafeFileName.ToString().Split('.')[0];
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the read or load steps above ends here as a message box;
                    // it is not rethrown.
                    MessageBox.Show("Error: Could not read file from disk. Original error: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns true when there is nothing to lose or the user agrees to discard it; in that
        /// case the stored data and variables are reset, the sheet's used range and the header
        /// captions are cleared, and the grid is rebound. Returns false only when the user answers
        /// No.
        /// </summary>
        private bool CleanSheet()
        {
            DataTable dataView = GetDataTable();
            // With no stored rows no prompt is shown and nothing is reset, so the caller proceeds
            // straight to loading.
            if (dataView.Rows.Count > 0)
            {
                if (MessageBox.Show("This Operation Cause Data Lost.Do you Want to Continue?", "Warning", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    AccessToData.ResetData();
                    AccessToData.ResetVariables();
                    HeaderItemViewModel data = this.DataContext as HeaderItemViewModel;
                    var used = sprDataView.ActiveWorksheet.GetUsedRange();

                    used.Clear();
                    var cColl = data.Captions.ToList();
                    data.Captions.Clear();
                    GrdVarView.ItemsSource = AccessToData.GetVariableSView();
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Rebuilds the header captions from the current variable list. Caption n gets
        /// GenDefaultCaption(n) and the name of variable n-1; for three variables the loop adds
        /// captions 1 and 2 and the final Add supplies caption 3. List-change events are off during
        /// the loop and turned back on before the last Add, so the rebuild raises a single
        /// notification. An empty list fails at columns[-1].
        /// </summary>
        public void setColHeader()
        {
            #region headerSetting


            HeaderItemViewModel data = this.DataContext as HeaderItemViewModel;
            data.Captions.RaiseListChangedEvents = false;
            data.Captions.Clear();
            var columns = AccessToData.GetVariableSView();
            for (int i = 1; i < columns.Count; i++)
            {
                data.Captions.Add(new CustomHeaderCaption(AccessToData.GenDefaultCaption(i), columns[i - 1].Name));
            }
            data.Captions.RaiseListChangedEvents = true;
            data.Captions.Add(new CustomHeaderCaption(AccessToData.GenDefaultCaption(columns.Count), columns[columns.Count - 1].Name));
            #endregion
        }
        /// <summary>
        /// Same caption rebuild as setColHeader, but the names come from the SPSS file's variables
        /// in their order in the collection.
        /// </summary>
        private void SetHeaders(ICollection<SpssLib.SpssDataset.Variable> collection)
        {


            #region headerSetting


            HeaderItemViewModel data = this.DataContext as HeaderItemViewModel;
            data.Captions.RaiseListChangedEvents = false;
            data.Captions.Clear();
            var columns = collection.ToList();
            for (int i = 1; i < collection.Count; i++)
            {
                data.Captions.Add(new CustomHeaderCaption(AccessToData.GenDefaultCaption(i), columns[i - 1].Name.ToString()));
            }
            data.Captions.RaiseListChangedEvents = true;
            data.Captions.Add(new CustomHeaderCaption(AccessToData.GenDefaultCaption(collection.Count), columns[collection.Count - 1].Name.ToString()));
            #endregion
        }

        /// <summary>
        /// Fills the sheet and a new DataTable from an SPSS file. AddDataColumns creates the
        /// table's columns, then for each record the values are read in variable order, written as
        /// one sheet row starting at column 0 and added as a table row keyed by variable name.
        /// Sheet row n therefore matches table row n.
        /// </summary>
        private void LoadData(SpssLib.DataReader.SpssReader SPSSFile)
        {
            AccessToData.ResetData();
            DataTable dataTable = new DataTable();
            {
                // add all the columns to the DataTable
                AccessToData.AddDataColumns(SPSSFile, ref dataTable);
            }
            var UsrRange = sprDataView.ActiveWorksheet.GetUsedRange();
            sprDataView.ActiveWorksheet.Clear(UsrRange);
            // Iterate the variables as we'll need to do it a lot
            var vars = SPSSFile.Variables;
            // Sheet row index for the next record; it starts at 0 because this method writes no
            // name row.
            int rowcrt = 0;
            // Fill the data
            foreach (SpssLib.SpssDataset.Record record in SPSSFile.Records)
            {
                List<object> lst = new List<object>();
                var dr = dataTable.NewRow();

                foreach (SpssLib.SpssDataset.Variable var in vars)
                {
                    
                    var value = record.GetValue(var);
                    lst.Add(value);
                    dr[var.Name] = value;                 

                }

                // The false argument lays the list out horizontally, filling one row across the
                // columns.
                sprDataView.ActiveWorksheet.Import(lst, rowcrt, 0, false);
                dataTable.Rows.Add(dr);

                rowcrt++;

            }

            if (dataTable != null)
            {
                // A file with no records leaves the store as ResetData left it, since only a table
                // with rows is stored.
                if (dataTable.Rows.Count > 0)
                {
                    AccessToData.SetDataView(dataTable);
                }
            }
        }
        /// <summary>
        /// Shows a DataTable in the sheet and makes it the stored data, then derives the header
        /// captions and the variable list from its column captions.
        /// </summary>
        private void LoadData(DataTable DT)
        {
            // The false argument leaves column names out of the sheet, so sheet row 0 holds the
            // first data row and the names appear only in the header captions.
            sprDataView.ActiveWorksheet.Import(DT,false, 0, 0);
            if (DT != null)
            {
                if (DT.Rows.Count > 0)
                {
                    AccessToData.SetDataView(DT);
                }
            }
            #region headerSetting
            HeaderItemViewModel data = this.DataContext as HeaderItemViewModel;
            data.Captions.RaiseListChangedEvents = false;
            data.Captions.Clear();
            var columns = new List<string>();
            for (int i = 0; i < DT.Columns.Count; i++)
            {
                columns.Add(DT.Columns[i].Caption);
            }
            // Same pattern as setColHeader: events off while the first captions are added, back on
            // for the last, and a table with no columns fails at columns[-1].
            for (int i = 1; i < columns.Count; i++)
            {
                data.Captions.Add(new CustomHeaderCaption(AccessToData.GenDefaultCaption(i), columns[i - 1]));
            }
            data.Captions.RaiseListChangedEvents = true;
            data.Captions.Add(new CustomHeaderCaption(AccessToData.GenDefaultCaption(columns.Count), columns[columns.Count - 1]));
                AccessToData.SetVariabeSView(columns);
            // Resetting and refilling from the captions replaces any variable details held before
            // with entries built from these names.
            AccessToData.ResetVariables();
            AccessToData.SetVariabeSView(columns);
            GrdVarView.ItemsSource = AccessToData.GetVariableSView();

            #endregion
        }
        /// <summary>
        /// Replaces the stored variable list with the SPSS file's variables and rebinds the grid to
        /// the new collection.
        /// </summary>
        private void LoadVariables(SpssLib.DataReader.SpssReader SPSSFile)
        {
            AccessToData.ResetVariables();
            #region Variable


            AccessToData.SetVariabeSView(SPSSFile.Variables);

            GrdVarView.ItemsSource = AccessToData.GetVariableSView();

            #endregion


        }


        /// <summary>
        /// Marking the event handled makes the spreadsheet skip its own column header drawing.
        /// </summary>
        private void sprDataview_CustomDrawColumnHeader(object sender, DevExpress.XtraSpreadsheet.CustomDrawColumnHeaderEventArgs e)
        {
            e.Handled = true;
        }

        private void sprDataview_SelectionChanged(object sender, EventArgs e)
        {
        }

        public object sprDataView_CustomDrawColumnHeader { get; set; }

        private void SingleVariableMenuItem_Click(object sender, RoutedEventArgs e)
        {
           
            // The second argument is false here and true in MultiVariableMenuItem_Click; that is
            // the only difference between the two handlers.
            var frequency = new Frequency(GetDataTable(),false);
            
            frequency.ShowDialog();
           
        }


        /// <summary>
        /// Returns the table the store currently holds; CleanSheet reads Rows from the result
        /// directly.
        /// </summary>
        public DataTable GetDataTable()
        {
            DataTable dt = AccessToData.GetDataView();
            
            return dt;
            
        }
        /// <summary>
        /// Reads the sheet's used range in column-major order: one list per column with one string
        /// per row. For 2 columns by 3 rows the result is 2 lists of 3 strings each, and each list
        /// starts with that column's row 0 value.
        /// </summary>
        public List<List<string>> GetData()
        {
            var data = new List<List<string>>();
            var headers = new List<string>();


            List<string> rowDataRow = new List<string>();
            var used = sprDataView.ActiveWorksheet.GetUsedRange();
            for (int i = 0; i < used.ColumnCount; i++)
            {
                rowDataRow = new List<string>();
             
             

                // Cells are addressed by row j and column i, so the inner loop walks down one
                // column.
                for (int j = 0; j < used.RowCount; j++)
                {
                    rowDataRow.Add(Convert.ToString(this.sprDataView.ActiveWorksheet.Cells[j, i].Value));



                }
                data.Add(rowDataRow);
            }
           
           
            return data;
        }


        /// <summary>
        /// Enter on the last visible row, or Tab in the last visible column of that row, hides the
        /// grid's new-item row and rebinds the grid to the collection returned by
        /// GetVariableViewNewRow.
        /// </summary>
        private void GrdVarView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var idx = GrdVarView.GetRowVisibleIndexByHandle(view.FocusedRowHandle);
            if (e.Key == Key.Return && idx == GrdVarView.VisibleRowCount - 1)
            {
                    view.NewItemRowPosition = NewItemRowPosition.None;
                    // Setting ItemsSource to null first makes the grid rebind even when the same
                    // collection instance comes back.
                    GrdVarView.ItemsSource = null;
                    GrdVarView.ItemsSource = AccessToData.GetVariableViewNewRow();
            }
            if (e.Key == Key.Tab && idx == GrdVarView.VisibleRowCount - 1 && GrdVarView.CurrentColumn.VisibleIndex == view.VisibleColumns.Count - 1)
            {
                view.NewItemRowPosition = NewItemRowPosition.None;
                GrdVarView.ItemsSource = null;
                GrdVarView.ItemsSource = AccessToData.GetVariableViewNewRow();

            }
        }
        /// <summary>
        /// Only the Name column is checked; a value that converts to an empty string is marked
        /// invalid.
        /// </summary>
        private void NameColumn_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (e.Cell.Property == "Name")
            {
                if (Convert.ToString(e.Value)==null || Convert.ToString(e.Value)=="")
                {
                    e.IsValid = false;
                }
            }
            
        }

        private void view_RowUpdated(object sender, RowEventArgs e)
        {
        }
        
        private void EventToCommand_Changed(object sender, EventArgs e)
        {
        }

        private void sprDataView_GotFocus(object sender, RoutedEventArgs e)
        {

        }


        /// <summary>
        /// Treats the sheet as empty when the used range has no rows, or is the single cell A1
        /// holding an empty string; the same test gates the other analysis menus below.
        /// </summary>
        private void FrequenciesMenuItem_GotFocus(object sender, RoutedEventArgs e)
        {
            var used = sprDataView.ActiveWorksheet.GetUsedRange();
            if (used.RowCount <= 0 || (used.RowCount == 1 && used.ColumnCount == 1 && ((sprDataView.ActiveWorksheet.Rows[0])[0].Value).ToString() == ""))
            {
                this.SingleVariableMenuItem.IsEnabled = false;
                this.MultiVariableMenuItem.IsEnabled = false;
            }
            else
            {
                this.SingleVariableMenuItem.IsEnabled = true;
                this.MultiVariableMenuItem.IsEnabled = true;

            }
        }

        /// <summary>
        /// Opens another, separate main window; the current one stays open.
        /// </summary>
        private void New_Click(object sender, RoutedEventArgs e)
        {
            MainWindow parent = new MainWindow();
            parent.Show();
        }

        /// <summary>
        /// Every sheet cell edit is forwarded with its column, row, new value and the current used
        /// range.
        /// </summary>
        private void sprDataView_CellValueChanged(object sender, DevExpress.XtraSpreadsheet.SpreadsheetCellEventArgs e)
        {
            
            AccessToData.UpdateDataView(e.ColumnIndex,e.RowIndex,e.Value, sprDataView.ActiveWorksheet.GetUsedRange());
        }

        private void MultiVariableMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var frequency = new Frequency(GetDataTable(),true);

            frequency.ShowDialog();
        }

        /// <summary>
        /// Finishes a header rename begun in txtHeader_GotFocus. The new text is read from the
        /// TextBox that lost focus, and the store is asked to rename the data column; on success
        /// the variable grid is updated, otherwise the header text is put back to the old name.
        /// </summary>
        private void sprDataView_LostFocus(object sender, RoutedEventArgs e)
        {
            if ((oldName!=null))
            {
                 newName = (e.OriginalSource as TextBox).Text;
                if (AccessToData.updateDataViewColName(oldName, newName))
                {
                    {
                       
                        // Must run before oldName is reset below, because setNewNameToGrd does
                        // nothing while oldName is null.
                        setNewNameToGrd();
                    }

                }
                else
                {
                    (e.OriginalSource as TextBox).SetCurrentValue(TextBox.TextProperty, oldName);
                   
                }
                // Resetting both names keeps a later focus change from being taken as another
                // rename.
                oldName = null;
                newName = null;
            }

           
        }

        /// <summary>
        /// Walks the grid's visible rows and replaces the Name cell that equals oldName with
        /// newName, so the variable grid follows a header rename.
        /// </summary>
        public void setNewNameToGrd()
        {
            if (oldName != null)
            {

                GridColumn column1 = GrdVarView.Columns["Name"];
                for (int i = 0; i < GrdVarView.VisibleRowCount; i++)
                {
                    string name = Convert.ToString(GrdVarView.GetCellValue(i, column1));
                    if (name == oldName)
                    {
                        if (newName != null)
                        {
                            GrdVarView.SetCellValue(i, column1, newName);
                        }
                        else
                        {
                            GrdVarView.Columns[i].Name = "";
                        }
                    }

                }
            }
        }
        private void txtHeader_GotFocus(object sender, RoutedEventArgs e)
        {
             // Records the header text before editing, so sprDataView_LostFocus can detect and
             // undo a rename.
             oldName= (e.OriginalSource as TextBox).Text;
        }

        /// <summary>
        /// Applies a grid edit to the store. For the Name column with data loaded, the trimmed new
        /// name is counted across all variables; the count includes the edited row, so 1 means it
        /// is unique. Renaming "age" to "sex" while "sex" exists gives 2, and the list is restored
        /// from prevVariableView. Other columns are passed on by property key and the row's name.
        /// </summary>
        private void view_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.Column == GrdVarView.Columns["Name"])
            {


                var DataView = AccessToData.GetDataView();
                if(DataView.Columns.Count>0)
                {
                    var currentVariableView = AccessToData.GetVariableSView();
                    int countOfFixedName = 0;
                    foreach (VariableView variableView  in currentVariableView)
                    {
                        if(variableView.Name.Trim().Equals(e.Value.ToString().Trim()))
                        {
                            countOfFixedName++;
                        }
                    }
                    if (countOfFixedName <= 1)
                    {
                        // A unique name renames the data column and then rebuilds the header
                        // captions in the same way as setColHeader.
                        AccessToData.updateDataViewColName(e.OldValue.ToString(), e.Value.ToString());
                        HeaderItemViewModel data = this.DataContext as HeaderItemViewModel;
                        data.Captions.RaiseListChangedEvents = false;
                        data.Captions.Clear();
                        var columns = AccessToData.GetVariableSView();
                        for (int i = 1; i < columns.Count; i++)
                        {
                            data.Captions.Add(new CustomHeaderCaption(AccessToData.GenDefaultCaption(i), columns[i - 1].Name.ToString()));
                        }
                        data.Captions.RaiseListChangedEvents = true;
                        data.Captions.Add(new CustomHeaderCaption(AccessToData.GenDefaultCaption(columns.Count), columns[columns.Count - 1].Name.ToString()));
                    }
                    else
                    {
                        // Rolling back rebinds the grid to a new collection built from the
                        // snapshot, so the clashing name disappears from both the store and the
                        // grid.
                        ObservableCollection<VariableView> collection = new ObservableCollection<VariableView>();
                        foreach (VariableView variable in prevVariableView)
                        {
                            collection.Add(variable);
                        }
                        AccessToData.UpdateVariableSView(collection);
                        GrdVarView.ItemsSource = null;
                        GrdVarView.ItemsSource = collection;
                    }
                }
                else
                {
                    // With no data columns only the variable list is renamed, and the snapshot is
                    // taken again so a later rollback starts from the current names.
                    AccessToData.UpdateNameOfVariableSView(e.OldValue.ToString(), e.Value.ToString(), "Name");
                    GrdVarView.ItemsSource = null;
                    GrdVarView.ItemsSource = AccessToData.GetVariableSView();
                    var collection = AccessToData.GetVariableSView();
                    prevVariableView = new List<VariableView>();
                    foreach (VariableView variableView in collection)
                    {
                        // Each field is copied into a new object so later grid edits do not change
                        // the snapshot; Values is assigned as it is, so both objects refer to the
                        // same value.
                        VariableView v = new VariableView();
                        v.Name = variableView.Name;
                        v.Type = variableView.Type;
                        v.Value = variableView.Value;
                        v.Values = variableView.Values;
                        v.Width = variableView.Width;
                        v.Missing = variableView.Missing;
                        v.Measure = variableView.Measure;
                        v.Label = variableView.Label;
                        v.Decimals = variableView.Decimals;
                        v.Columns = variableView.Columns;
                        v.Align = variableView.Align;
                        prevVariableView.Add(v);
                    }

                }


            }
            if (e.Column == GrdVarView.Columns["Label"])
            {

                var row = e.Row as VariableView;
                // The key "Lable" is passed to UpdateVariableSView exactly as written here.
                AccessToData.UpdateVariableSView(e.Value.ToString(), "Lable",row.Name.ToString());

            }
            if (e.Column == GrdVarView.Columns["Width"])
            {

                var row = e.Row as VariableView;
                AccessToData.UpdateVariableSView(e.Value.ToString(), "Width", row.Name.ToString());

            }
            if (e.Column == GrdVarView.Columns["Decimals"])
            {

                var row = e.Row as VariableView;
                AccessToData.UpdateVariableSView(e.Value.ToString(), "Decimals", row.Name.ToString());

            }
            if (e.Column == GrdVarView.Columns["Missing"])
            {

                var row = e.Row as VariableView;
                AccessToData.UpdateVariableSView(e.Value.ToString(), "Missing", row.Name.ToString());

            }
            if (e.Column == GrdVarView.Columns["Columns"])
            {

                var row = e.Row as VariableView;
                AccessToData.UpdateVariableSView(e.Value.ToString(), "Columns", row.Name.ToString());

            }
            if (e.Column == GrdVarView.Columns["Measure"])
            {

                var row = e.Row as VariableView;
                AccessToData.UpdateVariableSView(e.Value.ToString(), "Measure", row.Name.ToString());

            }
            if (e.Column == GrdVarView.Columns["Align"])
            {

                var row = e.Row as VariableView;
                AccessToData.UpdateVariableSView(e.Value.ToString(), "Align", row.Name.ToString());

            }
        }


        /// <summary>
        /// Supplies the Type column's drop-down with three entries numbered 1 to 3; tName is
        /// displayed and tValue is stored.
        /// </summary>
        private void cmbType_Initialized(object sender, EventArgs e)
        {
            // The collection to pass to the main grid
            List<Types> ddTypes = new List<Types>();

            // Create a new instance and populate the properties
            ddTypes.Add(new Types(1, "Numeric"));
            // This order (Numeric, String, Date) matches the indexes 0, 1 and 2 chosen in
            // GrdVarView_MouseDoubleClick.
            ddTypes.Add(new Types(2, "String"));
            ddTypes.Add(new Types(3, "Date"));
            // Cast the sender to a ComboBoxEdit
            ComboBoxEditSettings cbo = (ComboBoxEditSettings)sender;

            // Attach the collection
            cbo.ItemsSource = ddTypes;

            // Set the corresponding Members
            cbo.DisplayMember = "tName"; // Whats displayed
            cbo.ValueMember = "tValue"; // The Key for it
        }
        private void OneSampleTTest_Click(object sender, RoutedEventArgs e)
        {
            // Analysis dialogs open modally, so the main window waits until they close.
            var frequency = new OneSampleTTest();
            frequency.ShowDialog();
        }

        private void OneSampleKS_Click(object sender, RoutedEventArgs e)
        {
            var window = new OneSampleK_S();
            window.ShowDialog();
        }

        private void CrosstabMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var cross = new CrosstabWindow();
            cross.ShowDialog();
        }

        private void MenuItem_Click_2(object sender, RoutedEventArgs e)
        {
            var window = new WilcoxonTest();
            window.ShowDialog();
        }

        private void Compute_Click(object sender, RoutedEventArgs e)
        {
            // The Compute dialog receives this window as its argument.
            var window = new Presentation.Compute(this);
            window.ShowDialog();
        }

        /// <summary>
        /// Opens an editor for the Type or Value cell that was double-clicked. The column's header
        /// caption decides the branch; if no column is under the mouse, reading the caption throws,
        /// the empty catch leaves ColTitle as "", and nothing else happens.
        /// </summary>
        private void GrdVarView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var col = view.GetColumnByMouseEventArgs(e);
            string ColTitle = "";
            try
            {
                ColTitle = col.HeaderCaption.ToString();
            }
            catch
            {

            }
            var rowhandle = view.GetRowHandleByMouseEventArgs(e);
            if (ColTitle.Equals("Type")){
                // -1 is passed when the type is missing or not one of the three names, so the form
                // gets no preselected index.
                int Index = -1;
                try
                {
                    VariableView selected = new VariableView();
                    // Only the first selected row is used; if nothing is selected, selected stays
                    // a new empty VariableView.
                    foreach (var row in view.SelectedRows )
                    {
                        selected = (VariableView)row;
                        break;
                    }
                    
                    if (selected.Type != null)
                    {
                        if (selected.Type.ToLower().Equals("numeric"))
                        {
                            Index = 0;
                        }
                        else if (selected.Type.ToLower().Equals("string"))
                        {
                            Index = 1;
                        }
                        else if (selected.Type.ToLower().Equals("date"))
                        {
                            Index = 2;
                        }
                    }


                    var variableTypeForm = new Presentation.VariableType(this, rowhandle, ColTitle, Index);
                    // A null result means no type was chosen, and the store and grid are left
                    // unchanged.
                    string Type = variableTypeForm.OpenForm();
                    if (Type != null)
                    {
                        AccessToData.UpdateVariableSView(Type, ColTitle, selected.Name);
                        GrdVarView.ItemsSource = null;
                        GrdVarView.ItemsSource = AccessToData.GetVariableSView();
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
            else if (ColTitle.Equals("Value"))
            {
                try
                {
                    VariableView selected = new VariableView();
                    foreach (var row in view.SelectedRows)
                    {
                        selected = (VariableView)row;
                        break;
                    }

                    // The Values dialog opens only for a variable with a non-blank name; the grid
                    // is rebound afterwards so changes made in it appear.
                    if (selected!=null && selected.Name!=null && !selected.Name.Trim().Equals(""))
                    {
                        var values = new Presentation.Values(selected.Name);
                        values.ShowDialog();
                        GrdVarView.ItemsSource = null;
                        GrdVarView.ItemsSource = AccessToData.GetVariableSView();
                    }

                }
                catch (Exception)
                {
                    throw;
                }
            }
        }



        /// <summary>
        /// Takes a fresh copy of every variable each time the grid gains focus, giving
        /// view_CellValueChanged a state to return to if a rename would clash.
        /// </summary>
        private void view_GotFocus(object sender, RoutedEventArgs e)
        {
            var collection = AccessToData.GetVariableSView();
            prevVariableView = new List<VariableView>();
            foreach (VariableView variableView in collection)
            {
                VariableView v = new VariableView();
                v.Name = variableView.Name;
                v.Type = variableView.Type;
                v.Value = variableView.Value;
                v.Values = variableView.Values;
                v.Width = variableView.Width;
                v.Missing = variableView.Missing;
                v.Measure = variableView.Measure;
                v.Label = variableView.Label;
                v.Decimals = variableView.Decimals;
                v.Columns = variableView.Columns;
                v.Align = variableView.Align;
                prevVariableView.Add(v);
            }
        }

        private void DiscriptionStatisticMenuItem_GotFocus(object sender, RoutedEventArgs e)
        {


            // Same empty-sheet test as FrequenciesMenuItem_GotFocus, here gating only the crosstab
            // item.
            var used = sprDataView.ActiveWorksheet.GetUsedRange();
            if (used.RowCount <= 0 || (used.RowCount == 1 && used.ColumnCount == 1 && ((sprDataView.ActiveWorksheet.Rows[0])[0].Value).ToString() == ""))
            {
                this.CrosstabMenuItem.IsEnabled = false;
            }
            else
            {
                this.CrosstabMenuItem.IsEnabled = true;

            }
        }

        private void CompareMeansMenuItem_GotFocus(object sender, RoutedEventArgs e)
        {
            var used = sprDataView.ActiveWorksheet.GetUsedRange();
            // Same empty-sheet test, gating the one-sample t-test item.
            if (used.RowCount <= 0 || (used.RowCount == 1 && used.ColumnCount == 1 && ((sprDataView.ActiveWorksheet.Rows[0])[0].Value).ToString() == ""))
            {
                this.OneSTTest.IsEnabled = false;
            }
            else
            {
                this.OneSTTest.IsEnabled = true;

            }
        }

        private void NonparametricTestsMenuItem_GotFocus(object sender, RoutedEventArgs e)
        {
            var used = sprDataView.ActiveWorksheet.GetUsedRange();
            // Same empty-sheet test, gating both nonparametric test items.
            if (used.RowCount <= 0 || (used.RowCount == 1 && used.ColumnCount == 1 && ((sprDataView.ActiveWorksheet.Rows[0])[0].Value).ToString() == ""))
            {
                this.KSTest.IsEnabled = false;
                this.Wilcoxon.IsEnabled = false;
            }
            else
            {
                this.KSTest.IsEnabled = true;
                this.Wilcoxon.IsEnabled = true;
            }
        }

        private void TransformMenuItem_GotFocus(object sender, RoutedEventArgs e)
        {
            var used = sprDataView.ActiveWorksheet.GetUsedRange();
            // Same empty-sheet test, gating all four transform items together.
            if (used.RowCount <= 0 || (used.RowCount == 1 && used.ColumnCount == 1 && ((sprDataView.ActiveWorksheet.Rows[0])[0].Value).ToString() == ""))
            {
                this.computMenuItem.IsEnabled = false;
                this.selectCaseMenuITem.IsEnabled = false;
                this.recodeMenuItem.IsEnabled = false;
                this.splitFileMenuItem.IsEnabled = false;
            }
            else
            {
                this.computMenuItem.IsEnabled = true;
                this.selectCaseMenuITem.IsEnabled = true;
                this.recodeMenuItem.IsEnabled = true;
                this.splitFileMenuItem.IsEnabled = true;
            }
        }

        private void Wilcoxon_Click(object sender, RoutedEventArgs e)
        {
            // Opens the same Wilcoxon dialog as MenuItem_Click_2.
            var window = new WilcoxonTest();
            window.ShowDialog();
        }


    }
}
